/*
 * Checks the shared game logic against a booted scene and the test server. The areas covered are
 * commands that change the profile and reach the server, paid renames, migration of a legacy
 * PlayerPrefs-style save into module states, the PlayerPrefs proxies that keep values inside the
 * profile, request error logging and the player id label, and the daily reward and raid ticket
 * rules. Most tests boot with Scene.Boot or BootWith and then resolve modules from the static DI
 * container. The two clock tests skip the container: they build a SharedLogicCore by hand and
 * drive its time through a SharedTime offset.
 */
using System;
using DraviBex.PlayerPrefsUtils;
using DraviBex.ServerClientUtils;
using DraviBex.ServerLogClient;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using ModernWarplanes;
using ModernWarplanes.Definitions;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SharedLogicTests
    {
        /// <summary>
        /// Reads from the static container, so the result belongs to whatever the most recent boot
        /// registered; call it only after booting.
        /// </summary>
        private static T Resolve<T>()
        {
            return ContainerHolder.Container.Resolve<T>();
        }

        [Fact]
        public void CommandChangesTheProfileReturnsTheResultAndReachesTheServer()
        {
            // The server's command list is keyed by the queue's player id, which only exists once
            // the boot has created the RequestQueue.
            GameServer.Server server = Scene.Server;
            Scene.Boot();
            RequestQueue queue = Resolve<RequestQueue>();

            // True means the command was applied locally, so the module's Name can be checked at
            // once without waiting for the server.
            Assert.True(SharedLogicCommand.PlayerIdentityModule.ChangeName("Maverick"));

            Assert.Equal("Maverick", Resolve<PlayerIdentityModule>().Name);
            // Sending is asynchronous, so WaitFor polls until exactly one command from this player
            // has arrived.
            Assert.True(Scene.WaitFor(() => server.CommandsOf(queue.PlayerId).Count == 1));
            // The recorded entry must equal this fixed command id; changing the id the client
            // sends for a rename makes this fail.
            Assert.Equal(-1435990490, server.CommandsOf(queue.PlayerId)[0]);
            // Waits until the processor holds no more pending commands, meaning the sent one has
            // been dealt with.
            Assert.True(Scene.WaitFor(() => Resolve<CommandProcessor>().CommandsLog.Count == 0));
        }

        [Fact]
        public void ThePaidRenameIsRefusedWithoutMoneyAndTakenWithIt()
        {
            Scene.Boot();
            // The first rename on a fresh profile succeeds with no money and marks WasBought,
            // which makes every later rename paid.
            Assert.True(SharedLogicCommand.PlayerIdentityModule.ChangeName("Maverick"));
            Assert.True(Resolve<PlayerIdentityModule>().WasBought);

            // With zero money the paid rename is refused and the earlier name stays.
            Assert.False(SharedLogicCommand.PlayerIdentityModule.ChangeName("Iceman"));
            Assert.Equal("Maverick", Resolve<PlayerIdentityModule>().Name);

            // After the rename 600 drops to 100, so the paid rename is expected to cost 500.
            Resolve<MoneyModule>().SetAmount(CurrencyType.Money, 600);
            Assert.True(SharedLogicCommand.PlayerIdentityModule.ChangeName("Iceman"));
            Assert.Equal(100, Resolve<MoneyModule>().GetAmount(CurrencyType.Money));
        }

        /// <summary>
        /// Builds a default profile at the given version whose PlayerPrefsModule slot holds
        /// old-style keys: currencies, owned items with a level, a running upgrade, premium end
        /// ticks and the last daily reward.
        /// </summary>
        private static S.UserProfile LegacyProfile(int version)
        {
            var prefs = new PlayerPrefsModuleState();
            prefs.Strings["Currency.Money"] = "500";
            prefs.Strings["Currency.EXP"] = "1200";
            // An owned flag of "1" must become a property on migration, while the "0" for
            // item_su37 below must not.
            prefs.Strings["Inventory.ItemId.item_f16"] = "1";
            prefs.Strings["Inventory.Item.Level.item_f16"] = "2";
            prefs.Strings["Inventory.ItemId.item_su37"] = "0";
            // JSON for a running upgrade; migration must carry its itemId into
            // UpgradesModule.CurrentState.
            prefs.Strings["currentUpgrade"] = "{\"itemId\":\"item_h_m4\",\"level\":2,\"upgradeStartTime\":5,\"upgradingTime\":1800}";
            // Ticks written as a decimal string; migration must move the same tick count into
            // SubscribePremiumModuleState.FinishTime.
            prefs.Strings["PremiumFinishTime"] = new DateTime(2030, 1, 1).Ticks.ToString();
            // The time string and day number that migration turns into the daily streak's
            // LastClaimedTime ticks and LastClaimedDay.
            prefs.Strings["LastRewardTime"] = "2026-12-12 10:00:00";
            prefs.Strings["LastReward"] = "1";
            var profile = new WarplanesDefaultStateFactory().MakeDefaultState(Guid.NewGuid());
            // The version decides whether the legacy keys are read: 0 migrates, 2 skips them.
            profile.Version = version;
            profile.ModuleStates["PlayerPrefsModule"] = Serializer.Serialize(prefs);
            return profile;
        }

        private static void BootWith(S.UserProfile profile)
        {
            Scene.Reset();
            // The bootstrap reads the profile as base64 under ProfileKey, so it must be stored
            // before GameBootstrap is created.
            PlayerPrefs.SetString(CommandProcessor.ProfileKey, Convert.ToBase64String(Serializer.Serialize(profile)));
            // Creating the bootstrap loads the stored profile, runs any migration and fills the
            // container.
            Scene.Make<GameBootstrap>();
        }

        [Fact]
        public void StartMigratesLegacyProgressToVersionTwo()
        {
            BootWith(LegacyProfile(0));

            var money = Resolve<MoneyModule>();
            var property = Resolve<PropertyModule>();
            Assert.Equal(500, money.GetAmount(CurrencyType.Money));
            Assert.Equal(1200, money.GetAmount(CurrencyType.EXP));
            // No legacy key exists for Greens, so it stays at 0.
            Assert.Equal(0, money.GetAmount(CurrencyType.Greens));
            Assert.True(property.HasProperty("item_f16"));
            // The level value "2" must become the separate property item_f16_level2 next to the
            // ownership property.
            Assert.True(property.HasProperty("item_f16_level2"));
            Assert.False(property.HasProperty("item_su37"));
            Assert.Equal("item_h_m4", Resolve<UpgradesModule>().CurrentState.itemId);
            // The version is read from the serialized state, so the check also covers what would
            // be saved after migration.
            var state = Serializer.Deserialize<S.UserProfile>(Resolve<ISharedLogic>().SerializedState);
            Assert.Equal(2, state.Version);
            // Daily rewards are nested: the composite state keeps each reward module's bytes under
            // its name, here "DailyRewards".
            var daily = Serializer.Deserialize<WarplanesCompositeDailyRewardsModuleState>(state.ModuleStates["WarplanesCompositeDailyRewardsModule"]);
            var streak = Serializer.Deserialize<DailyRewardModuleState>(daily.Modules["DailyRewards"]);
            Assert.Equal(1, streak.LastClaimedDay);
            Assert.Equal(new DateTime(2026, 12, 12, 10, 0, 0).Ticks, streak.LastClaimedTime);
            var premium = Serializer.Deserialize<SubscribePremiumModuleState>(state.ModuleStates["SubscribePremiumModule"]);
            Assert.Equal(new DateTime(2030, 1, 1).Ticks, premium.FinishTime);
        }

        [Fact]
        public void MigrationIsSkippedAtVersionTwo()
        {
            BootWith(LegacyProfile(2));

            // At version 2 the legacy keys are ignored, so money, items and the upgrade stay at
            // their defaults.
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Money));
            Assert.False(Resolve<PropertyModule>().HasProperty("item_f16"));
            Assert.True(string.IsNullOrEmpty(Resolve<UpgradesModule>().CurrentState.itemId));
        }

        [Fact]
        public void SavedValuesGoThroughTheProfileAndRoundTripThroughTheLoader()
        {
            Scene.Boot();
            // PlayerPrefsProxy and PlayerPrefsExtended write into the profile's PlayerPrefsModule
            // rather than straight into Unity PlayerPrefs.
            PlayerPrefsProxy.SetInt("Sound", 3);
            PlayerPrefsProxy.SetFloat("Sensitivity", 0.5f);
            PlayerPrefsExtended.SetLong("PremiumFinishTime", 1234567890123L);
            PlayerPrefsExtended.SetBool("SocialDisabled", true);

            Assert.Equal(3, PlayerPrefsProxy.GetInt("Sound"));
            Assert.True(PlayerPrefsExtended.GetBool("SocialDisabled"));
            // A long written through PlayerPrefsExtended is read back through the module's
            // obscured getter, which shows both use the same profile storage.
            Assert.Equal(1234567890123L, Resolve<PlayerPrefsModule>().GetObscuredLong("PremiumFinishTime", 0));

            // PrefsToData copies the module's values into a PlayerPrefsData, and
            // DataToLegacyPlayerPrefs then writes them into Unity PlayerPrefs.
            PlayerPrefsData data = PlayerPrefsLoader.PrefsToData();
            PlayerPrefsLoader.DataToLegacyPlayerPrefs(data);
            Assert.Equal(3, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("Sensitivity"));
            // The long arrives in Unity PlayerPrefs as its decimal string, not as an int or float.
            Assert.Equal("1234567890123", PlayerPrefs.GetString("PremiumFinishTime"));

            PlayerPrefsProxy.DeleteKey("Sound");
            Assert.False(PlayerPrefsProxy.HasKey("Sound"));
        }

        [Fact]
        public void AFailedRequestIsLoggedToTheServerAndThePlayerIdIsShown()
        {
            GameServer.Server server = Scene.Server;
            Scene.Boot();
            RequestQueue queue = Resolve<RequestQueue>();
            // Forwards request-queue failures to the server log; it must exist before the failing
            // request is sent.
            Scene.Make<ServerLogRequestQueueErrors>();
            Text label = Scene.Make<Text>("PlayerIdLabel");
            // The indicator is added inside EngineHost.Build, and one Step runs a frame so it can
            // fill the label.
            EngineHost.Build(() => label.gameObject.AddComponent<PlayeIdIndicator>());
            EngineHost.Step();

            // The server does not know the request name, so the request fails and the empty
            // callback does nothing.
            queue.SendRequest("NoSuchRequest", new S.Request(), (response, data) => { });

            Assert.True(Scene.WaitFor(() => server.Log.Exists(l => l.Contains("Request failed: UNKNOWN_REQUEST"))));
            // The label expects the player id and the device id on two lines, joined by "\n".
            Assert.Equal(queue.PlayerId + "\n" + queue.DeviceId, label.text);
        }

        [Fact]
        public void AnUnknownCommandIdChangesNothing()
        {
            Scene.Boot();
            ISharedLogic logic = Resolve<ISharedLogic>();
            byte[] before = logic.SerializedState;

            // Id 42 matches no command, so the call returns int's default of 0.
            int result = logic.ProcessCommand<int>(new CommandContainer { CommandId = 42, CommandData = new byte[0] });

            Assert.Equal(0, result);
            // xUnit compares byte arrays element by element, so this proves the serialized state
            // did not change at all.
            Assert.Equal(before, logic.SerializedState);
        }

        [Fact]
        public void ADailyRewardIsClaimedOnceADayAndTheStreakGoesOnTheNextDay()
        {
            var time = new SharedTime();
            // Clock reads time.Now, so setting time.Offset moves the core's time without waiting.
            var logic = new SharedLogicCore(new WarplanesDefaultStateFactory().MakeDefaultState(Guid.NewGuid()), DefinitionsContainer.instance.data) { Clock = () => time.Now };
            var daily = logic.GetModule<WarplanesCompositeDailyRewardsModule>();
            var money = logic.GetModule<MoneyModule>();

            // The first claim on a fresh profile yields the "day1" reward, and starting money is
            // 0, so the 100 checked below comes from it.
            Assert.Equal("day1", daily.ClaimRewards("DailyRewards", false).id);
            // A second claim on the same day returns null, and Refresh reports nothing new.
            Assert.Null(daily.ClaimRewards("DailyRewards", true));
            Assert.False(daily.Refresh("DailyRewards"));
            Assert.Equal(100, money.GetAmount(CurrencyType.Money));

            time.Offset = TimeSpan.FromDays(1);
            // One day later Refresh reports a reward and the streak goes on to "day2"; 100 rising
            // to 500 means day2 pays 400.
            Assert.True(daily.Refresh("DailyRewards"));
            Assert.Equal("day2", daily.ClaimRewards("DailyRewards", true).id);
            Assert.Equal(500, money.GetAmount(CurrencyType.Money));

            // The offset is absolute, so 4 days is three days after the day2 claim; that gap
            // restarts the streak at "day1".
            time.Offset = TimeSpan.FromDays(4);
            Assert.Equal("day1", daily.ClaimRewards("DailyRewards", false).id);
        }

        [Fact]
        public void ARaidTicketCannotBeUsedWhenNoneIsLeft()
        {
            var time = new SharedTime();
            var logic = new SharedLogicCore(new WarplanesDefaultStateFactory().MakeDefaultState(Guid.NewGuid()), DefinitionsContainer.instance.data) { Clock = () => time.Now };
            var tickets = logic.GetModule<HQRaidTicketModule>();

            // A default profile allows three ticket uses, and the fourth is refused.
            Assert.True(tickets.UseTicket());
            Assert.True(tickets.UseTicket());
            Assert.True(tickets.UseTicket());
            Assert.False(tickets.UseTicket());
            // Buying a ticket costs greens, and the default profile holds none.
            Assert.False(tickets.BuyTicket());

            // Ten greens are enough to buy one ticket, which is then used.
            logic.GetModule<MoneyModule>().SetAmount(CurrencyType.Greens, 10);
            Assert.True(tickets.BuyTicket());
            Assert.True(tickets.UseTicket());

            // An hour later one more ticket is available, and only one.
            time.Offset = TimeSpan.FromHours(1);
            Assert.True(tickets.UseTicket());
            Assert.False(tickets.UseTicket());
        }
    }
}
