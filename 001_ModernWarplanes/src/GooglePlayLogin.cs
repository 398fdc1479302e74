using System;
using System.Collections;
using UnityEngine;
using I2.Loc;
using MessagePack;
using ModernWarplanes;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using DraviBex.ServerLogClient;
using DraviBex.PlayerPrefsUtils;
using DraviBex.Localization;

public class GooglePlayLogin : MonoBehaviour
{
    private const string CURRENCY_SAVE_PREFIX = "Currency.";
    private const string SocialDisabled = "GooglePlayDisabled";
    private const string AutosaveFilename = "ModernWarplanesAutosave";

    public static GooglePlayLogin Instance { get; private set; }

    public Action OnChangeState = () => { };

    private readonly SavedDataUtils _savedDataUtils = new SavedDataUtils();

    private bool _saveIsAvailable;
    private bool _forcedSave;

    [Dependency]
    private RequestQueue _requestQueue;
    [Dependency]
    private CommandProcessor _commandProcessor;
    [Dependency]
    private ILocalization _localizationData;

    private Guid _facebookConnectedPlayerId;
    private byte[] _facebookProgressProfile;
    private int facebookProgressExp;

    void Awake()
    {
        UnityDI.ContainerHolder.Container.BuildUp(this);
        Instance = this;
        gameObject.hideFlags = HideFlags.HideInHierarchy;
        DontDestroyOnLoad(gameObject);
    }

    public static string ExpKey
    {
        get { return CURRENCY_SAVE_PREFIX + CurrencyType.EXP; }
    }

    void OnDestroy()
    {
#if UNITY_ANDROID
        SceneManager.activeSceneChanged -= SceneManagerOnActiveSceneChanged;
#endif
    }

    public void Init()
    {
#if UNITY_ANDROID
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames().Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.Activate();
        SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
        if (!PlayerPrefsExtended.GetBool(SocialDisabled))
        {
            OnConnectButtonTrigered();
        }
#endif
    }

    public void OnConnectButtonTrigered()
    {
#if UNITY_ANDROID
        PlayerPrefsExtended.SetBool(SocialDisabled, false);
        StartCoroutine(WaitForLocalUserAndLogin());
        OnChangeState();
#endif
    }

    public void OnDisconnectButtonTrigered()
    {
#if UNITY_ANDROID
        PlayGamesPlatform.Instance.SignOut();
        PlayerPrefsExtended.SetBool(SocialDisabled, true);
        OnChangeState();
#endif
    }

    public IEnumerator WaitForLocalUserAndLogin()
    {
        while (FindObjectOfType<PlayerName>() == null)
        {
            yield return null;
        }

        Social.localUser.Authenticate(
            (bool success, string result) => 
            {
                if (success)
                {
                    if (Social.localUser != null)
                        Debug.Log("Google play identifier: " + Social.localUser.id);

                    ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: ActionConnectionResultReceived: Connected");
                    SetFacebookId();
                    SharedLogicCommand.PlayerIdentityModule.ChangeNameBySocialNetwork(Social.localUser.userName);
                }
                else
                {
                    GenericMessageBoxScreen.Show(new GenericMessageBoxDef
                    {
                        Caption = I2.Loc.ScriptLocalization.Get("WARNING"),
                        Description = I2.Loc.ScriptLocalization.Get("GPSConnectionFailed2"),
                        ButtonAAction = () => {},  
                        ButtonALabel = I2.Loc.ScriptLocalization.Get("OK")
                    });
                    ServerLog.LogInfo("SaveSystem", string.Format("GooglePlaySave: Can't login: {0}", result));
                    PlayerPrefsExtended.SetBool(SocialDisabled, true);
                }
                OnChangeState();
            }
        );
    }

#if UNITY_ANDROID
    private void SceneManagerOnActiveSceneChanged(Scene @from, Scene to)
    {
        if (to.name == "Loduot" && @from.name != "Preloader")
        {
            SaveDataToCloud();
        }
    }

    private void LoadCloudData()
    {

        ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: LoadCloudData");
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithManualConflictResolution(
            AutosaveFilename, 
            DataSource.ReadCacheOrNetwork, 
            true, 
            ConflictCallback, 
            OnCloudDataLoaded);
    }

    public void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
    {
        ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: ConflictCallback");
        try
        {

            PlayerPrefsData originalPrefsData = MessagePackSerializer.Deserialize<PlayerPrefsData>(originalData);
            PlayerPrefsData unmergedPrefsData = MessagePackSerializer.Deserialize<PlayerPrefsData>(unmergedData);

            int originalDataExp = SavedDataUtils.GetExpFromSave(originalPrefsData);
            int unmergedDataExp = SavedDataUtils.GetExpFromSave(unmergedPrefsData);

            if (originalDataExp >= unmergedDataExp)
            {
                resolver.ChooseMetadata(original);
            }
            else
            {
                resolver.ChooseMetadata(unmerged);
            }
        }
        catch (Exception e)
        {
            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: something went wrong in ConflictCallback " + e.Message + " " + e.StackTrace);
            resolver.ChooseMetadata(original);
        }
    }

