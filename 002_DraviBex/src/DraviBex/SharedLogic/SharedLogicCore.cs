/*
 * Runs the shared game logic for a UserProfile and does two jobs. On start-up,
 * OnSharedLogicInitialized moves data from legacy player-prefs keys into the modules, in numbered
 * steps gated by _state.Version. Step 0 moves currencies, owned items with their upgrade
 * properties, and the upgrade state. Step 1 moves the premium finish time and both daily-reward
 * timers. After that, ProcessAutoCommand takes a CommandContainer, matches its CommandId,
 * deserializes CommandData into the matching message type, and calls one module method. The two
 * small message classes at the top are payloads for commands dispatched there.
 */
using System;
using System.Linq;
using MessagePack;
using S;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogic.Modules;
using ModernWarplanes.Definitions;


namespace S
{
    /// <summary>
    /// Payload for the refresh command of the composite daily rewards module; ProcessAutoCommand
    /// deserializes it with Serializer and passes moduleType to Refresh.
    /// </summary>
    [MessagePackObject(false)]
    public class WarplanesCompositeDailyRewardsModule_Refresh
    {
        /// <summary>
        /// Sent under MessagePack key 1, so renumbering the key breaks data that was serialized
        /// earlier.
        /// </summary>
        [Key(1)] public string moduleType { get; set; }
    }
    
    /// <summary>
    /// Payload for the premium-shop ad reward; itemName goes unchanged to GiveRewardForWatchingAds.
    /// </summary>
    [MessagePackObject(false)]
    public class WarplanesPremiumShop_GiveRewardForWatchingAds
    {
        [Key(1)] public string itemName { get; set; }
    }
    
}


namespace DraviBex.SharedLogic
{
    /// <summary>
    /// Adds legacy-save migration and auto-command dispatch to SharedLogicDefault, with Definitions
    /// as the definitions type; modules are reached through GetModule and the profile through
    /// _state.
    /// </summary>
    public class SharedLogicCore : SharedLogicDefault<Definitions>
    {
        /// <summary>
        /// Passes the profile and definitions to the base, which stores them for _state, Defs and
        /// GetModule.
        /// </summary>
        public SharedLogicCore(UserProfile state, Definitions defs) : base(state, defs) {}

