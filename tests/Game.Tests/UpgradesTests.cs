/*
 * Runs the hangar upgrade flow on a booted main menu. MainMenu registers and loads the MainMenu
 * and Hangar scenes, opens the hangar, sets money and greens, and keeps the UpgradesController in
 * a static field. Tests then press buttons on the upgrade dialog and move the SharedTime offset so
 * running upgrades reach their end. Asserts check the controller state, costs, item levels and
 * which bank or message box opened.
 */
using System;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using ModernWarplanes.Upgrades;
using UnityDI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class UpgradesTests
    {
        /// <summary>
        /// Set by MainMenu and replaced whenever a test rebuilds the controller, so every test must
        /// call MainMenu first.
        /// </summary>
        private static UpgradesController _controller;

        private static T Resolve<T>()
        {
            return ContainerHolder.Container.Resolve<T>();
        }

        /// <summary>The main menu with the hangar and the upgrades, the player holding the given money.</summary>
        private static void MainMenu(int money = 0, int greens = 0)
        {
            Scene.Boot();
            // Only the MainMenu scene builds something, the HangarLoader; the Hangar scene adds
            // nothing.
            EngineHost.RegisterScene("MainMenu", () => new GameObject("Loader").AddComponent<HangarLoader>());
            EngineHost.RegisterScene("Hangar", () => { });
            SceneManager.LoadScene("MainMenu");
            // Three frames let the MainMenu scene load before the hangar is opened.
            EngineHost.Step(3);
            Scene.Hangar();
            // Amounts are set after the boot so they replace the profile's defaults.
            Resolve<MoneyModule>().SetAmount(CurrencyType.Money, money);
            Resolve<MoneyModule>().SetAmount(CurrencyType.Greens, greens);
            _controller = Scene.Upgrades();
        }

        private static UpgradesDialogView Dialog()
        {
            return UnityEngine.Object.FindObjectOfType<UpgradesDialogView>();
        }

        private static int Level(string id)
        {
            return BB_LodoutData.instance.inventory.GetPlayerItem(id).level;
        }

        private static void Wait(double seconds)
        {
            // Moves the shared clock forward, then steps 70 frames so the controller can notice
            // the new time.
            Resolve<SharedTime>().Offset += TimeSpan.FromSeconds(seconds);
            EngineHost.Step(70);
        }

        [Fact]
        public void AnUpgradeIsBoughtRunsItsTimeAndRaisesTheLevelWithAPopup()
        {
            MainMenu(money: 1000);
            Assert.True(_controller.HaveUpgrade("item_f16"));

            _controller.OnUpgradePressed("item_f16");
            // The f16 upgrade costs 1000 money.
            Assert.Equal("1000", Dialog().transform.Find("_upgradeBtn/Price").GetComponent<UnityEngine.UI.Text>().text);
            Dialog().OnUpgradePressed();
            // Hiding the dialog leaves the upgrade running.
            Dialog().OnHidePressed();

            Assert.Equal(UpgradesController.State.Upgrading, _controller.state);
            // 1000 money minus the 1000 price leaves 0.
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Money));
            // 1800 seconds is not enough; adding 1801 makes 3601, past the 3600-second upgrade, so
            // it completes.
            Wait(1800);
            Assert.Equal(UpgradesController.State.Upgrading, _controller.state);
            Wait(1801);
            Assert.Equal(UpgradesController.State.Completed, _controller.state);
            Assert.Equal(2, Level("item_f16"));
            Assert.True(Resolve<PropertyModule>().HasProperty("item_f16_level2"));
            Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
            Assert.Equal("2", UnityEngine.Object.FindObjectOfType<UpgradeFinishedDialog>()._level.text);
        }

        [Fact]
        public void TooLittleMoneyOpensTheBankAtTheUpgradesCurrency()
        {
            // 999 is one short of the 1000 price, so nothing starts and the bank opens at Money.
            MainMenu(money: 999);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnUpgradePressed();

            Assert.Equal(UpgradesController.State.Waiting, _controller.state);
            Assert.True(UnityEngine.Object.FindObjectOfType<MainMenuUiTransfer>()._bankWindow.activeSelf);
            Assert.Equal(CurrencyType.Money, UnityEngine.Object.FindObjectOfType<MainMenuUiTransfer>().BankCurrency);
        }

        [Fact]
        public void ARunningUpgradeIsFinishedWithGreensOrTheGreensBankOpens()
        {
            // Greens are one short of the 10 needed to finish the upgrade at once.
            MainMenu(money: 1000, greens: 9);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnUpgradePressed();
            Assert.Equal(10, _controller.forceCost);

            // With 9 greens forcing fails: the upgrade keeps running and the bank opens at Greens.
            Dialog().OnForcePressed();
            Assert.Equal(UpgradesController.State.Upgrading, _controller.state);
            Assert.Equal(CurrencyType.Greens, UnityEngine.Object.FindObjectOfType<MainMenuUiTransfer>().BankCurrency);

            // With exactly 10 greens forcing finishes the upgrade and spends them all, down to 0.
            Resolve<MoneyModule>().SetAmount(CurrencyType.Greens, 10);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnForcePressed();
            Assert.Equal(UpgradesController.State.Completed, _controller.state);
            Assert.Equal(2, Level("item_f16"));
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Greens));
        }

        [Fact]
        public void AdsCutTheUpgradeTimeUpToTheDailyLimit()
        {
            MainMenu(money: 1000);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnUpgradePressed();

            // A skipped ad gives nothing, so the time stays at 3600.
            Advertisement.SetReady("rewardedVideo", ShowResult.Skipped);
            Dialog().OnForceByAdsPressed();
            Assert.Equal(3600, Resolve<UpgradesModule>().CurrentState.upgradingTime);
            // Six finished ads bring the 3600 seconds down to 0, and the next frames complete the
            // upgrade.
            for (int ad = 0; ad < 6; ad++)
            {
                Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
                _controller.OnUpgradePressed("item_f16");
                Dialog().OnForceByAdsPressed();
            }
            Assert.Equal(0, Resolve<UpgradesModule>().CurrentState.upgradingTime);
            EngineHost.Step(70);
            Assert.Equal(UpgradesController.State.Completed, _controller.state);

            Resolve<MoneyModule>().SetAmount(CurrencyType.Greens, 30);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnUpgradePressed();
            Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
            // Past the daily ad limit the ad no longer shortens the new upgrade's 7200 seconds,
            // and a message box is shown instead.
            Dialog().OnForceByAdsPressed();
            Assert.Equal(7200, Resolve<UpgradesModule>().CurrentState.upgradingTime);
            Assert.True(Scene.MessageBox._window.activeSelf);
        }

        [Fact]
        public void ChoosingAnotherItemWhileOneUpgradesOffersToBuyItAndFinishItAtOnce()
        {
            MainMenu(money: 1500, greens: 10);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnUpgradePressed();

            // Choosing another item while f16 is upgrading opens the compare dialog instead of a
            // second upgrade.
            _controller.OnUpgradePressed("item_h_m4");
            var compare = UnityEngine.Object.FindObjectOfType<UpgradesCompareDialogController>();
            Assert.True(compare.isDialogOpen);
            // Buying the new item raises item_h_m4 to level 2 at once, while f16 keeps upgrading;
            // the two purchases use up all 1500 money.
            compare.OnBuyNewButton();

            Assert.Equal(2, Level("item_h_m4"));
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Money));
            Assert.Equal("item_f16", Resolve<UpgradesModule>().CurrentState.itemId);
            Assert.Equal(UpgradesController.State.Upgrading, _controller.state);
        }

        [Fact]
        public void AnUpgradeRunningWhenTheGameClosedIsRestoredOrFinishedOnStart()
        {
            MainMenu(money: 1000);
            _controller.OnUpgradePressed("item_f16");
            Dialog().OnUpgradePressed();
            UnityEngine.Object.DestroyImmediate(_controller.gameObject);
            // The controller keeps itself in a private static _instance; clearing it makes
            // Scene.Upgrades build a new one that restores from the module.
            typeof(UpgradesController).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

            _controller = Scene.Upgrades();
            Assert.Equal(UpgradesController.State.Upgrading, _controller.state);

            UnityEngine.Object.DestroyImmediate(_controller.gameObject);
            typeof(UpgradesController).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Two hours is more than the 3600-second upgrade, so the new controller finishes it on
            // start.
            Resolve<SharedTime>().Offset += TimeSpan.FromHours(2);
            _controller = Scene.Upgrades();
            Assert.Equal(UpgradesController.State.Completed, _controller.state);
            Assert.Equal(2, Level("item_f16"));
        }

        [Fact]
        public void AnItemAtMaxLevelHasNoUpgrade()
        {
            MainMenu();
            // Level 2 is expected to be item_h_m4's highest level, while f16 at its starting level
            // can still be upgraded.
            BB_LodoutData.instance.inventory.GetPlayerItem("item_h_m4").SetLevel(2);

            Assert.True(_controller.IsMaxLevel(BB_LodoutData.instance.inventory.GetPlayerItem("item_h_m4")));
            Assert.False(_controller.HaveUpgrade("item_h_m4"));
            Assert.False(_controller.IsMaxLevel(BB_LodoutData.instance.inventory.GetPlayerItem("item_f16")));
        }
    }
}
