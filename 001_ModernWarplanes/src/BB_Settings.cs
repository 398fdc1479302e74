/*
 * Keeps the player's options for sound, voices, gun control, shake, effects, intro, blur and two
 * graphics presets in one object that survives scene loads. Start keeps the first instance and
 * destroys later copies. On each level load it reads saved values, records which post effects on
 * the main camera are present and enabled, and applies the sound and blur states. Each Change
 * method stores a value and calls TriggerOption to light the save button. SaveOptrions writes
 * everything through PlayerPrefsProxy and clears that flag. Graphics presets are applied only by
 * the preset change methods or by UseGraphicSettings.
 */
using UnityEngine;
using System.Collections.Generic;

public class BB_Settings : MonoBehaviour
{
    public static BB_Settings instance;

    //GUI
    public bool _blurEnable;
    /// <summary>
    /// Display labels for the presets, in High, Medium, Low order. Both preset changes read indices
    /// 0 to 2, so it needs at least three entries.
    /// </summary>
    public string[] GraphicsPresetsLabel;

    public bool _guncontrolEnable = true;
    public bool _fxEnable = true;
    public bool _shakeEnable = true;
    public bool _soundEnable = true;
    public bool _voicesEnable = true;
    public bool _soundTrackEnable = true;
    public bool _introEnable = true;
    public string _graphicSettings = "High";
    public string _graphicPostFxSettings = "High";

    public bool _fullscreenMode;
    /// <summary>
    /// Filled in step with _CmpPostFXStatesList by RegisterPostFX, one entry per post effect found
    /// on the main camera.
    /// </summary>
    public List<Component> _CmpPostFXList;
    /// <summary>
    /// Enabled states as they stood in the loaded scene, in registration order. The High post
    /// preset reads them by fixed positions 0 to 5.
    /// </summary>
    public List<bool> _CmpPostFXStatesList;

    /// <summary>
    /// True while a changed option has not been saved.
    /// </summary>
    bool traggerOption = false;

    // Use this for initialization
    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnLevelWasLoaded(int level)
    {
        // Prefs load first so the sound states handed to BB_AudioSys below are the saved ones, not
        // the inspector defaults.
        LoadSavedPrefs();
        // Runs before any preset is applied, so the states captured are the scene's own settings,
        // which the High post preset later restores.
        SetupPostFXList();

        if (BB_AudioSys.instance != null)
        {
            BB_AudioSys.instance.EnableSound(_soundEnable);
            BB_AudioSys.instance.EnableSoundTrack(_soundTrackEnable);
        }

        var ef = SafeGetComponent.GetComponentSafe<Easyflow>(Camera.main);
        if (ef != null)
        {
            // Blur toggles both Easyflow components. A blur change made in the menu reaches the
            // camera only here, on the next level load.
            ef.enabled = GetBlurState();
        }

        var ef2 = SafeGetComponent.GetComponentSafe<EasyflowPostProcess>(Camera.main);
        if (ef2 != null)
        {
            ef2.enabled = GetBlurState();
        }
    }

    void SetupPostFXList()
    {
        Debug.Log("Setup settings post fx");
        _CmpPostFXList.Clear();

        RegisterPostFX(SafeGetComponent.GetComponentSafe<AntialiasingAsPostEffect>(Camera.main));
        RegisterPostFX(SafeGetComponent.GetComponentSafe<SunShafts>(Camera.main));
        RegisterPostFX(SafeGetComponent.GetComponentSafe<ContrastStretchEffect>(Camera.main));
        RegisterPostFX(SafeGetComponent.GetComponentSafe<Vignetting>(Camera.main));
        RegisterPostFX(SafeGetComponent.GetComponentSafe<Tonemapping>(Camera.main));
        RegisterPostFX(SafeGetComponent.GetComponentSafe<BloomAndLensFlares>(Camera.main));
        RegisterPostFX(SafeGetComponent.GetComponentSafe<DepthOfFieldScatter>(Camera.main));
    }

    /// <summary>
    /// Missing effects are skipped, so each later effect moves to an earlier position in both
    /// lists.
    /// </summary>
    void RegisterPostFX(MonoBehaviour fx)
    {
        if (fx != null)
        {
            _CmpPostFXList.Add(fx);
            _CmpPostFXStatesList.Add(fx.enabled);
        }
    }

    void Update()
    {
        // One press of F8 toggles fullscreen once, however long it is held.
        if (Input.GetKeyDown(KeyCode.F8))
        {
            ToggleFullScreen();
        }
    }

    public void ToggleFullScreen()
    {
        Debug.Log("Full Screen!");
        _fullscreenMode = !_fullscreenMode;
        // Keeps the current resolution and switches only the mode. The flag flips from its own
        // stored value; it is not read from Screen.
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, _fullscreenMode);