        /// <summary>
        /// Brings a profile up to Version 2 one step at a time. The checks are separate ifs, not
        /// else-ifs, so a Version 0 profile is set to 1 and then drops straight into the Version 1
        /// block in the same call; a profile already at 2 skips both.
        /// </summary>
        protected override void OnSharedLogicInitialized()
        {
            // The base runs first because both migration steps read modules through GetModule.
            base.OnSharedLogicInitialized();

            // Step 0 copies currencies, owned items and upgrade state out of the legacy
            // player-prefs keys.
            if (_state.Version == 0)
            {
                var playerPrefsModule = GetModule<PlayerPrefsModule>();
                var moneyModule = GetModule<MoneyModule>();
                // Reads one key per CurrencyType name, for example "Currency." plus the name; a
                // missing key gives 0, so that currency is set to 0.
                foreach (var name in Enum.GetNames(typeof(CurrencyType)))
                {
                    var value = playerPrefsModule.GetObscuredInt("Currency." + name, 0);
                    // Parsing a name that came from Enum.GetNames on the same type always gives
                    // back its own member, so this cast cannot fail.
                    moneyModule.SetAmount((CurrencyType) Enum.Parse(typeof(CurrencyType), name), value);
                }

                var propertyModule = GetModule<PropertyModule>();

                // Only the ids in ItemsInLegacyVersion are checked; an id that is not listed is
                // not migrated even if a key exists for it.
                foreach (var legacyItemId in ItemsInLegacyVersion)
                {
                    // An item counts as owned when its key holds a value above 0. For "item_f16"
                    // the key is "Inventory.ItemId.item_f16".
                    if (playerPrefsModule.GetObscuredInt(INVENTORY_ITEM + legacyItemId, 0) > 0)
                    {
                        propertyModule.AddPropertyFromLegacySave(legacyItemId);

                        // A missing level key gives 0, which then has to match an upgrade defined
                        // at level 0.
                        var level = playerPrefsModule.GetObscuredInt(INVENTORY_ITEM_LEVEL + legacyItemId, 0);
                        // Finds the upgrade whose id and level both match. Stored level 2 for
                        // "item_f16" picks the entry with id "item_f16" and level 2; with no match
                        // the result is null.
                        var upgradeInfo = Defs.Upgrades.FirstOrDefault(x => x.id == legacyItemId && x.level == level);

                        // Adds a second property only when a matching upgrade exists and names a
                        // propertyId; otherwise only the item itself is added.
                        if (upgradeInfo != null && upgradeInfo.propertyId != null)
                        {
                            propertyModule.AddPropertyFromLegacySave(upgradeInfo.propertyId);
                        }
                    }
                }

                // An empty default means no saved upgrade state, and the import is skipped.
                var upgradesStateJson = playerPrefsModule.GetObscuredString("currentUpgrade", String.Empty);
                if (!String.IsNullOrEmpty(upgradesStateJson))
                {
                    var upgradesModule = GetModule<UpgradesModule>();
                    upgradesModule.ImportLegacyUpgradeState(upgradesStateJson);
                }
                // Set only after every step-0 import has run, so the Version 1 check below sees it
                // at once.
                _state.Version = 1;
            }

            // Step 1 copies the premium subscription end and the daily-reward timers; a profile
            // that was at 0 on entry also reaches this point.
            if (_state.Version == 1)
            {
                var playerPrefsModule = GetModule<PlayerPrefsModule>();

                const string PREMIUM_FINISH_TIME_KEY = "PremiumFinishTime";
                // A missing key gives 0, and that 0 is still passed to SetFinishTime.
                var premiumFinishTime = playerPrefsModule.GetObscuredLong(PREMIUM_FINISH_TIME_KEY, 0);
                var subscribePremiumModule = GetModule<SubscribePremiumModule>();
                subscribePremiumModule.SetFinishTime(premiumFinishTime);

                // The composite module holds the normal and premium daily-reward modules, looked
                // up by the names below.
                var dailyRewardsCompositeModule = GetModule<WarplanesCompositeDailyRewardsModule>();

                const string DAILY_REWARDS_MODULE_NAME = "DailyRewards";
                const string PREMIUM_REWARDS_MODULE_NAME = "DailyRewardsPremium";

                const string lastRewardTimeKeyOld = "LastRewardTime";
                const string lastRewardIndexKeyOld = "LastReward";
                const string lastRewardTimeKeyPremiumOld = "PremiumLastRewardTime";
                const string lastRewardIndexKeyPremiumOld = "PremiumLastReward";

                // Indexing Modules needs both names to be registered in the composite module; this
                // step reads both before it checks any legacy key.
                var premiumRewardsModule = dailyRewardsCompositeModule.Modules[PREMIUM_REWARDS_MODULE_NAME];
                var dailyRewardsModule = dailyRewardsCompositeModule.Modules[DAILY_REWARDS_MODULE_NAME];

                // "0" marks a key that was never written; only then is the old claim state left
                // alone.
                var lastRewardTimeString = playerPrefsModule.GetObscuredString(lastRewardTimeKeyOld, "0");
                var hasTimeSetup = lastRewardTimeString != "0";

                if (hasTimeSetup)
                {
                    // The stored string is parsed as a date with Convert.ToDateTime, and its Ticks
                    // become the last claim time. The day index comes from a separate key and
                    // defaults to 0.
                    var lastClaimedDate = Convert.ToDateTime(lastRewardTimeString);
                    var lastClaimedTime = lastClaimedDate.Ticks;
                    var lastClaimedDay = playerPrefsModule.GetObscuredInt(lastRewardIndexKeyOld, 0);

                    dailyRewardsModule.SetLastClaimedDay(lastClaimedDay);
                    dailyRewardsModule.SetLastClaimedTime(lastClaimedTime);
                }

                // Same migration for the premium track, with separate keys and the premium module
                // as target.
                var premiumLastRewardTimeString = playerPrefsModule.GetObscuredString(lastRewardTimeKeyPremiumOld, "0");
                var hasTimeSetupPremium = premiumLastRewardTimeString != "0";

                if (hasTimeSetupPremium)
                {
                    var lastClaimedDate = Convert.ToDateTime(premiumLastRewardTimeString);
                    var lastClaimedTime = lastClaimedDate.Ticks;
                    var lastClaimedDay = playerPrefsModule.GetObscuredInt(lastRewardIndexKeyPremiumOld, 0);

                    premiumRewardsModule.SetLastClaimedDay(lastClaimedDay);
                    premiumRewardsModule.SetLastClaimedTime(lastClaimedTime);
                }

                // Version 2 matches neither check, so later start-ups skip the migration.
                _state.Version = 2;
            }
        }

