/*
 * Starts the whole game the way Unity does. Each test registers the boot, loads the Preloader
 * scene, steps the engine host, clicks through the terms popup, and then checks which scene is
 * reached and what was stored. Launch either wipes the device and may seed a saved profile with a
 * given experience, or keeps PlayerPrefs and only clears objects, the DI container and the proxy's
 * cached module to act as a restart. Sign-in, profiles on the test server and Google Play Games
 * saved-game files are faked. This lets the tests cover the device-or-cloud choice and the restart
 * that follows it.
 */
using System;
using System.Linq;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using GameAnalyticsSDK;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>Starts the game as Unity does: loads the boot scene; a saved profile may stand on the device.</summary>
        private static void Launch(int exp = -1, bool keepDevice = false)
        {
            // A fresh device: everything is reset, and a profile is written only when a
            // non-negative exp is given.
            if (!keepDevice)
            {
                Scene.Reset();
                if (exp >= 0)
                {
                    var profile = new WarplanesDefaultStateFactory().MakeDefaultState(Guid.NewGuid());
                    // Only the MoneyModule state is replaced, so the profile otherwise stays
                    // default while holding exp experience.
                    profile.ModuleStates["MoneyModule"] = Serializer.Serialize(new MoneyModuleState { Amounts = { { CurrencyType.EXP, exp } } });
                    PlayerPrefs.SetString(CommandProcessor.ProfileKey, Convert.ToBase64String(Serializer.Serialize(profile)));
                }
            }
            else
            {
                // Keeping the device: scene objects are destroyed but PlayerPrefs stay, so the
                // next boot sees what the last run saved.
                EngineHost.Build(() => { foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) UnityEngine.Object.DestroyImmediate(go); });
                // A new container forces the boot to register every service again instead of
                // reusing the old modules.
                UnityDI.ContainerHolder.Container = new UnityDI.Container();
                // The proxy caches its module in a private static field; clearing it makes the
                // proxy pick up the new boot's module.
                typeof(PlayerPrefsProxy).GetField("_playerPrefsModule", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            }
            // Registration must happen before the scene loads, since loading Preloader starts the
            // boot.
            Example.Boot.Register();
            SceneManager.LoadScene("Preloader");
            // Two frames let the Preloader start and show the terms popup before the test looks
            // for it.
            EngineHost.Step(2);
        }

        private static T Resolve<T>()
        {
            return ContainerHolder.Container.Resolve<T>();
        }

        [Fact]
        public void TheFirstBootAsksForTheTermsConvertsTheSaveAndHandsOverAndTheNextBootDoesNotAsk()
        {
            // A saved profile with 75 experience and no agreement, so the terms popup appears.
            Launch(75);
            AgreementPopup popup = UnityEngine.Object.FindObjectOfType<AgreementPopup>();
            Assert.NotNull(popup);
            // 300 frames without an answer must leave the game in the Preloader; it does not move
            // on until the terms are accepted.
            EngineHost.Step(300);
            Assert.Equal("Preloader", SceneManager.GetActiveScene().name);

            popup.ToUClick();
            // The terms button is expected to open ToUUrl, which is the last entry in the faked
            // opened-URL list.
            Assert.Equal(AgreementPopup.ToUUrl, Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
            popup.AcceptClick();
            // StepUntil waits up to 10 seconds of engine time for the switch to MainMenu.
            Assert.True(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10f));
            Assert.Null(UnityEngine.Object.FindObjectOfType<AgreementPopup>());
            Assert.Equal(1, PlayerPrefsExtended.GetInt("agreed_key"));
            // SAVE_VERSION 2 marks the save as converted, and the 75 experience comes out as 2250.
            Assert.Equal(2, PlayerPrefsExtended.GetInt("SAVE_VERSION"));
            Assert.Equal(2250, Resolve<MoneyModule>().GetAmount(CurrencyType.EXP));

            // A restart on the same device asks no more, because agreed_key is stored; the
            // experience stays 2250, so the conversion is not run a second time.
            Launch(keepDevice: true);
            Assert.Null(UnityEngine.Object.FindObjectOfType<AgreementPopup>());
            Assert.True(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10f));
            Assert.Equal(2250, Resolve<MoneyModule>().GetAmount(CurrencyType.EXP));
        }

        [Fact]
        public void TheFirstLaunchOfAFullGameBuildOpensTheTraining()
        {
            Launch();
            // The agreement and the build type are set before Accept so the start path sees a
            // full-game build.
            PlayerPrefsExtended.SetInt("agreed_key", 1);
            TournamentBuildType.Type = TournamentBuildTypeEnum.FullGame;
            // Build type and offline mode are static and outlive the test, so finally puts them
            // back for the next tests.
            try
            {
                UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
                Assert.True(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == Utilities.TrainingLevelName, 10f));
                Assert.True(PhotonNetwork.offlineMode);
                // Entering the training is expected to send the first tutorial step to
                // GameAnalytics.
                Assert.Contains("Tutorial:Step:0", GameAnalytics.Events);
            }
            finally
            {
                TournamentBuildType.Type = TournamentBuildTypeEnum.HouseTournament;
                PhotonNetwork.offlineMode = false;
            }
        }

        [Fact]
        public void ExperienceIsRaisedOnlyWhenTheNewRankTableRanksLowerAndNoPremiumPackWritesNothing()
        {
            Launch(2);
            UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
            EngineHost.Step(5);
            // With 2 experience the value is left alone, unlike the 75 that became 2250.
            Assert.Equal(2, Resolve<MoneyModule>().GetAmount(CurrencyType.EXP));
            // Without a premium pack no PremiumFinishTime key is written.
            Assert.False(PlayerPrefsExtended.HasKey("PremiumFinishTime"));

            Launch();
            PlayerPrefsExtended.SetString("PremiumId", "premium_1day");
            // A one-day pack bought at this timestamp must give a finish time exactly one day, in
            // ticks, after it.
            PlayerPrefsExtended.SetLong("PremiumTimestamp", new DateTime(2026, 1, 1).Ticks);
            UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
            EngineHost.Step(5);
            Assert.Equal(new DateTime(2026, 1, 2).Ticks, PlayerPrefsExtended.GetLong("PremiumFinishTime"));
        }

        private static GenericMessageBoxScreen Box()
        {
            return UnityEngine.Object.FindObjectOfType<GenericMessageBoxScreen>();
        }

        [Fact]
        public void AFailedSignInWarnsAndTurnsSignInOff()
        {
            // A null id and name make the faked sign-in fail.
            Social.SetSignIn(null, null);
            Launch();
            UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
            EngineHost.Step(5);

            Assert.Equal("Could not sign in to Google Play Games. Sign-in is off until you connect again.", Box().Description.text);
            // The failure warns the player and stores GooglePlayDisabled as true.
            Assert.True(PlayerPrefsExtended.GetBool("GooglePlayDisabled"));
            // ButtonA closes the warning; one Step lets it go before the check that no box is
            // left.
            Box().ButtonA.onClick.Invoke();
            EngineHost.Step();
            Assert.Null(Box());
        }

        [Fact]
        public void ASuccessfulSignInSetsTheNameAndSendsTheId()
        {
            GameServer.Server server = Scene.Server;
            // A fresh id each run keeps the server from linking it to an earlier profile; finally
            // turns the fake sign-in off again.
            Social.SetSignIn("g-" + Guid.NewGuid(), "Maverick");
            try
            {
                Launch();
                UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
                Assert.True(Scene.WaitFor(() => Resolve<PlayerIdentityModule>().Name == "Maverick"));
                // The server must record this fixed command id for the device's player once
                // sign-in succeeds.
                Assert.True(Scene.WaitFor(() => server.CommandsOf(Resolve<RequestQueue>().PlayerId).Contains(325109739)));
                Assert.False(PlayerPrefsExtended.GetBool("GooglePlayDisabled"));
            }
            finally
            {
                Social.SetSignIn(null, null);
            }
        }

        [Fact]
        public void AProfileWithOtherProgressOnTheServerLetsThePlayerChooseDeviceOrCloud()
        {
            GameServer.Server server = Scene.Server;
            // The same setup runs twice, first keeping the device progress and then taking the
            // cloud progress.
            foreach (bool chooseCloud in new[] { false, true })
            {
                string googleId = "g-" + Guid.NewGuid();
                Guid cloudPlayer = Guid.NewGuid();
                var cloudProfile = new WarplanesDefaultStateFactory().MakeDefaultState(cloudPlayer);
                cloudProfile.ModuleStates["MoneyModule"] = Serializer.Serialize(new MoneyModuleState { Amounts = { { CurrencyType.EXP, 5000 } } });
                // The cloud profile already holds the agreement and save version 2, so a start
                // with it needs neither the popup nor the conversion.
                cloudProfile.ModuleStates["PlayerPrefsModule"] = Serializer.Serialize(new PlayerPrefsModuleState { Strings = { { "agreed_key", "1" }, { "SAVE_VERSION", "2" } } });
                server.Profiles[cloudPlayer.ToString()] = Serializer.Serialize(cloudProfile);
                // Links the sign-in id to the cloud player, so after sign-in the server reports
                // that profile and the conflict box appears.
                server.BindFacebookId(googleId, cloudPlayer);
                Social.SetSignIn(googleId, "Maverick");
                try
                {
                    // The device profile holds 2 experience against 5000 in the cloud; the box
                    // quotes both numbers.
                    Launch(2);
                    UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
                    Assert.True(Scene.WaitFor(() => Box() != null));
                    Assert.Equal("You have 2 experience on this device and 5000 in the cloud. Which progress do you want to keep?", Box().Description.text);
                    RequestQueue queue = Resolve<RequestQueue>();
                    Guid devicePlayer = queue.PlayerId;

                    if (chooseCloud)
                    {
                        // ButtonB takes the cloud: the queue switches to the cloud player at once
                        // and a restart box follows.
                        Box().ButtonB.onClick.Invoke();
                        EngineHost.Step();
                        Assert.Equal(cloudPlayer, queue.PlayerId);
                        Assert.Equal("Restart needed", Box().Caption.text);
                        Box().ButtonA.onClick.Invoke();
                        // ButtonA on the restart box quits the application.
                        Assert.True(Application.IsQuitting);

                        // Counting the log lines first means only lines written after the restart
                        // are searched, and on failure they are printed.
                        int logged = server.Log.Count;
                        Launch(keepDevice: true);
                        Assert.True(Scene.WaitFor(() => server.Log.Skip(logged).Any(line => line.Contains("GooglePlayLogin: LoadCloudData"))), string.Join("\n", server.Log.Skip(logged)));
                        Assert.Null(Box());
                        // After the restart the cloud player and its 5000 experience are in use,
                        // and no conflict box is shown.
                        Assert.Equal(cloudPlayer, Resolve<RequestQueue>().PlayerId);
                        Assert.Equal(5000, Resolve<MoneyModule>().GetAmount(CurrencyType.EXP));
                    }
                    else
                    {
                        // ButtonA keeps the device; the server must then bind the sign-in id to
                        // the device's player instead.
                        Box().ButtonA.onClick.Invoke();
                        EngineHost.Step();
                        Assert.Null(Box());
                        Assert.Equal(devicePlayer, queue.PlayerId);
                        Assert.True(Scene.WaitFor(() => server.BoundPlayer(googleId) == devicePlayer.ToString()));
                    }
                }
                finally
                {
                    Social.SetSignIn(null, null);
                }
            }
        }
    
        [Fact]
        public void ACloudSaveWithMoreExperienceCanReplaceTheProfileOrBeOverwrittenByTheDevice()
        {
            GameServer.Server server = Scene.Server;
            // The cast reaches the fake saved-game client's Files map, which stands for the
            // cloud's saved games.
            var files = ((GooglePlayGames.BasicApi.SavedGame.SavedGameClient)GooglePlayGames.PlayGamesPlatform.Instance.SavedGame).Files;
            foreach (bool chooseCloud in new[] { false, true })
            {
                var cloud = new DraviBex.PlayerPrefsUtils.PlayerPrefsData();
                cloud.Strings["Currency.EXP"] = "9000";
                // The cloud save is a MessagePack PlayerPrefsData with 9000 experience under the
                // legacy currency key.
                files["ModernWarplanesAutosave"] = MessagePack.MessagePackSerializer.Serialize(cloud);
                Social.SetSignIn("g-" + Guid.NewGuid(), "Maverick");
                try
                {
                    Launch(2);
                    UnityEngine.Object.FindObjectOfType<AgreementPopup>().AcceptClick();
                    Assert.True(Scene.WaitFor(() => Box() != null));
                    Assert.Equal("You have 2 experience on this device and 9000 in the cloud. Which progress do you want to keep?", Box().Description.text);
                    Guid player = Resolve<RequestQueue>().PlayerId;

                    if (!chooseCloud)
                    {
                        // Keeping the device must overwrite the cloud file with the device data,
                        // so it reads back as 2 experience.
                        Box().ButtonA.onClick.Invoke();
                        EngineHost.Step();
                        Assert.Null(Box());
                        var saved = MessagePack.MessagePackSerializer.Deserialize<DraviBex.PlayerPrefsUtils.PlayerPrefsData>(files["ModernWarplanesAutosave"]);
                        Assert.Equal(2, DraviBex.PlayerPrefsUtils.SavedDataUtils.GetExpFromSave(saved));

                        int logged = server.Log.Count;
                        Launch(keepDevice: true);
                        // On the next start the log must report 2 on both sides, so no conflict
                        // box appears.
                        Assert.True(Scene.WaitFor(() => server.Log.Skip(logged).Any(line => line.Contains("localExp: 2 cloudExp: 2"))));
                        Assert.Null(Box());
                        // Skips the cloud branch; finally still turns sign-in off and empties the
                        // files.
                        continue;
                    }
                    Box().ButtonB.onClick.Invoke();

                    // Choosing the cloud blocks further commands until the game restarts.
                    Assert.True(Resolve<CommandProcessor>().BlockedUntilGameRestart);
                    Assert.True(Scene.WaitFor(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<GenericMessageBoxScreen>(), box => box.Caption.text == "Restart needed")));
                    var replaced = Serializer.Deserialize<S.UserProfile>(server.Profiles[player.ToString()]);
                    // The server profile is replaced by one at version 0 carrying the cloud's
                    // prefs, so the next start migrates the 9000 experience.
                    Assert.Equal(0, replaced.Version);
                    Assert.Equal("9000", Serializer.Deserialize<PlayerPrefsModuleState>(replaced.ModuleStates["PlayerPrefsModule"]).Strings["Currency.EXP"]);
                }
                finally
                {
                    Social.SetSignIn(null, null);
                    // Emptying the files keeps this iteration's cloud save from reaching the next
                    // one or other tests.
                    files.Clear();
                }
            }
        }
    }
}
