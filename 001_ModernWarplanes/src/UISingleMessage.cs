/*
 * Queued notifications. AddMessage puts a UISingleMessageLabel with a 2-second timeout on Stack,
 * and FixedUpdate works only on the first entry, counting its time down. A message's first tick
 * triggers the HUD kill effect with its text and plays the pickup sound; when its time runs out it
 * is removed and the next entry starts. The HUD is found by type on first use and cached.
 */
using UnityEngine;

[System.Serializable]
public class UISingleMessageLabel 
{
	private float			timeOut;
	private bool			active;
    /// <summary>
    /// Two text slots, indexes 0 and 1; any other index throws.
    /// </summary>
    private string[] label = new string[2] { string.Empty, string.Empty };

    /// <summary>
    /// Runs from FixedUpdate, where Time.deltaTime is the fixed step, so a 2 s timeout lasts about
    /// 2 s of game time.
    /// </summary>
    public bool		UpdateMessage()
	{
		timeOut -= Time.deltaTime;
		if (timeOut <= 0f)
		{
			return true;
		}
		return false;
	}

    public void SetLabel(string l,int index = 0)
    {
        label[index] = l;
    }
    public void SetTime(float t)
	{
		timeOut = t;
	}

    public string GetLabel(int index = 0)
    {
        return label[index];
    }

    public float GetTime()
	{
		return timeOut;
	}
	
	/// <summary>
	/// Returns true only when the state actually changes, so the caller acts once per message on
	/// activation.
	/// </summary>
	public bool SetActiveStatus(bool status)
	{
		if (status != active)
		{
			active = status;
			return true;
		}

		return false;
	}
}



public class UISingleMessage : UnityEngine.MonoBehaviour 
{
    const float MESSAGETIMEOUT = 2.0f;
    public static UISingleMessage instance;

    public Color defaultColor;
    public AudioClip messagePick;
    public System.Collections.Generic.List<UISingleMessageLabel> Stack;
	public string postfixColor = "[ffffff]";
	// Use this for initialization
	//-----------------------------------------------------------
	void Start() 
	{
        instance = this;
		SetVisible(false);
	}

    UiPlayerAcircrafthud _hud;

    UiPlayerAcircrafthud Hud
    {
        get
        {
            if (_hud == null)
            {
                // The scene is searched only while nothing is cached; a destroyed HUD compares
                // equal to null in Unity, so it is looked up again.
                _hud = FindObjectOfType<UiPlayerAcircrafthud>();
            }
            return _hud;
        }
        set { _hud = value; }
    }
	//-----------------------------------------------------------
	void FixedUpdate () 
	{
		if (Stack.Count > 0 )
		{
			// The loop always breaks after the first element, so only the head of Stack is ticked
			// each step, and a Remove is never followed by another iteration.
			foreach (UISingleMessageLabel i in Stack)
			{
				if (i.UpdateMessage())
				{
					Stack.Remove(i);
				}
				else
                {
                    // Runs once, when the message becomes active: the time it has left then is
                    // passed as alpha, and the kill effect plays with its sound.
                    if (i.SetActiveStatus(true))
                    {
                        SetOutputLabel(i.GetLabel(0), i.GetLabel(1), i.GetTime());
                        AudioPlay();
                    }
				}
				if (Stack.Count == 0)
				{
					SetVisible(false);

				}
				break;
			}
		}
	}

	//-----------------------------------------------------------
	public void AddMessage(string prefix)
	{
        Debug.LogError("OK 3");
        UISingleMessageLabel m = new UISingleMessageLabel();
        m.SetLabel(prefix,0);
        m.SetTime(MESSAGETIMEOUT);
        Stack.Add(m);
		SetVisible(true);

	}

    public  void SetOutputLabel(string prefix,string postfix, float a )
    {
        // Only the alpha of defaultColor changes; on a message's first tick it gets the time left,
        // just under 2.
        defaultColor.a = a;
        
        Debug.LogError("OK");
        if (Hud != null)
        {
            Debug.LogError("OK 2");
            Hud._killEffect.gameObject.SetActive(true);
            Hud._killEffect.StartEffect(prefix);
        }
    }

    public void SetVisible(bool state)
	{
	}

	public void AudioPlay()
	{
		// Nothing plays without a clip; the clip plays at the main camera.
		if (this.messagePick != null)
			BB_AudioSys.instance.Play(this.messagePick, Camera.main.transform, 0.25f, 1f, true, false);
	}
}