        /// <summary>
        /// Runs one auto-command by its numeric CommandId and returns the module method's result as
        /// T. Each branch deserializes CommandData into its own message type before calling the
        /// module.
        /// </summary>
        protected override T ProcessAutoCommand<T>(CommandContainer autoCommand)
        {
            // Branches that call a method with no result, and any CommandId that matches no
            // branch, leave this value, so the caller gets default(T).
            T result = default(T);

            if (autoCommand.CommandId == -189499733)
            {
                var command = Serializer.Deserialize<AchievementModule_RegisterAchievement>(autoCommand.CommandData);
                GetModule<AchievementModule>().RegisterAchievement(command.achievementId);
            }
            else if (autoCommand.CommandId == 19103018)
            {
                var command = Serializer.Deserialize<ChestModule_GiveChestById>(autoCommand.CommandData);
                // The result is boxed to object and then cast to T, so T has to be exactly the
                // method's return type; a mismatch throws InvalidCastException at run time.
                result = (T) (object) GetModule<ChestModule>().GiveChestById(command.chestId);
            }
            else if (autoCommand.CommandId == 2097082761)
            {
                var command = Serializer.Deserialize<ChestModule_GiveChestByRarity>(autoCommand.CommandData);
                result = (T) (object) GetModule<ChestModule>().GiveChestByRarity(command.chestRarity);
            }
            else if (autoCommand.CommandId == 1112322586)
            {
                var command = Serializer.Deserialize<DailyRewardModule_ResetRewards>(autoCommand.CommandData);
                GetModule<DailyRewardModule>().ResetRewards();
            }
            else if (autoCommand.CommandId == 532971043)
            {
                var command = Serializer.Deserialize<DailyRewardModule_ClaimRewards>(autoCommand.CommandData);
                // withBonus comes from the payload unchanged; what it changes is up to
                // ClaimRewards.
                result = (T) (object) GetModule<DailyRewardModule>().ClaimRewards(command.withBonus);
            }
            else if (autoCommand.CommandId == -1904384798)
            {
                var command = Serializer.Deserialize<DailyRewardModule_Refresh>(autoCommand.CommandData);
                result = (T) (object) GetModule<DailyRewardModule>().Refresh();
            }
            else if (autoCommand.CommandId == 594915799)
            {
                var command = Serializer.Deserialize<HQRaidModule_GiveReward>(autoCommand.CommandData);
                result = (T) (object) GetModule<HQRaidModule>().GiveReward();
            }
            else if (autoCommand.CommandId == 1693604834)
            {
                var command = Serializer.Deserialize<HQRaidModule_OnStabDestroyed>(autoCommand.CommandData);
                GetModule<HQRaidModule>().OnStabDestroyed();
            }
            else if (autoCommand.CommandId == 294370832)
            {
                var command = Serializer.Deserialize<HQRaidModule_SaveShortState>(autoCommand.CommandData);
                GetModule<HQRaidModule>().SaveShortState(command.hp);
            }
            else if (autoCommand.CommandId == 1153334412)
            {
                var command = Serializer.Deserialize<HQRaidModule_SaveStabHp>(autoCommand.CommandData);
                GetModule<HQRaidModule>().SaveStabHp(command.hp);
            }
            else if (autoCommand.CommandId == 1429500154)
            {
                var command = Serializer.Deserialize<HQRaidModule_ResetShortState>(autoCommand.CommandData);
                GetModule<HQRaidModule>().ResetShortState();
            }
            else if (autoCommand.CommandId == 1068796868)
            {
                var command = Serializer.Deserialize<HQRaidModule_CanBuy>(autoCommand.CommandData);
                result = (T) (object) GetModule<HQRaidModule>().CanBuy(command.id);
            }
            else if (autoCommand.CommandId == 1547507430)
            {
                var command = Serializer.Deserialize<HQRaidModule_BuyProduct>(autoCommand.CommandData);
                result = (T) (object) GetModule<HQRaidModule>().BuyProduct(command.id);
            }
            else if (autoCommand.CommandId == 706731195)
            {
                var command = Serializer.Deserialize<HQRaidModule_FinishTutorial>(autoCommand.CommandData);
                GetModule<HQRaidModule>().FinishTutorial();
            }
            else if (autoCommand.CommandId == -1794048165)
            {
                var command = Serializer.Deserialize<HQRaidTicketModule_BuyTicket>(autoCommand.CommandData);
                result = (T) (object) GetModule<HQRaidTicketModule>().BuyTicket();
            }
            else if (autoCommand.CommandId == 1162571138)
            {
                var command = Serializer.Deserialize<HQRaidTicketModule_UseTicket>(autoCommand.CommandData);
                result = (T) (object) GetModule<HQRaidTicketModule>().UseTicket();
            }
            else if (autoCommand.CommandId == -291231004)
            {
                var command = Serializer.Deserialize<HQRaidTicketModule_ForceTicketTimeByAds>(autoCommand.CommandData);
                GetModule<HQRaidTicketModule>().ForceTicketTimeByAds();
            }
            else if (autoCommand.CommandId == 983034393)
            {
                var command = Serializer.Deserialize<HQRaidTicketModule_ResetRaid>(autoCommand.CommandData);
                GetModule<HQRaidTicketModule>().ResetRaid();
            }
            else if (autoCommand.CommandId == 235869109)
            {
                var command = Serializer.Deserialize<MoneyModule_ResetEventCurrency>(autoCommand.CommandData);
                GetModule<MoneyModule>().ResetEventCurrency();
            }
            else if (autoCommand.CommandId == 1753189569)
            {
                var command = Serializer.Deserialize<MoneyModule_TradeCurrency>(autoCommand.CommandData);
                result = (T) (object) GetModule<MoneyModule>().TradeCurrency(command.id);
            }
            else if (autoCommand.CommandId == -1435990490)
            {
                var command = Serializer.Deserialize<PlayerIdentityModule_ChangeName>(autoCommand.CommandData);
                result = (T) (object) GetModule<PlayerIdentityModule>().ChangeName(command.name);
            }
            else if (autoCommand.CommandId == 325109739)
            {
                var command = Serializer.Deserialize<PlayerIdentityModule_ChangeNameBySocialNetwork>(autoCommand.CommandData);
                GetModule<PlayerIdentityModule>().ChangeNameBySocialNetwork(command.name);
            }
            else if (autoCommand.CommandId == 1187824806)
            {
                var command = Serializer.Deserialize<PlayerPrefsModule_DeleteKey>(autoCommand.CommandData);
                GetModule<PlayerPrefsModule>().DeleteKey(command.key);
            }
            else if (autoCommand.CommandId == 173683440)
            {
                var command = Serializer.Deserialize<PlayerPrefsModule_SetInt>(autoCommand.CommandData);
                // The PlayerPrefsModule setters let commands write keys of the same store that the
                // migration reads.
                GetModule<PlayerPrefsModule>().SetInt(command.key, command.intValue);
            }
            else if (autoCommand.CommandId == 851060409)
            {
                var command = Serializer.Deserialize<PlayerPrefsModule_SetFloat>(autoCommand.CommandData);
                GetModule<PlayerPrefsModule>().SetFloat(command.key, command.floatValue);
            }
            else if (autoCommand.CommandId == 417597365)
            {
                var command = Serializer.Deserialize<PlayerPrefsModule_SetString>(autoCommand.CommandData);
                GetModule<PlayerPrefsModule>().SetString(command.key, command.stringValue);
            }
            else if (autoCommand.CommandId == 1906261939)
            {
                var command = Serializer.Deserialize<PremiumShopModule_SetDeveloperPayload>(autoCommand.CommandData);
                GetModule<PremiumShopModule>().SetDeveloperPayload(command.developerPayload);
            }
            else if (autoCommand.CommandId == 1201249400)
            {
                var command = Serializer.Deserialize<PremiumShopModule_ClaimItem>(autoCommand.CommandData);
                // The SKU id and receipt from the payload both go to ClaimItem, and nothing is
                // returned to the caller.
                GetModule<PremiumShopModule>().ClaimItem(command.skuId, command.receipt);
            }
            else if (autoCommand.CommandId == -1031356253)
            {
                var command = Serializer.Deserialize<PropertyModule_BuyProperty>(autoCommand.CommandData);
                GetModule<PropertyModule>().BuyProperty(command.propertyId);
            }
            else if (autoCommand.CommandId == -309463472)
            {
                var command = Serializer.Deserialize<RewardModule_GiveRewardByID>(autoCommand.CommandData);
                result = (T) (object) GetModule<RewardModule>().GiveRewardByID(command.rewardID);
            }
            else if (autoCommand.CommandId == 932851272)
            {
                var command = Serializer.Deserialize<RewardModule_GiveDailyReward>(autoCommand.CommandData);
                GetModule<RewardModule>().GiveDailyReward(command.reward);
            }
            else if (autoCommand.CommandId == 1157667572)
            {
                var command = Serializer.Deserialize<RewardModule_GiveAdDoubleReward>(autoCommand.CommandData);
                GetModule<RewardModule>().GiveAdDoubleReward();
            }
            else if (autoCommand.CommandId == -1704464848)
            {
                var command = Serializer.Deserialize<RewardModule_ResetAdReward>(autoCommand.CommandData);
                GetModule<RewardModule>().ResetAdReward();
            }
            else if (autoCommand.CommandId == 1873632470)
            {
                var command = Serializer.Deserialize<UpgradesModule_BuyUpgrade>(autoCommand.CommandData);
                // BuyUpgrade and BuyAndForceUpgrade take the same itemId and level fields and
                // return their own results.
                result = (T) (object) GetModule<UpgradesModule>().BuyUpgrade(command.itemId, command.level);
            }
            else if (autoCommand.CommandId == 1874526084)
            {
                var command = Serializer.Deserialize<UpgradesModule_BuyAndForceUpgrade>(autoCommand.CommandData);
                result = (T) (object) GetModule<UpgradesModule>().BuyAndForceUpgrade(command.itemId, command.level);
            }
            else if (autoCommand.CommandId == 2088759806)
            {
                var command = Serializer.Deserialize<UpgradesModule_Force>(autoCommand.CommandData);
                result = (T) (object) GetModule<UpgradesModule>().Force();
            }
            else if (autoCommand.CommandId == 1866003560)
            {
                var command = Serializer.Deserialize<UpgradesModule_ForceByAds>(autoCommand.CommandData);
                GetModule<UpgradesModule>().ForceByAds();
            }
            else if (autoCommand.CommandId == 1523373858)
            {
                var command = Serializer.Deserialize<UpgradesModule_CleanCurrentUpgrade>(autoCommand.CommandData);
                GetModule<UpgradesModule>().CleanCurrentUpgrade();
            }
            else if (autoCommand.CommandId == 762037849)
            {
                var command = Serializer.Deserialize<WarplanesCompositeDailyRewardsModule_ResetRewards>(autoCommand.CommandData);
                // moduleType picks the target inside the composite module, like the names used by
                // the Version 1 migration.
                GetModule<WarplanesCompositeDailyRewardsModule>().ResetRewards(command.moduleType);
            }
            else if (autoCommand.CommandId == 1893927520)
            {
                var command = Serializer.Deserialize<WarplanesCompositeDailyRewardsModule_ClaimRewards>(autoCommand.CommandData);
                result = (T) (object) GetModule<WarplanesCompositeDailyRewardsModule>().ClaimRewards(command.moduleType, command.withBonus);
            }
            else if (autoCommand.CommandId == -652207805)
            {
                var command = Serializer.Deserialize<WarplanesCompositeDailyRewardsModule_Refresh>(autoCommand.CommandData);
                result = (T) (object) GetModule<WarplanesCompositeDailyRewardsModule>().Refresh(command.moduleType);
            }
            else if (autoCommand.CommandId == -1950416737)
            {
                var command = Serializer.Deserialize<WarplanesPremiumShop_GiveRewardForWatchingAds>(autoCommand.CommandData);
                // itemName comes from the WarplanesPremiumShop_GiveRewardForWatchingAds payload
                // declared at the top.
                result = (T) (object) GetModule<WarplanesPremiumShop>().GiveRewardForWatchingAds(command.itemName);
            }


            // Only the branch that matched sets result, so this returns either its value or
            // default(T).
            return result;
        }

