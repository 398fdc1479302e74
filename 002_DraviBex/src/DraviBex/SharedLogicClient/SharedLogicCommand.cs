/*
 * Each public method copies its arguments into a payload object of the matching S type and passes
 * it to Run together with a fixed command id. Run resolves the CommandProcessor from the container
 * on every call and returns whatever Execute gives back. Commands without a result use object as
 * the result type and discard it. The bool and RewardItemSharedLogic methods return Execute's
 * value unchanged. The nested classes only group commands by module and hold no state.
 */
using S;
using UnityDI;

namespace DraviBex.SharedLogicClient
{
    /// <summary>
    /// The sending side of the shared-logic commands: each call is run at once and queued to the
    /// server by the CommandProcessor, under the id that SharedLogicCore dispatches on.
    /// </summary>
    public static class SharedLogicCommand
    {
        /// <summary>
        /// TResult is the reply type and TCommand the payload type. The integer id alone picks the
        /// command, so each id must stay paired with the payload type it is sent with here.
        /// </summary>
        private static TResult Run<TResult, TCommand>(int commandId, TCommand command)
        {
            // The processor is looked up on every call rather than cached, so it is whatever the
            // container holds at the moment the command is sent.
            return ContainerHolder.Container.Resolve<CommandProcessor>().Execute<TResult, TCommand>(commandId, command);
        }

        public static class PlayerPrefsModule
        {
            public static void SetInt(string key, int intValue)
            {
                // For commands with no reply, object is used as the result type and the returned
                // value is dropped.
                Run<object, PlayerPrefsModule_SetInt>(173683440, new PlayerPrefsModule_SetInt { key = key, intValue = intValue });
            }

            public static void SetFloat(string key, float floatValue)
            {
                Run<object, PlayerPrefsModule_SetFloat>(851060409, new PlayerPrefsModule_SetFloat { key = key, floatValue = floatValue });
            }

            public static void SetString(string key, string stringValue)
            {
                Run<object, PlayerPrefsModule_SetString>(417597365, new PlayerPrefsModule_SetString { key = key, stringValue = stringValue });
            }

            public static void DeleteKey(string key)
            {
                Run<object, PlayerPrefsModule_DeleteKey>(1187824806, new PlayerPrefsModule_DeleteKey { key = key });
            }
        }

        public static class PlayerIdentityModule
        {
            public static bool ChangeName(string name)
            {
                // The bool comes straight from Execute; what false means is decided wherever the
                // command is executed, not here.
                return Run<bool, PlayerIdentityModule_ChangeName>(-1435990490, new PlayerIdentityModule_ChangeName { name = name });
            }

            public static void ChangeNameBySocialNetwork(string name)
            {
                Run<object, PlayerIdentityModule_ChangeNameBySocialNetwork>(325109739, new PlayerIdentityModule_ChangeNameBySocialNetwork { name = name });
            }
        }

        public static class MoneyModule
        {
            public static bool TradeCurrency(string id)
            {
                // Only the id string is sent; the price and amounts of the trade are not part of
                // the payload.
                return Run<bool, MoneyModule_TradeCurrency>(1753189569, new MoneyModule_TradeCurrency { id = id });
            }
        }

        public static class RewardModule
        {
            public static void GiveDailyReward(RewardItemSharedLogic reward)
            {
                Run<object, RewardModule_GiveDailyReward>(932851272, new RewardModule_GiveDailyReward { reward = reward });
            }
        }

        public static class PropertyModule
        {
            public static void BuyProperty(string propertyId)
            {
                Run<object, PropertyModule_BuyProperty>(-1031356253, new PropertyModule_BuyProperty { propertyId = propertyId });
            }
        }

        public static class WarplanesPremiumShop
        {
            public static RewardItemSharedLogic GiveRewardForWatchingAds(string itemName)
            {
                // The reward is returned as Execute produced it, and may be null if Execute
                // returns null.
                return Run<RewardItemSharedLogic, WarplanesPremiumShop_GiveRewardForWatchingAds>(-1950416737, new WarplanesPremiumShop_GiveRewardForWatchingAds { itemName = itemName });
            }
        }

        public static class UpgradesModule
        {
            /// <summary>
            /// BuyUpgrade and BuyAndForceUpgrade send identical fields but have different ids and
            /// payload types, so they reach different handlers.
            /// </summary>
            public static bool BuyUpgrade(string itemId, int level)
            {
                return Run<bool, UpgradesModule_BuyUpgrade>(1873632470, new UpgradesModule_BuyUpgrade { itemId = itemId, level = level });
            }

            public static bool BuyAndForceUpgrade(string itemId, int level)
            {
                return Run<bool, UpgradesModule_BuyAndForceUpgrade>(1874526084, new UpgradesModule_BuyAndForceUpgrade { itemId = itemId, level = level });
            }

            public static bool Force()
            {
                // A payload with no fields is still created, so the processor receives a command
                // object of the right type for the id.
                return Run<bool, UpgradesModule_Force>(2088759806, new UpgradesModule_Force());
            }

            public static void ForceByAds()
            {
                Run<object, UpgradesModule_ForceByAds>(1866003560, new UpgradesModule_ForceByAds());
            }

            public static void CleanCurrentUpgrade()
            {
                Run<object, UpgradesModule_CleanCurrentUpgrade>(1523373858, new UpgradesModule_CleanCurrentUpgrade());
            }
        }
    }
}
