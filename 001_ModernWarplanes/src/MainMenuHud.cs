/*
 * Drives the start-up menu: it fades in, waits for the online profile, then shows the ban window
 * or presses enter, which fades the menu out and loads the start level with a progress display.
 * Control runs from the Start coroutine to EndConnection, which sets the button flag; Update then
 * calls Enter and counts down two timers before loading. StateWindows sets each window to its own
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu ("Black Bird/GUI/Main Menu")]
public class MainMenuHud : MonoBehaviour {

	public Texture _center;
	public float _menuAlpha;
	public float _menuAlphaDest = 1.0f;
	public float _menuAlphaSpeed = 50.0f;
	private float _menuAlphaRef;
	public AudioClip _enterSound;
	private bool _enterProcess;
	private bool _buttonPressed;
	private float _enterSecondTimer = 0.2f;
	private bool _skipSecondTimer;
	private float _enterThirdTimer = 0.2f;
	private float _enterTimer = 0.2f;
    public LevelLoader AssetLevelLoader;

    public GameObject _connectionWindow;
    public GameObject _registrationWindow;
    public GameObject _connectionFailedWindow;
    public GameObject _beginWindow;
    public GameObject _banWindow;
    public GameObject _errorWindow;

    // loading
    public GameObject _loadingWin;
    public Slider _loadingProgressbar;
    public Image _smoothSprite;
    public Text _loadingProc;
    public bool DontLoad;

	private string _startLevel = "Loduot";

	public static MainMenuHud instance;

    void Awake() {
		instance = this;
        AnalyticsHelpers.ChangeMenu(MainMenuUiState.UserInterfaceState.Loading, Time.time);
    }

    void Start ()
    {
		_enterProcess = false;

        ScreenFade.FadeOut(2.0f);

        StartCoroutine(Coroutine());
	}

	void Enter ()
    {
		_enterProcess = true;

		_menuAlphaDest = 0.0f;

		CameraControl.instance.SetContrastStr (3.0f);
	}

	void Update ()
    {
		// Eases the menu alpha toward its target; Enter sets the target to zero, and the loading
		// overlay uses one minus this value as its opacity.
		_menuAlpha = Mathf.SmoothDamp (_menuAlpha, _menuAlphaDest, ref _menuAlphaRef, Time.deltaTime * _menuAlphaSpeed);

		_enterSecondTimer -= Time.deltaTime;
		if (_buttonPressed && !_enterProcess)
        {
			// The button flag is set only after the coroutine's 1.5 s wait, so with its 0.2 s
			// default this timer has already run out.
			if (_enterSecondTimer < 0 || _skipSecondTimer)
				Enter();
		}

		if (_enterProcess)
        {
			_enterTimer -= Time.deltaTime;
			// Loading waits until _enterTimer has run out and the level can be streamed, then for
			// _enterThirdTimer; with both at 0.2 s it starts at least about 0.4 s after Enter.
			if (_enterTimer <= 0.0f && Application.CanStreamedLevelBeLoaded(_startLevel))
            {
				_enterThirdTimer -= Time.deltaTime;
				if (_enterThirdTimer <= 0.0f)
                {
                    Network.isMessageQueueRunning = false;
					Application.LoadLevel(_startLevel);
					// Clearing the flag issues the load once and hides the loading window in the
					// same frame.
					_enterProcess = false;
				}
			}

			// For example, a progress of 0.456 becomes 45.6, which the label shows as 46% after
			// rounding; the slider gets 0.456.
			float prog = Application.GetStreamProgressForLevel (_startLevel) * 100.0f;
            if (_loadingWin != null)
            {
                _loadingWin.SetActive(_enterProcess);
            }
            if (_loadingProgressbar != null)
            {
                _loadingProgressbar.value = (prog / 100.0f);
            }
            if (_loadingProc != null)
            {
                _loadingProc.text = System.Convert.ToInt32(prog).ToString() + "%";
            }
            if (_smoothSprite != null && !DontLoad)
            {
                float alphaSprites = 1.0f - _menuAlpha;
                _smoothSprite.enabled = alphaSprites > 0.0f;
                _smoothSprite.color = BB_GUI.SetCustomColor(0.0f, 0.0f, 0.0f, alphaSprites);
            }
        }
	}

	void ButEnter ()
    {
		_buttonPressed = true;
	}

	public void TryToConnect() {
        StateWindows (true, false, false, false, false);
	}

    private void EndConnection() {

        // A banned online profile shows only the ban window, and only when the connection window
        // exists; enter is not pressed, so the menu stays.
        if (GlobalSettings.DatabaseMode == DatabaseMode.ONLINE && PhpVersionTest.I.profile_banned)
        {
            if (_connectionWindow != null)
            {
                _connectionWindow.active = false;
                StateWindows(false, false, false, false, true, false);
            }

            Debug.Log("ban message");
            return;
        }

        if (_connectionWindow != null)
        {
            _connectionWindow.SetActive(false);
        }
        if (_registrationWindow != null)
        {
            _registrationWindow.SetActive(false);
        }
		ButEnter ();
	}

	public IEnumerator Coroutine()
	{
		yield return new WaitForSeconds(1.5f);
        if (GlobalSettings.DatabaseMode == DatabaseMode.ONLINE) {
            // In online mode this polls once per frame until the profile loads, with no time
            // limit.
            while (!PhpVersionTest.I.profile_loaded) {
                yield return null;
            }
        }

        EndConnection();
	}

    public void RegistrationWindow() {
        StateWindows(false, false, true, false, false, false);
    }

    public void ConnectionFailed() {
        Debug.Log("Connection Failed Called)");
        StateWindows(false, true, false, false, false, false);
    }
    public void PhpDown() {
        StateWindows(false, true, false, false, false, true);
    }

    /// <summary>
    /// Every assigned window is set to its own flag, so each call leaves only the requested windows
    /// active; any flag left out defaults to false.
    /// </summary>
    private void StateWindows(bool conect = false, bool connecfail = false, bool registr = false, bool begin = false, bool ban = false, bool error = false) {
        
        if (_connectionWindow != null)
        {
            _connectionWindow.active = conect;
        }
        if (_registrationWindow != null)
        {
            _registrationWindow.active = registr;
        }
        if (_connectionFailedWindow != null)
        {
            _connectionFailedWindow.active = connecfail;
        }
        if (_beginWindow != null)
        {
            _beginWindow.active = begin;
        }
        if (_banWindow != null)
        {
            _banWindow.active = ban;
        }
        if (_errorWindow != null)
        {
            _errorWindow.active = error;
        }
    }

	public void OpenSocial(string social) {

		SocialNetworkBehaviour behaviour = FindObjectOfType<SocialNetworkBehaviour> ();
		if (behaviour != null) {
			behaviour.OpenSocialNetworkGroup (social);
		}
	}

	public void OpenRateUs() {

		SocialNetworkBehaviour behaviour = FindObjectOfType<SocialNetworkBehaviour> ();
		if (behaviour != null) {
			behaviour.OpenRateUS ();
		}
	}
}
