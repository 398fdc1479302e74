using System;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using ModernWarplanes;
using ModernWarplanes.Definitions;
using UnityDI;
using UnityEngine;

/// <summary>
/// The game's start: creates the framework's services (the shared logic over the saved profile or
/// a new one, the request queue to the game server, the command processor, the shared time, the
/// screens, the localization) and registers them in the container. It lives in the boot scene and
/// is kept across scenes.
/// </summary>
public class GameBootstrap : MonoBehaviour
{
    private RequestQueue _requestQueue;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        AnalyticsHelpers.SessionNumber = PlayerPrefs.GetInt("SessionNumber") + 1;
        PlayerPrefs.SetInt("SessionNumber", AnalyticsHelpers.SessionNumber);

        var sharedTime = new SharedTime();
        string saved = PlayerPrefs.GetString(CommandProcessor.ProfileKey, "");
        S.UserProfile profile = saved != ""
            ? Serializer.Deserialize<S.UserProfile>(Convert.FromBase64String(saved))
            : new WarplanesDefaultStateFactory().MakeDefaultState(Guid.NewGuid());
        _requestQueue = new RequestQueue(Resources.Load<TextAsset>("GameServerUrl").text.Trim())
        {
            PlayerId = profile.PlayerId,
            DeviceId = SystemInfo.deviceUniqueIdentifier
        };
        var sharedLogic = new SharedLogicCore(profile, DefinitionsContainer.instance.data) { Clock = () => sharedTime.Now };
        sharedLogic.Initialize();

        ContainerHolder.Container
            .RegisterInstance(sharedTime)
            .RegisterInstance(_requestQueue)
            .RegisterInstance<ISharedLogic>(sharedLogic)
            .RegisterInstance(new CommandProcessor(sharedLogic, _requestQueue))
            .RegisterInstance(sharedLogic.GetModule<PlayerPrefsModule>())
            .RegisterInstance(sharedLogic.GetModule<PlayerIdentityModule>())
            .RegisterInstance(sharedLogic.GetModule<MoneyModule>())
            .RegisterInstance(sharedLogic.GetModule<PropertyModule>())
            .RegisterInstance(sharedLogic.GetModule<UpgradesModule>())
            .RegisterInstance(sharedLogic.GetModule<SubscribePremiumModule>())
            .RegisterInstance(new PremiumSubscription())
            .RegisterInstance(new IngameEventController(DefinitionsContainer.instance.data.ingameEvent, sharedTime))
            .RegisterInstance(gameObject.AddComponent<Gui>())
            .RegisterInstance<ILocalization>(gameObject.AddComponent<ModernWarplanesLocalization>());
    }

    void Update()
    {
        _requestQueue.Update();
    }
}