    public void OnCloudDataLoaded(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: OnCloudDataLoaded " + status);
        if (status == SavedGameRequestStatus.Success)
        {
            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(game, OnCloudDataBytesLoaded);
        }
        else
        {
            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin:  can't LOAD cloud data: " + status);
        }
    }

    void OnCloudDataBytesLoaded(SavedGameRequestStatus savedGameRequestStatus, byte[] bytes)
    {
        try
        {
            if (bytes == null)
            {
                ServerLog.LogError("SaveSystem", "GooglePlayLogin: cloud returned null instead of save bytes");
                return;
            }

            if (bytes.Length == 0)
            {
                ServerLog.LogError("SaveSystem", "GooglePlayLogin: cloud returned 0 bytes instead of save");
                return;
            }

            var loadedData = MessagePackSerializer.Deserialize<PlayerPrefsData>(bytes);
            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: Loaded user state: " + MessagePackSerializer.ToJson(bytes));
            int cloudDataExp = SavedDataUtils.GetExpFromSave(loadedData);
            int localExp = SavedDataUtils.GetDevicePlayerExp();
            ServerLog.LogInfo("SaveSystem", string.Format("GooglePlayLogin: localExp: {0} cloudExp: {1}", localExp, cloudDataExp));

            if (cloudDataExp > localExp)
            {
                ServerLog.LogInfo("SaveSystem", string.Format("GooglePlayLogin: you have {0} exp on your device and {1} exp in cloud. What progress do you want to use?", localExp, cloudDataExp));
                GenericMessageBoxScreen.Show(new GenericMessageBoxDef
                {
                    Caption = ScriptLocalization.Get("SaveConflictCaption"),
                    Description =
                        string.Format(ScriptLocalization.Get("SaveConflictCloudVsDevice"),
                            localExp, cloudDataExp),
                    AutoHide = true,
                    ButtonALabel = ScriptLocalization.Get("SaveConflictChoseDevice"),
                    ButtonAAction = () =>
                    {
                        {
                            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: chosen DEVICE progress");
                            _forcedSave = true;
                            _saveIsAvailable = true;
                            SaveDataToCloud();
                        }
                    },
                    ButtonBLabel = ScriptLocalization.Get("SaveConflictChoseCloud"),
                    ButtonBAction = () =>
                    {
                        {
                            var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
                            byte[] playerProfileStateBufferBefore = sharedLogic.SerializedState;
                            var state = MessagePackSerializer.Deserialize<S.UserProfile>(playerProfileStateBufferBefore);
                            var playerIdBefore = this._requestQueue.PlayerId;
                            PlayerPrefsLoader.DataToLegacyPlayerPrefs(loadedData);
                            this._requestQueue.PlayerId = playerIdBefore;
                            var userProfile = SavedDataUtils.ConstructUserProfileFromLegacyLocalSave(state);

                            _commandProcessor.WipeCommandsLogAndRequestsInQueue();
                            _commandProcessor.BlockedUntilGameRestart = true;

                            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: chosen CLOUD progress");
                            SavedDataUtils.ReplaceUserProfileOnBackend(userProfile, () =>
                            {
                                _requestQueue.Freeze();

                                GenericMessageBoxScreen.Show(new GenericMessageBoxDef
                                {
                                    Caption = ScriptLocalization.Get("SaveConflictRestart"),
                                    Description =
                                        ScriptLocalization.Get("SaveConflictRestartDescription"),
                                    ButtonALabel = ScriptLocalization.Get("SaveConflictOK"),
                                    ButtonAAction = () =>
                                    {
                                        DraviBex.ServerLogClient.ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: DEBUG RELOAD APPLICATION! (FOR APPLYING GOOGLE CLOUD SAVE)");
                                        Application.Quit();
                                    }
                                });
                            });
                        }
                    }
                });
            }
            else
            {
                _saveIsAvailable = true;
            }
        }
        catch (Exception e)
        {
            ServerLog.LogError("SaveSystem",
                string.Format(
                    "GooglePlayLogin: Can't process OnCloudDataBytesLoaded() : " + e.Message + " " + e.StackTrace));
        }
    }

    /// <summary>
    /// Writes the device's progress to the autosave once the cloud save was read and not preferred,
    /// or when the player chose the device's progress.
    /// </summary>
    public void SaveDataToCloud()
    {
        if (!_saveIsAvailable && !_forcedSave)
        {
            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: SaveDataToCloud skipped: cloud data not checked yet");
            return;
        }
        PlayerPrefsData data = PlayerPrefsLoader.PrefsToData();
        data.Strings[ExpKey] = SavedDataUtils.GetDevicePlayerExp().ToString();
        byte[] bytes = MessagePackSerializer.Serialize(data);
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithManualConflictResolution(AutosaveFilename, DataSource.ReadCacheOrNetwork, true, ConflictCallback,
            (status, game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: can't SAVE cloud data: " + status);
                    return;
                }
                savedGameClient.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), bytes, (commitStatus, saved) =>
                {
                    ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: SaveDataToCloud " + commitStatus + " forced: " + _forcedSave);
                    _forcedSave = false;
                });
            });
    }
