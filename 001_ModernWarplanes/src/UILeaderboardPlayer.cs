using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Place comes from a static counter that increases in Start; the board resets it when it is
/// built, so each board numbers its rows from 1.
/// </summary>
public class UILeaderboardPlayer : MonoBehaviour 
{
	public Text Name;
	public Text Place;
    public Text Frags;
    public Text Fleet;
    public Text Level;
    public MeshRenderer RankIco;
	public string uid;
	public GameObject Me;

	public static int cnt;
	
    // Use this for initialization
    void	Start ()
    {
        cnt++;

        Place.text = cnt.ToString();
        gameObject.name = cnt.ToString();
    }


    // Update is called once per frame
    void	Update () 
	{
	}

	/// <summary>
	/// The editor and Windows player open the link directly; other platforms ask the hosting page
	/// to open it.
	/// </summary>
	public void OpenVK()
	{
		string path = "http://vk.com/id" + uid;

		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) 
		{
			Application.OpenURL (path);
		} 
		else 
		{
			Application.ExternalCall ("window.open", path);
		}
	}

	public void HighlightTOP()
	{
		Name.color = new Color (1f, 1f, 0f);
		Name.text += " [VIP]";
	}
}
