/*
 * Runs the player's item-upgrade flow as one persistent component. It reads level definitions for
 * planes, cannons, missiles and traps, shows either a single-item dialog or a compare dialog, and
 * sends buy, force and ad-force commands to the shared-logic upgrades module. It tracks one
 * in-progress upgrade (_currentUpgrade), restored from the module in Awake, separately from the
 * item the player is looking at (_selectedUpgrade), which is refilled each time an item is shown.
 * Each assignment to state restarts a one-second countdown coroutine, and when the countdown
 * reaches zero or a force succeeds, CompleteCurrentUpgrade raises the inventory item's level,
 * clears the module's upgrade and queues a finish popup. Ad forces are counted per 24-hour window
 * in player prefs and capped by a settings value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ModernWarplanes.Definitions;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using UnityDI;
using UnityEngine;

namespace ModernWarplanes.Upgrades
{
    /// <summary>
    /// Both dialog controllers must be on this same GameObject, because Awake fetches them from
    /// gameObject and subscribes to their events straight away.
    /// </summary>
    public class UpgradesController : MonoBehaviour
    {
        /// <summary>
        /// Completed means the reward has been applied but _currentUpgrade is still held;
        /// ResetState drops it and moves back to Waiting.
        /// </summary>
        public enum State
        {
            Waiting,
            Upgrading,
            Completed,
        }
        
        #region SUB_CLASSES
        
        /// <summary>
        /// The extra fields are client-side lookups marked NonSerialized, so serialization that
        /// honours the attribute carries only the module-state fields.
        /// </summary>
        public class UpgradeFullData : UpgradesModuleState
        {
            [NonSerialized]
            public Info info;
            [NonSerialized]
            public Info infoNext;
            [NonSerialized]
            public BB_Item productItem;
            [NonSerialized]
            public InventoryItem playerItem;

            public UpgradeFullData()
            {
            }

            /// <summary>
            /// Copies only the four module fields; the caller must fill info, infoNext, productItem
            /// and playerItem itself, as LoadCurrentState and BuyUpgrade do.
            /// </summary>
            public UpgradeFullData(UpgradesModuleState state)
            {
                itemId = state.itemId;
                level = state.level;
                upgradeStartTime = state.upgradeStartTime;
                upgradingTime = state.upgradingTime;
            }

            /// <summary>
            /// Clears the client lookups after the base reset so a reused instance keeps no stale
            /// definition or item references.
            /// </summary>
            public override void Reset()
            {
                base.Reset();
                info = null;
                infoNext = null;
                productItem = null;
                playerItem = null;
            }
        }

        public enum AllUpgrades
        {
            hp, speed, damage, reloadTime, ammo, overheat, charges, damageResist
        }
        
        #endregion

        #region INJECTED_REFERENCES

        /// <summary>
        /// Filled by ContainerHolder.Container.BuildUp in Awake, so these are null until then and
        /// LoadCurrentState must run after BuildUp.
        /// </summary>
        [Dependency]
        MoneyModule _moneyModule;
        [Dependency]
        UpgradesModule _upgradesModule;
        [Dependency]
        PropertyModule _propertyModule;
        
        #endregion
        
        /// <summary>
        /// Raised by TakeUpgradeReward after the new level has been saved.
        /// </summary>
        public Action onUpgradeFinished;
        /// <summary>
        /// Receives the item id whose level just changed.
        /// </summary>
        public Action<string> onItemParamsChanged;
        /// <summary>
        /// Raised on every assignment to state, even when the value is unchanged.
        /// </summary>
        public Action onStateChanged;
        
        /// <summary>
        /// Starts as an empty instance so UpdateSelectedInfo can write into it directly;
        /// BuyAndForceUpgrade replaces it with a fresh empty one after use.
        /// </summary>
        UpgradesController.UpgradeFullData _selectedUpgrade = new UpgradesController.UpgradeFullData();
        UpgradesDialogController _dialogController;
        UpgradesCompareDialogController _compareDialogController;
        CurrencyBehaviour _currencyBehaviour;
        MainMenuUiTransfer _transfer;
        MainMenuUiMessageBox _messageBox;
        /// <summary>
        /// Null whenever no upgrade is running; currentUpgradeId and the ad-completion callback
        /// dereference it without a check.
        /// </summary>
        UpgradesController.UpgradeFullData _currentUpgrade;
        Coroutine _upgradeTimerCoroutine;
        Coroutine _prepareFinishDialogCoroutine;
        /// <summary>
        /// Default daily cap on ad forces, replaced by the "adsForceUpgrade" setting when it
        /// exists.
        /// </summary>
        int _maxAdsInDay = 6;
        /// <summary>
        /// Default ad-force duration in seconds, replaced by the "adsForceTime" setting when it
        /// exists.
        /// </summary>
        long _adsForceSeconds = 1800;

        const string _currentUpgradeKey = "currentUpgrade";
        /// <summary>
        /// Player-prefs key for the number of ad forces used in the current window.
        /// </summary>
        const string _todayShowedAdsKey = "todayShowedAds";
        /// <summary>
        /// Player-prefs key holding the tick count of the first ad in the current 24-hour window;
        /// the window is measured from this moment, not from midnight.
        /// </summary>
        const string _firstAdsShowedTimeKey = "firstAdsShowedTime";
        int _seenAdsToday = 0;
        UpgradesController.State _state;
        SharedTime _sharedTime;
        static UpgradesController _instance;
        public static UpgradesController instance => _instance;
        /// <summary>
        /// Time left on the running upgrade, refreshed once a second by CalculateUpgradingTimer.
        /// </summary>
        public TimeSpan upgradingTime { get; private set; }
        /// <summary>
        /// Duration of the selected item's next level, from infoNext.upgradeTime in seconds; left
        /// unchanged when the item has no next level.
        /// </summary>
        public TimeSpan selectedUpgradingTime { get; private set; }

        public int forceCost => _upgradesModule.ForceCost;
        public float adsForceSeconds => _adsForceSeconds;

        public string currentUpgradeId
        {
            get
            {
                // Only valid while an upgrade is running; _currentUpgrade is null in the Waiting
                // state.
                return _currentUpgrade.itemId;
            }
        }
        /// <summary>
        /// Set to true by TakeUpgradeReward and never cleared in this class.
        /// </summary>
        public bool doesFinishedUpgradeInSession { get; private set; }
        public UpgradesController.State state
        {
            get
            {
                return _state;
            }
            // The timer is restarted before listeners run, so a listener reading upgradingTime
            // sees the coroutine already started for the new state.
            set
            {
                _state = value;
                ResetTimer();
                if (onStateChanged != null)
                {
                    onStateChanged();
                }
            }
        }

        /// <summary>
        /// Returns true only when the player owns the item, a definition exists for its current
        /// level, and that level is not the highest defined one.
        /// </summary>
        public bool HaveUpgrade(string id)
        {
            Debug.Log("HaveUpgrade: " + id);
            var inventoryItem =  BB_LodoutData.instance.inventory.GetPlayerItem(id);
            if(inventoryItem == null)
                return false;
            
            var info = GetInfo(id, (int)inventoryItem.level);
            if(info == null)
                return false;
            
            return !IsMaxLevel(inventoryItem);
        }

        public void OnUpgradePressed(string id)
        {
            ShowUpgrade(id);
        }

        /// <summary>
        /// Finds the highest-level definition in the table chosen by the item's class and compares
        /// it with the owned level. For example, definitions at levels 1 to 5 and an owned level of
        /// 5 give true, and an owned level of 3 gives false. A null item, an item missing from the
        /// loadout or an unhandled class returns false, so such items are never treated as maxed.
        /// </summary>
        public bool IsMaxLevel(InventoryItem inventoryItem)
        {
            if (inventoryItem == null)
                return false;
            
            if(BB_LodoutData.instance == null)
                return false;

            GameObject gO = BB_LodoutData.instance.GetItemById(inventoryItem._id);
            if (gO == null)
                return false;

            BB_Item bbItem = gO.GetComponentSafe<BB_Item>();
            if (bbItem == null)
                return false;
            Info info = null;
            if (bbItem._itemClass == ItemClass.SHIP)
            {
                List<PlaneInfo> list = null;
                if(DefinitionsContainer.instance.data != null && DefinitionsContainer.instance.data.planesData != null)
                    list = DefinitionsContainer.instance.data.planesData.FindAll(x => x.id == inventoryItem._id);
                if (list != null && list.Count > 0)
                    info = Utils.FindMax(list, x => x.level);
            }
            else if (bbItem._itemClass == ItemClass.PRIMARYWEAPON)
            {
                List<CannonInfo> list = null;
                if(DefinitionsContainer.instance.data != null && DefinitionsContainer.instance.data.cannonsData != null)
                    list = DefinitionsContainer.instance.data.cannonsData.FindAll(x => x.id == inventoryItem._id);
                if (list != null && list.Count > 0)
                    info = Utils.FindMax(list, x => x.level);
            }
            else if (bbItem._itemClass == ItemClass.SECONDARYWEAPON)
            {
                List<MissleInfo> list = null;
                if(DefinitionsContainer.instance.data != null && DefinitionsContainer.instance.data.misslesData != null)
                    list = DefinitionsContainer.instance.data.misslesData.FindAll(x => x.id == inventoryItem._id);
                if (list != null && list.Count > 0)
                    info = Utils.FindMax(list, x => x.level);
            }
            else if (bbItem._itemClass == ItemClass.ABILITY)
            {
                List<TrapInfo> list = null;
                if(DefinitionsContainer.instance.data != null && DefinitionsContainer.instance.data.trapsData != null)
                    list = DefinitionsContainer.instance.data.trapsData.FindAll(x => x.id == inventoryItem._id);
                if (list != null && list.Count > 0)
                    info = Utils.FindMax(list, x => x.level);
            }

            return info != null && info.level == inventoryItem.level;
        }

        public void HideAllDialogs()
        {
            _dialogController.HideDialog();
            _compareDialogController.HideDialog();
        }

        /// <summary>
        /// Order matters here: BuildUp must inject the modules and _sharedTime must be resolved
        /// before CheckAdsCounter and LoadCurrentState read them, and the dialog events are
        /// subscribed before any upgrade can complete.
        /// </summary>
        void Awake()
        {
            // Only the first instance is kept; a later duplicate destroys its own GameObject and
            // skips all setup.
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            ContainerHolder.Container.BuildUp(this);
            DontDestroyOnLoad(gameObject);
            _sharedTime = ContainerHolder.Container.Resolve<SharedTime>();
            _dialogController = gameObject.GetComponentSafe<UpgradesDialogController>();
            _dialogController.onBuyPressed += BuyUpgrade;
            _dialogController.onSpeedUpPressed += Force;
            _dialogController.onSpeedUpByAdsPressed += ForceByAds;
            // Hiding the dialog and confirming completion both go through ResetState, which is
            // where a Completed upgrade is finally released.
            _dialogController.onHidePressed += ResetState;
            _dialogController.onCompletePressed += ResetState;
            _compareDialogController = gameObject.GetComponentSafe<UpgradesCompareDialogController>();
            _compareDialogController.OnForceCurrentPressed += Force;
            _compareDialogController.onBuyNewPressed += BuyAndForceUpgrade;
            LoadSettings();
            CheckAdsCounter();
            LoadCurrentState();
        }

        /// <summary>
        /// Looked up once and cached; throws when no CurrencyBehaviour exists in the scene.
        /// </summary>
        CurrencyBehaviour currencyBehaviour
        {
            get
            {
                if (_currencyBehaviour == null)
                {
                    _currencyBehaviour = FindObjectOfType<CurrencyBehaviour>();
                }

                if (_currencyBehaviour == null)
                {
                    throw new NullReferenceException("[Upgrades] Currency behaviour is null");
                }

                return _currencyBehaviour;
            }
        }

        /// <summary>
        /// Looked up lazily and cached once found; returns null when the scene has none, and
        /// searches again on the next access.
        /// </summary>
        MainMenuUiTransfer transfer 
        {
            get
            {
                if (_transfer == null)
                {
                    _transfer = FindObjectOfType<MainMenuUiTransfer>();
                }

                return _transfer;
            }
        }

        MainMenuUiMessageBox messageBox
        {
            get
            {
                if (_messageBox == null)
                {
                    _messageBox = FindObjectOfType<MainMenuUiMessageBox>();
                }

                return _messageBox;
            }
        }

        /// <summary>
        /// Rebuilds the running upgrade from the module's saved state. An empty itemId means
        /// nothing is running, which gives Waiting. Otherwise the lookups are filled and the module
        /// is asked for its status at the shared time. An upgrade that finished while the game was
        /// closed is completed at once, and one still running enters Upgrading, which starts the
        /// countdown.
        /// </summary>
        void LoadCurrentState()
        {
            var stateData = _upgradesModule.CurrentState;

            _currentUpgrade = new UpgradeFullData(stateData);
            if (string.IsNullOrEmpty(_currentUpgrade.itemId))
            {
                _currentUpgrade = null;
                state = State.Waiting;
                return;
            }

            _currentUpgrade.info = GetInfo(_currentUpgrade.itemId, _currentUpgrade.level);
            _currentUpgrade.infoNext = GetInfo(_currentUpgrade.itemId, _currentUpgrade.level + 1);
            var gO = BB_LodoutData.instance.GetItemById(_currentUpgrade.itemId);
            _currentUpgrade.productItem = gO != null ? gO.GetComponentSafe<BB_Item>() : null;
            _currentUpgrade.playerItem = BB_LodoutData.instance.inventory.GetPlayerItem(_currentUpgrade.itemId);
            var upgradeState = _upgradesModule.GetCurrentState(_sharedTime.Now);
            var isOver = upgradeState == UpgradesModule.UpgradesState.upgrading_finished;

            if (isOver) 
            {
                CompleteCurrentUpgrade();
            }
            else 
            {
                state = State.Upgrading;
            }
        }

        /// <summary>
        /// Setting values are cast, so a fractional value is truncated; a missing table or entry
        /// keeps the defaults and only logs a warning.
        /// </summary>
        void LoadSettings()
        {
            Settings data = null;
            if(DefinitionsContainer.instance != null && DefinitionsContainer.instance.data != null && DefinitionsContainer.instance.data.Settingss != null)
                data = DefinitionsContainer.instance.data.Settingss.Find(x => x.id == "adsForceUpgrade");
            if (data != null)
            {
                _maxAdsInDay = (int)data.value;
            }
            else
            {
                DevLog.LogWarning("Didn't found force settings");
            }

            Settings dataAdsSeconds = null;
            if(DefinitionsContainer.instance != null && DefinitionsContainer.instance.data != null && DefinitionsContainer.instance.data.Settingss != null)
                dataAdsSeconds = DefinitionsContainer.instance.data.Settingss.Find(x => x.id == "adsForceTime");
            if (dataAdsSeconds != null)
            {
                _adsForceSeconds = (long)dataAdsSeconds.value;
            }
            else
            {
                DevLog.LogWarning("Didn't found ads force time setting");
            }
        }

        /// <summary>
        /// The counter resets only when more than one full day has passed since the first ad of the
        /// window. For example, a first ad at 10:00 and a check at 11:00 the next day gives 25
        /// hours, so both keys are deleted; at exactly 24 hours nothing resets.
        /// </summary>
        void CheckAdsCounter()
        {
            if (PlayerPrefsExtended.HasKey(_firstAdsShowedTimeKey))
            {
                var timespan = TimeSpan.FromTicks(_sharedTime.Now.Ticks - PlayerPrefsExtended.GetLong(_firstAdsShowedTimeKey));
                if (timespan.TotalDays > 1)
                {
                    PlayerPrefsExtended.DeleteKey(_firstAdsShowedTimeKey);
                    PlayerPrefsExtended.DeleteKey(_todayShowedAdsKey);
                    _seenAdsToday = 0;
                    DevLog.Log("Reset ads timer");
                    return;
                }
            }

            _seenAdsToday = PlayerPrefsExtended.GetInt(_todayShowedAdsKey);
            DevLog.Log("Forces by ads today : " + _seenAdsToday);
        }

        /// <summary>
        /// Refreshes the selection and releases any Completed upgrade first, then picks the dialog.
        /// If a different item is upgrading, the compare dialog opens. If the same item is
        /// upgrading, its progress dialog opens. With nothing running, the buy dialog opens only
        /// when the selected item has a next level.
        /// </summary>
        void ShowUpgrade(string id)
        {
            UpdateSelectedInfo(id);
            ResetState();
            if (_currentUpgrade != null && _selectedUpgrade != null && _currentUpgrade.itemId != _selectedUpgrade.itemId)
            {
                _compareDialogController.ShowDialog(_currentUpgrade, _selectedUpgrade);
                return;
            }

            if (_currentUpgrade != null)
            {
                _dialogController.ShowDialog(_currentUpgrade);
                return;
            }

            if (_selectedUpgrade.infoNext != null)
            {
                _dialogController.ShowDialog(_selectedUpgrade);
            }
        }

        /// <summary>
        /// Asks the module to buy the next level of the selected item. On success it rebuilds
        /// _currentUpgrade from the module's new state, which supplies the start time and duration,
        /// and enters Upgrading to start the countdown. On failure it sends the player to the bank
        /// in the preferred currency of the next level's property.
        /// </summary>
        void BuyUpgrade()
        {
            if (_selectedUpgrade == null || _selectedUpgrade.infoNext == null)
            {
                DevLog.LogWarning("Haven't selected next upgrade");
                return;
            }

            var buyUpgradeResult = SharedLogicCommand.UpgradesModule.BuyUpgrade(
                _selectedUpgrade.itemId,
                _selectedUpgrade.level + 1);
            
            if (buyUpgradeResult)
            {
                var gO = BB_LodoutData.instance.GetItemById(_selectedUpgrade.info.id);
                var moduleState = _upgradesModule.CurrentState;
                _currentUpgrade = new UpgradeFullData(moduleState)
                {
                    info = GetInfo(_selectedUpgrade.info.id, _selectedUpgrade.info.level),
                    infoNext = GetInfo(_selectedUpgrade.info.id, _selectedUpgrade.infoNext.level),
                    productItem = gO != null ? gO.GetComponentSafe<BB_Item>() : null,
                    playerItem = BB_LodoutData.instance.inventory.GetPlayerItem(_selectedUpgrade.info.id),
                };
                state = State.Upgrading;
            }
            else
            {
                transfer.OnAcceptGoingToBank(_propertyModule.PrefferedCurrency(_selectedUpgrade.infoNext.propertyId));
                HideAllDialogs();
            }
        }

        /// <summary>
        /// Used from the compare dialog to buy and finish the selected item's next level
        /// immediately, without touching the running _currentUpgrade.
        /// </summary>
        void BuyAndForceUpgrade()
        {
            if (_selectedUpgrade.infoNext == null)
            {
                DevLog.LogWarning("Haven't selected next upgrade");
                return;
            }

            var buyAndForceUpgradeResult = SharedLogicCommand.UpgradesModule.BuyAndForceUpgrade(
                _selectedUpgrade.infoNext.id,
                _selectedUpgrade.infoNext.level);
            
            if (buyAndForceUpgradeResult)
            {
                // Dialogs are hidden before PrepareFinishDialog because that method only starts
                // the popup while neither dialog reports being open. The level passed is the
                // selection's level from before the upgrade.
                TakeUpgradeReward(_selectedUpgrade);
                HideAllDialogs();
                string name = null;
                if (_selectedUpgrade.productItem != null)
                {
                    name = _selectedUpgrade.productItem.GetDisplayName();
                }

                PrepareFinishDialog(name, _selectedUpgrade.level);
                SharedLogicCommand.UpgradesModule.CleanCurrentUpgrade();
                _selectedUpgrade = new UpgradeFullData();
            }
            else
            {
                // A failed buy-and-force always sends the player to the bank for Greens.
                transfer.OnAcceptGoingToBank(CurrencyType.Greens);
                HideAllDialogs();
            }
        }

        /// <summary>
        /// Needs a running upgrade with a known next level; when the module accepts the force, the
        /// upgrade completes in this frame without waiting for the timer.
        /// </summary>
        void Force()
        {
            if (_currentUpgrade == null || _currentUpgrade.infoNext == null)
            {
                DevLog.LogWarning("Haven't current upgrade next info");
                return;
            }

            var forceResult = SharedLogicCommand.UpgradesModule.Force();
            if (forceResult)
            {
                CompleteCurrentUpgrade();
            }
            else
            {
                transfer.OnAcceptGoingToBank(CurrencyType.Greens);
                HideAllDialogs();
            }
        }

        /// <summary>
        /// The counter is reloaded first so that an expired 24-hour window resets before the
        /// comparison. Under the cap, a rewarded ad plays and OnAdsCompleted runs as its callback;
        /// at the cap, the dialog closes and the remaining cooldown is shown.
        /// </summary>
        void ForceByAds()
        {
            CheckAdsCounter();
            if (_seenAdsToday < _maxAdsInDay)
            {
                UnityAdsController.Instance.ShowAd(UnityAdsController.Placements.RewardedVideo, OnAdsCompleted);
            }
            else
            {
                _dialogController.HideDialog();
                ShowAdsCooldownMsg();
            }
        }

        /// <summary>
        /// Assumes an upgrade is running. After the module applies the ad force, its new
        /// upgradingTime is copied into _currentUpgrade so the running countdown uses it on its
        /// next tick.
        /// </summary>
        void OnAdsCompleted()
        {
            SharedLogicCommand.UpgradesModule.ForceByAds();
            _currentUpgrade.upgradingTime = _upgradesModule.CurrentState.upgradingTime;
            if (AnalyticsBehaviour.Instance != null)
            {
                var param = new Dictionary<string, object>();
                param.Add("Ads by force upgrade. Item id:", _currentUpgrade.itemId);
                
                param.Add("Ads by force upgrade. Item level:", _currentUpgrade.level);
                
                AnalyticsBehaviour.Instance.AddEvent("Show Ads", param);
            }

            // The window start is recorded only for the first ad, so later ads in the same window
            // do not extend it.
            if (!PlayerPrefsExtended.HasKey(_firstAdsShowedTimeKey))
            {
                PlayerPrefsExtended.SetLong(_firstAdsShowedTimeKey, _sharedTime.Now.Ticks);
            }

            _seenAdsToday++;
            PlayerPrefsExtended.SetInt(_todayShowedAdsKey, _seenAdsToday);
        }

        /// <summary>
        /// The computed value is the time left in the 24-hour window. For example, a first ad
        /// 18h30m ago leaves 5h30m, formatted with "hm_short" as 5 and 30; under one hour, only
        /// minutes are shown.
        /// </summary>
        void ShowAdsCooldownMsg()
        {
            var elapsedTime = TimeSpan.FromDays(1) - TimeSpan.FromTicks(_sharedTime.Now.Ticks - PlayerPrefsExtended.GetLong(_firstAdsShowedTimeKey));
            var msg = I2.Loc.ScriptLocalization.Get("ads_cooldown");
            if (elapsedTime.Hours > 0)
            {
                msg += string.Format(I2.Loc.ScriptLocalization.Get("hm_short"), elapsedTime.Hours, elapsedTime.Minutes);
            }
            else
            {
                msg += string.Format(I2.Loc.ScriptLocalization.Get("minutes"), elapsedTime.Minutes);
            }

            if (messageBox != null)
            {
                messageBox.ShowMessageBox(
                    I2.Loc.ScriptLocalization.Get("WARNING"),
                    msg,
                    MainMenuUiMessageBoxType.Message
                );
            }
        }

        /// <summary>
        /// The single dialog is closed only when the running upgrade's item is already at its top
        /// level; with nothing running, IsMaxLevel gets null and returns false. A Completed upgrade
        /// is dropped here, and the switch to Waiting stops the countdown without restarting it.
        /// </summary>
        void ResetState()
        {
            _compareDialogController.HideDialog();
            InventoryItem item = null;
            if (_currentUpgrade != null)
            {
                item = _currentUpgrade.playerItem;
            }
            if (IsMaxLevel(item))
            {
                _dialogController.HideDialog();
            }
            if (state == State.Completed)
            {
                _currentUpgrade = null;
                state = State.Waiting;
            }
        }

        /// <summary>
        /// Fills the selection step by step and returns false at the first missing piece, leaving
        /// fields set by earlier steps in place. infoNext is null for an item at its top level, and
        /// the dialog is updated only on full success.
        /// </summary>
        bool UpdateSelectedInfo(string id)
        {
            var gO = BB_LodoutData.instance.GetItemById(id);
            if (gO == null)
            {
                return false;
            }

            _selectedUpgrade.productItem = gO.GetComponentSafe<BB_Item>();
            if (_selectedUpgrade.productItem == null)
            {
                DevLog.LogWarning("Can't find relevant product item: " + id);
                return false;
            }

            _selectedUpgrade.playerItem = BB_LodoutData.instance.inventory.GetPlayerItem(_selectedUpgrade.productItem.itemId);
            if (_selectedUpgrade.playerItem == null)
            {
                DevLog.LogWarning("Can't find player item: " + _selectedUpgrade.productItem.itemId);
                return false;
            }

            _selectedUpgrade.info = GetInfo(_selectedUpgrade.productItem.itemId, (int)_selectedUpgrade.playerItem.level);
            _selectedUpgrade.infoNext = GetInfo(_selectedUpgrade.productItem.itemId, (int)_selectedUpgrade.playerItem.level + 1);
            if (_selectedUpgrade.info == null)
            {
                DevLog.LogWarning("Can't find relevant info about: " + _selectedUpgrade.productItem.itemId + " level: " + _selectedUpgrade.playerItem.level);
                return false;
            }

            _selectedUpgrade.itemId = _selectedUpgrade.info.id;
            _selectedUpgrade.level = _selectedUpgrade.info.level;
            if (_selectedUpgrade.infoNext != null)
            {
                selectedUpgradingTime = TimeSpan.FromSeconds(_selectedUpgrade.infoNext.upgradeTime);
            }

            _dialogController.UpdateData(_selectedUpgrade);
            return true;
        }

        /// <summary>
        /// The item's class picks the definition table, and the row must match both id and exact
        /// level. Returns null for an unknown item, a missing component or table, an unhandled
        /// class, or a missing level.
        /// </summary>
        Info GetInfo(string id, int level)
        {
            var gO = BB_LodoutData.instance.GetItemById(id);
            if (gO == null)
            {
                return null;
            }
            
            BB_Item item = gO.GetComponentSafe<BB_Item>();
            if (item == null)
            {
                DevLog.LogWarning("Can't find relevant product item: " + id);
                return null;
            }

            if (item._itemClass == ItemClass.SHIP)
            {
                if(DefinitionsContainer.instance == null || DefinitionsContainer.instance.data == null || DefinitionsContainer.instance.data.planesData == null)
                    return null;
                return DefinitionsContainer.instance.data.planesData.Find(x => x.id == id && x.level == level);
            }
            else if (item._itemClass == ItemClass.PRIMARYWEAPON)
            {
                if(DefinitionsContainer.instance == null || DefinitionsContainer.instance.data == null || DefinitionsContainer.instance.data.cannonsData == null)
                    return null;
                return DefinitionsContainer.instance.data.cannonsData.Find(x => x.id == id && x.level == level);
            }
            else if (item._itemClass == ItemClass.SECONDARYWEAPON)
            {
                if(DefinitionsContainer.instance == null || DefinitionsContainer.instance.data == null || DefinitionsContainer.instance.data.misslesData == null)
                    return null;
                return DefinitionsContainer.instance.data.misslesData.Find(x => x.id == id && x.level == level);
            }
            else if (item._itemClass == ItemClass.ABILITY)
            {
                if(DefinitionsContainer.instance == null || DefinitionsContainer.instance.data == null || DefinitionsContainer.instance.data.trapsData == null)
                    return null;
                return DefinitionsContainer.instance.data.trapsData.Find(x => x.id == id && x.level == level);
            }

            return null;
        }

        /// <summary>
        /// Stops any running countdown before possibly starting one, so at most one timer coroutine
        /// exists, and a new one starts only in Upgrading.
        /// </summary>
        void ResetTimer()
        {
            if (_upgradeTimerCoroutine != null)
            {
                StopCoroutine(_upgradeTimerCoroutine);
            }

            if (state == UpgradesController.State.Upgrading)
            {
                _upgradeTimerCoroutine = StartCoroutine(CalculateUpgradingTimer());
            }
        }

        /// <summary>
        /// upgradeStartTime is read as DateTime ticks and upgradingTime as seconds. For example, a
        /// start at 12:00:00 with 300 seconds ends at 12:05:00, and at 12:04:58 the remaining time
        /// is 2 seconds. Because the end is recomputed on each pass, a shortened duration takes
        /// effect within a second.
        /// </summary>
        IEnumerator CalculateUpgradingTimer()
        {
            while (_currentUpgrade != null)
            {
                var upgradeCompletedTimestamp = 
                    (new DateTime(_currentUpgrade.upgradeStartTime)) + 
                    TimeSpan.FromSeconds(_currentUpgrade.upgradingTime);
                
                upgradingTime = upgradeCompletedTimestamp - _sharedTime.Now;

                if (upgradingTime.TotalSeconds <= 0)
                {
                    // CompleteCurrentUpgrade sets Completed, and ResetTimer then stops this
                    // coroutine without starting another.
                    CompleteCurrentUpgrade();
                    yield break;
                }

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// The reward is applied while _currentUpgrade still has its data, and the module's upgrade
        /// is cleared afterwards. If the compare dialog is open it is closed; otherwise the
        /// selection is refreshed from the finished item so the single dialog shows its new level.
        /// _currentUpgrade stays set until ResetState.
        /// </summary>
        void CompleteCurrentUpgrade()
        {
            TakeUpgradeReward(_currentUpgrade);
            SharedLogicCommand.UpgradesModule.CleanCurrentUpgrade();
            state = State.Completed;

            if (_compareDialogController.isDialogOpen)
            {
                _compareDialogController.HideDialog();
            }
            else
            {
                UpdateSelectedInfo(_currentUpgrade.itemId);
            }

            string name = null;
            if (_currentUpgrade.productItem != null)
            {
                name = _currentUpgrade.productItem.GetDisplayName();
            }

            PrepareFinishDialog(name, _currentUpgrade.level);
        }

        /// <summary>
        /// The level is raised only when the next level is exactly one above the owned level, so a
        /// reward cannot be applied twice. For example, an owned level of 3 with infoNext level 4
        /// becomes 4 and is saved; if the item is already at 4, the difference is 0 and only an
        /// error is logged.
        /// </summary>
        void TakeUpgradeReward(UpgradeFullData upgradeData)
        {
            if (upgradeData == null)
            {
                DevLog.LogError("Can't complete upgrade because upgrade is null");
                return;
            }
            
            var playerItem = BB_LodoutData.instance.inventory.GetPlayerItem(upgradeData.itemId);
            if (playerItem == null)
            {
                DevLog.LogError("Can't find player item: " + upgradeData.itemId);
                return;
            }
            
            // infoNext is dereferenced without a null check, so callers must pass an upgrade that
            // has a next level.
            if (upgradeData.infoNext.level - (int)playerItem.level == 1)
            {
                playerItem.SetLevel(upgradeData.infoNext.level);
                BB_LodoutData.instance.inventory.SaveAllPlayerItems();

                if (onUpgradeFinished != null)
                {
                    onUpgradeFinished();
                }
                doesFinishedUpgradeInSession = true;
                
                if (onItemParamsChanged != null)
                {
                    onItemParamsChanged(upgradeData.itemId);
                }
            }
            else
            {
                DevLog.LogError("Can't save upgrade data because item level is: " + playerItem.level + " and next upgrade level is: " + upgradeData.infoNext.level);
            }
        }

        /// <summary>
        /// Cancels any pending finish popup so that only one runs. A new popup starts only while no
        /// upgrade dialog is open; otherwise nothing is queued for later.
        /// </summary>
        void PrepareFinishDialog(string name, int level)
        {
            if (_prepareFinishDialogCoroutine != null)
            {
                StopCoroutine(_prepareFinishDialogCoroutine);
                _prepareFinishDialogCoroutine = null;
            }

            if (!_dialogController.isDialogOpen && !_compareDialogController.isDialogOpen)
            {
                _prepareFinishDialogCoroutine = StartCoroutine(
                    _dialogController.PrepareUpgradeFinishPopup(name, level)
                );
            }
        }
    }
}