#else
    // Cloud saves are Google Play Games' saved games, which only the Android build has.
    private void LoadCloudData()
    {
    }
#endif
    private void SetFacebookId()
    {
        ServerLog.LogInfo("SaveSystem", "GooglePlaySave: SetFacebookId");

        _requestQueue = ContainerHolder.Container.Resolve<RequestQueue>();
        _requestQueue.SendRequest("SetFacebookId",
            new S.Request {SetFacebookIdRequest = new S.SetFacebookIdRequest {FacebookId = this.FacebookId}},
            OnSetFacebookResponse);
    }

    private void OnSetFacebookResponse(S.Response response, S.DataCollection collection)
    {
        ServerLog.LogInfo("SaveSystem", "GooglePlaySave: OnSetFacebookResponse");
        byte[] responseData = collection.Data;
        var resp = MessagePackSerializer.Deserialize<S.SetFacebookIdResponse>(responseData);
        if (resp.Success)
        {
            ServerLog.LogInfo("SaveSystem", "GooglePlaySave: Facebook set id done");

            LoadCloudData();
        }
        else
        {
            _facebookConnectedPlayerId = new Guid(resp.NewPlayerId);
            _requestQueue.SendRequest("GetProfileByFacebookId", new S.Request
            {
                GetProfileByFacebookIdRequest = new S.GetProfileByFacebookIdRequest {FacebookId = this.FacebookId}
            }, this.OnProfileByFacebookIdReceived);
        }
    }
    private void OnProfileByFacebookIdReceived(S.Response response, S.DataCollection dataCollection)
    {
        var responseData = dataCollection.Data;
        var resp = MessagePack.MessagePackSerializer.Deserialize<S.GetProfileByFacebookIdResponse>(responseData);

        if (resp.ResultCode != 0)
        {
            ServerLog.LogInfo("SaveSystem", "Get profile by facebook result: " + resp.ResultCode);
            ReplaceFacebookIdWithCurrentUserFacebookId();
            LoadCloudData();
            return;
        }

        var profile = MessagePackSerializer.Deserialize<S.UserProfile>(resp.Profile);
        _facebookProgressProfile = resp.Profile;
        this.facebookProgressExp = SavedDataUtils.GetExpFromUserProfile(profile);
        if (this.facebookProgressExp == SavedDataUtils.GetDevicePlayerExp())
        {
            ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: ignore progress with absolutely the same experience");
            ReplaceFacebookIdWithCurrentUserFacebookId();
            return;
        }
        ServerLog.LogInfo("SaveSystem", "OnProfileByFacebookIdReceived resp: " + resp.ResultCode + " googleId: " + resp.FacebookId);

        GenericMessageBoxScreen.Show(new GenericMessageBoxDef
        {
            Caption = ScriptLocalization.Get("SaveConflictCaption"),
            Description =
                string.Format(ScriptLocalization.Get("SaveConflictCloudVsDevice"),
                    SavedDataUtils.GetDevicePlayerExp(), this.facebookProgressExp),
            ButtonALabel = _localizationData.Get("SaveConflictChoseDevice"),
            ButtonAAction = this.ReplaceFacebookIdWithCurrentUserFacebookId,
            ButtonBLabel = _localizationData.Get("SaveConflictChoseCloud"),
            ButtonBAction = this.UseFacebookProgress,
            AutoHide = true
        });
    }

    private void ReplaceFacebookIdWithCurrentUserFacebookId()
    {
        ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: ReplaceFacebookIdWithCurrentUserFacebookId()");
        this._requestQueue.SendRequest(
            "SetFacebookId",
            new S.Request()
            {
                SetFacebookIdRequest = new S.SetFacebookIdRequest()
                {
                    FacebookId = this.FacebookId,
                    Forced = true,
                }
            },
            (response1, collection) =>
            {
            });

        this.LoadCloudData();
    }

    private void UseFacebookProgress()
    {
        ServerLog.LogInfo("SaveSystem", "GooglePlayLogin: UseFacebookProgress()");
        this._requestQueue.PlayerId = this._facebookConnectedPlayerId;
        this._commandProcessor.WipeCommandsLogAndRequestsInQueue();
        // The chosen player's profile is the one the game starts with after the restart.
        PlayerPrefs.SetString(CommandProcessor.ProfileKey, Convert.ToBase64String(_facebookProgressProfile));
        this._commandProcessor.BlockedUntilGameRestart = true;

        GenericMessageBoxScreen.Show(new GenericMessageBoxDef
            {
                Caption = ScriptLocalization.Get("SaveConflictRestart"),
                Description =
                    ScriptLocalization.Get("SaveConflictRestartDescription"),
                ButtonALabel = ScriptLocalization.Get("SaveConflictOK"),
                ButtonAAction = () =>
                {
                    Application.Quit();
                }
            });
    }

    private string FacebookId
    {
        get
        {
            if (Application.isEditor == false)
            {
                return Social.localUser.id;
            }

            return "MyDebugId";
        }
    }
}