        Debug.Log("Changed: " + _fullscreenMode);
    }

    public void ChangeSoundState(bool state)
    {
        // Sound and music changes reach BB_AudioSys at once. The voice, gun control, blur, fx,
        // shake and intro changes only store their value.
        BB_AudioSys.instance.EnableSound(state);
        _soundEnable = state;
        TriggerOption();
    }

    public void ChangeMusicState(bool state)
    {
        BB_AudioSys.instance.EnableSoundTrack(state);
        _soundTrackEnable = state;
        TriggerOption();
    }

    public bool GetSoundState()
    {
        return _soundEnable;
    }

    public bool GetMusicState()
    {
        return _soundTrackEnable;
    }

    public void ChangeVoiceState(bool state)
    {
        _voicesEnable = state;
        TriggerOption();
    }

    public bool GetVoiceState()
    {
        return _voicesEnable;
    }

    public void ChangeGunControlState(bool state)
    {
        _guncontrolEnable = state;
        TriggerOption();
    }

    public bool GetGunControlState()
    {
        return _guncontrolEnable;
    }

    public void ChangeBlurState(bool state)
    {
        _blurEnable = state;
        TriggerOption();
    }

    public void ChangeFxState(bool state)
    {
        _fxEnable = state;
        TriggerOption();
    }

    public bool GetFxState()
    {
        return _fxEnable;
    }

    public void ChangeShakeControlState(bool state)
    {
        _shakeEnable = state;
        TriggerOption();
    }

    public bool GetShakeControlState()
    {
        return _shakeEnable;
    }

    public void ChangeIntroState(bool state)
    {
        _introEnable = state;
        TriggerOption();
    }

    public bool GetIntroState()
    {
        return _introEnable;
    }

    public bool GetBlurState()
    {
        return _blurEnable;
    }

    GameObject SceneView_GetObject(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>
    /// change is a preset name or one of the three display labels (High, Medium, Low in order); an
    /// unmatched label falls back to High, and later matches win when labels repeat.
    /// </summary>
    public void OnGraphicsPresetChange(string change)
    {
        // An empty name is logged and ignored without marking options as changed.
        if (change == string.Empty)
        {
            Debug.LogError("OnGraphicsPresetChange empty change state");
            return;
        }

        // A preset name (as saved) is taken as it is; a display label picks its preset.
        string preset = change == "Medium" || change == "Low" ? change : "High";
        // For example, with labels Best, Normal, Fast, the label Normal yields Medium and quality
        // level 1.
        if (GraphicsPresetsLabel[0] == change) preset = "High";
        if (GraphicsPresetsLabel[1] == change) preset = "Medium";
        if (GraphicsPresetsLabel[2] == change) preset = "Low";

        Debug.Log("Graphics Preset Change: " + preset);

        switch (preset)
        {
            case "High":
                // Quality levels are indices into the project's quality list, Low 0 to High 2, so
                // the list needs at least three levels.
                QualitySettings.SetQualityLevel(2);
                break;
            case "Medium":
                QualitySettings.SetQualityLevel(1);
                break;
            case "Low":
                QualitySettings.SetQualityLevel(0);
                break;

            default:
                Debug.LogError("OnGraphicsPresetChange Error preset: " + preset);
                break;
        }

        _graphicSettings = preset;
        TriggerOption();
    }

    public string GetGraphicsPresetChange()
    {
        return _graphicSettings;
    }

    public void OnPostFxPresetChange(string change)
    {
        // A preset name (as saved) is taken as it is; a display label picks its preset.
        string preset = change == "Medium" || change == "Low" ? change : "High";
        if (GraphicsPresetsLabel[0] == change) preset = "High";
        if (GraphicsPresetsLabel[1] == change) preset = "Medium";
        if (GraphicsPresetsLabel[2] == change) preset = "Low";

        Debug.Log("OnPostFxPresetChange Change: " + preset);

        // Depth of field is not looked up here, so no post preset changes it.
        var aa = SafeGetComponent.GetComponentSafe<AntialiasingAsPostEffect>(Camera.main);
        var sh = SafeGetComponent.GetComponentSafe<SunShafts>(Camera.main);
        var cs = SafeGetComponent.GetComponentSafe<ContrastStretchEffect>(Camera.main);
        var vg = SafeGetComponent.GetComponentSafe<Vignetting>(Camera.main);
        var tm = SafeGetComponent.GetComponentSafe<Tonemapping>(Camera.main);
        var ba = SafeGetComponent.GetComponentSafe<BloomAndLensFlares>(Camera.main);

        // Medium has no case and leaves every effect as it is. Low turns off five effects but
        // leaves contrast stretch untouched.
        switch (preset)
        {
            case "High":
                // Positions 0 to 4 assume antialiasing, sun shafts, contrast, vignetting and
                // tonemapping were all found at setup. If one was missing, the states shift onto
                // other effects, and fewer than five recorded states throws.
                if (aa != null) aa.enabled = _CmpPostFXStatesList[0];
                if (sh != null) sh.enabled = _CmpPostFXStatesList[1];
                if (cs != null) cs.enabled = _CmpPostFXStatesList[2];
                if (vg != null) vg.enabled = _CmpPostFXStatesList[3];
                if (tm != null) tm.enabled = _CmpPostFXStatesList[4];
                if (ba != null)
                {
                    int lIndex = 5;
                    // Bloom keeps its current state when fewer than six states were recorded.
                    if (_CmpPostFXStatesList.Count > lIndex)
                    {
                        ba.enabled = _CmpPostFXStatesList[lIndex];
                    }
                }
                break;

            case "Low":
                if (aa != null) aa.enabled = false;
                if (sh != null) sh.enabled = false;
                if (vg != null) vg.enabled = false;
                if (tm != null) tm.enabled = false;
                if (ba != null) ba.enabled = false;
                break;
        }

        // Stored even for Medium, which changed no component.
        _graphicPostFxSettings = preset;
        TriggerOption();
    }

    public string GetPostFxPresetChange()
    {
        return _graphicPostFxSettings;
    }

    public void UseGraphicSettings()
    {
        Debug.Log("Use Graphics: " + _graphicSettings + " / " + _graphicPostFxSettings);
        OnGraphicsPresetChange(_graphicSettings);
        OnPostFxPresetChange(_graphicPostFxSettings);
        // Runs last because both preset calls mark options as changed, and reapplying stored
        // values leaves nothing to save.
        OffTriggers();
    }

    public void TriggerOption()
    {
        traggerOption = true;

        // With no settings UI in the scene, only the flag is set.
        if (UIGameSettings.instance != null)
        {
            UIGameSettings.instance.ActivateSaveButton(traggerOption);
        }
    }

    public void OffTriggers()
    {
        traggerOption = false;

        if (UIGameSettings.instance != null)
        {
            UIGameSettings.instance.ActivateSaveButton(false);
        }
    }

    //Save settings in profile
    public void SaveOptrions()
    {
        //Control
        PlayerPrefsProxy.SetInt("gunControl", System.Convert.ToInt32(_guncontrolEnable));

        //Sound
        PlayerPrefsProxy.SetInt("sound", System.Convert.ToInt32(_soundEnable));
        // Booleans are stored as 1 or 0 through Convert.ToInt32.
        PlayerPrefsProxy.SetInt("soundtrack", System.Convert.ToInt32(_soundTrackEnable));
        PlayerPrefsProxy.SetInt("blurfx", System.Convert.ToInt32(_blurEnable));
        PlayerPrefsProxy.SetInt("voices", System.Convert.ToInt32(_voicesEnable));

        //Game
        PlayerPrefsProxy.SetInt("shake", System.Convert.ToInt32(_shakeEnable));
        PlayerPrefsProxy.SetInt("fxes", System.Convert.ToInt32(_fxEnable));
        PlayerPrefsProxy.SetInt("intro", System.Convert.ToInt32(_introEnable));

        //Graphics
        // The presets are kept by name (High, Medium, Low), as the preset changes store them.
        PlayerPrefsProxy.SetString("graphics", _graphicSettings);
        PlayerPrefsProxy.SetString("graphicsPost", _graphicPostFxSettings);


        OffTriggers();
    }

    //Load settings in profile
    public void LoadSavedPrefs()
    {
        // A missing key keeps the current value, which on first run is the inspector default. Any
        // nonzero stored int reads as true.
        if (PlayerPrefsProxy.HasKey("gunControl"))
            _guncontrolEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("gunControl", 0));

        if (PlayerPrefsProxy.HasKey("sound"))
            _soundEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("sound", 0));
        if (PlayerPrefsProxy.HasKey("soundtrack"))
            _soundTrackEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("soundtrack", 0));
        if (PlayerPrefsProxy.HasKey("blurfx"))
            _blurEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("blurfx", 0));
        if (PlayerPrefsProxy.HasKey("voices"))
            _voicesEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("voices", 0));

        if (PlayerPrefsProxy.HasKey("shake"))
            _shakeEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("shake", 0));

        if (PlayerPrefsProxy.HasKey("fxes"))
            _fxEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("fxes", 0));

        if (PlayerPrefsProxy.HasKey("intro"))
            _introEnable = System.Convert.ToBoolean(PlayerPrefsProxy.GetInt("intro", 0));

        //Graphics
        if (PlayerPrefsProxy.HasKey("graphics"))
        {
            string preset = PlayerPrefsProxy.GetString("graphics", string.Empty);
            // An empty stored preset is logged and the current one is kept. A non-empty value is
            // not checked, and an unknown name later applies as High.
            if (preset != string.Empty)
            {
                _graphicSettings = preset;
            }
            else
            {
                Debug.LogError("Werong loaded setting data");
            }
        }

        if (PlayerPrefsProxy.HasKey("graphicsPost"))
        {
            string preset = PlayerPrefsProxy.GetString("graphicsPost", string.Empty);
            if (preset != string.Empty)
            {
                _graphicPostFxSettings = preset;
            }
            else
            {
                Debug.LogError("Werong loaded setting data");
            }
        }
    }
}