        /// <summary>
        /// Key prefixes for the Version 0 item migration; the legacy item id is appended directly,
        /// with no separator.
        /// </summary>
        public const string INVENTORY_ITEM = "Inventory.ItemId.";
        /// <summary>
        /// The level key for an item is this prefix plus its id, for example
        /// "Inventory.Item.Level.item_f16".
        /// </summary>
        public const string INVENTORY_ITEM_LEVEL = "Inventory.Item.Level.";

        /// <summary>
        /// The fixed set of item ids that step 0 checks for in the legacy save, in the order they
        /// are migrated.
        /// </summary>
        private static readonly string[] ItemsInLegacyVersion =
        {
            "ikLights",
            "item_h_gau16",
            "item_h_m4",
            "item_h_gsh30",
            "m101dbx",
            "item_f16",
            "item_su37",
            "item_raf",
            "item_c_x12",
            "item_c_x12b",
            "item_tornado",
            "item_rafale",
            "item_fa18new",
            "item_pak",
            "item_fa15",
            "item_harrier",
            "item_f14",
            "item_h_lau36",
            "item_h_lau8",
            "aim9dbx",
            "c25dbx",
            "aim54dbx",
            "c40dbx",
            "item_h_gau32",
            "item_h_type6",
            "item_h_vulcan",
            "item_h_gsh623",
            "r73dbx",
            "r27dbx",
            "aam3dbx",
            "item_f22",
            "item_j14",
            "item_h_vulcan_b",
            "item_default_color",
            "item_color1",
            "item_color2",
            "item_color3",
            "item_color4",
            "item_color5",
            "item_color6",
            "item_color7",
            "item_color8",
            "item_color9",
            "item_color10",
            "item_color11",
            "item_color12",
            "item_color13",
            "item_color14",
            "item_color15",
            "item_color16",
            "item_color17",
            "item_color18",
            "item_color19",
            "item_color20",
            "item_color21",
            "item_color22",
            "item_h_gauh",
            "item_h_lau72",
            "item_f117",
            "item_f35",
            "item_h_rain",
            "c60dbx",
            "item_c_x1",
            "item_su47",
            "item_mig29",
            "item_h_atw",
            "item_h_atw2",
            "item_h_gaud",
            "aim9dbx_hf1",
            "aim9dbx_m2",
            "aim9dbx_f1",
            "item_h_lau36_m201",
            "aam3dbx_r1",
            "item_jf17thunder",
            "item_haltejas",
            "item_mig35",
            "item_color24",
            "item_color25",
            "item_color26",
            "item_x47b",
            "item_color27",
            "item_chengduj20",
            "item_jas39gripen"
        };
    }
}
