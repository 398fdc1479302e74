/*
 * Tests hangar and main menu parts against a booted scene: aircraft tiles, stat bars, the loadout
 * panel and its blur, premium badges, rewarded ads, saved settings, the rename dialog and additive
 * hangar loading. Each test builds its components inside EngineHost.Build, wiring fields to child
 * objects made by Scene.Part, then presses, changes state or loads a scene and steps frames before
 * asserting. Ownership, money, premium time and names live in container modules, so a test changes
 * what the UI shows by changing a module through Resolve. RenameDialog and Type serve both rename
 * tests.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using ModernWarplanes;
using UnityDI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HangarTests
    {
        /// <summary>
        /// Reads modules from the container that Scene.Boot sets up, which every test here boots
        /// first except the lightmap test, where nothing is resolved.
        /// </summary>
        private static T Resolve<T>()
        {
            return ContainerHolder.Container.Resolve<T>();
        }

        private static BB_Item Item(string id)
        {
            // Looks the item up in the loadout data and returns its BB_Item component.
            return BB_LodoutData.instance.GetItemById(id).GetComponent<BB_Item>();
        }

        /// <summary>
        /// Builds a stat bar under the parent with Slider and Fill children; both are set because
        /// the tests read the slider's values and the fill colour.
        /// </summary>
        private static UiSlider Bar(Component parent, string name)
        {
            UiSlider bar = Scene.Part<UiSlider>(parent, name);
            bar._slider = Scene.Part<Slider>(bar, "Slider");
            bar._fill = Scene.Part<Image>(bar, "Fill");
            return bar;
        }

        /// <summary>
        /// An owned Su-37 at level 2 shows MAX, the F-16 shows level 1, and the M4 weapon gets no
        /// tile; selecting the Su-37 tile makes it the menu's selection and the plane's ship.
        /// </summary>
        [Fact]
        public void TilesShowTheirItemsAndATappedTileIsEquipped()
        {
            Scene.Boot();
            Scene.Hangar();
            Scene.Upgrades();
            Item("item_su37")._displayName = "Su-37";
            Resolve<PropertyModule>().AddProperty("item_su37");
            // The item must be owned before its player item can be given level 2.
            BB_LodoutData.instance.inventory.GetPlayerItem("item_su37").SetLevel(2);
            var tilePrefab = EngineHost.RegisterPrefab("Tile", go =>
            {
                var tile = go.AddComponent<MainMenuUiAircraftSliderItem>();
                tile._icon = Scene.Part<Image>(tile, "Icon");
                tile._text = Scene.Part<Text>(tile, "Name");
                tile._level = Scene.Part<Text>(tile, "Level");
                tile._backgroundOfRect = Scene.Part<Image>(tile, "Background");
                tile._nationImage = Scene.Part<Image>(tile, "Nation");
            }).GetComponent<MainMenuUiAircraftSliderItem>();
            MainMenuUiAircraftSliderMenu menu = null;
            // The nation list maps AMERICAN to this sprite, and the Su-37 tile shows that same
            // instance, which the test checks with Assert.Same.
            var flag = new Sprite { name = "usa" };
            EngineHost.Build(() =>
            {
                new GameObject("Nations").AddComponent<BB_NationBehaviour>().NationList = new List<Nation> { new Nation { NationType = NationType.AMERICAN, NationIco = flag } };
                menu = new GameObject("Slider").AddComponent<MainMenuUiAircraftSliderMenu>();
                menu._tilePrefab = tilePrefab;
                menu._content = new GameObject("Content").transform;
            });
            // The menu's tiles are in place after this step, before GetScrollViewWithItem is
            // called.
            EngineHost.Step();

            MainMenuUiAircraftSliderItem su37 = menu.GetScrollViewWithItem(Item("item_su37"));
            Assert.Equal("Su-37", su37._text.text);
            Assert.Equal("MAX", su37._level.text);
            Assert.Same(flag, su37._nationImage.sprite);
            Assert.Equal("1", menu.GetScrollViewWithItem(Item("item_f16"))._level.text);
            // A weapon item gets no tile, so the lookup returns null.
            Assert.Null(menu.GetScrollViewWithItem(Item("item_h_m4")));

            su37.Select();
            Assert.Same(su37, menu.SelectedItem);
            Assert.Equal("item_su37", Scene.Plane._ship.name);
        }

        /// <summary>
        /// The bars compare the item being looked at with the one equipped: the F-16 equipped shows
        /// 1000 armor in the default colour, looking at the Su-37 shows 1300 in the positive
        /// colour, and an ability changes the cooldown bar.
        /// </summary>
        [Fact]
        public void StatBarsShowTheSelectedItemAgainstTheEquippedOne()
        {
            Scene.Boot();
            Scene.Hangar();
            MainMenuUiAircraftCharacteristics stats = null;
            EngineHost.Build(() =>
            {
                stats = new GameObject("Stats").AddComponent<MainMenuUiAircraftCharacteristics>();
                foreach (string bar in new[] { "_speedSlider", "_armorSlider", "_firepowerSlider", "_resistSlider", "_cooldownSlider", "_chargesSlider" })
                    Scene.Set(stats, bar, Bar(stats, bar));
            });
            var armor = stats.transform.Find("_armorSlider").GetComponent<UiSlider>();
            var cooldown = stats.transform.Find("_cooldownSlider").GetComponent<UiSlider>();
            // The armor bar's maximum is set to 2000 as soon as the bars are built.
            Assert.Equal(2000, armor._slider.maxValue);

            Scene.Plane.onItemChanged(ItemClass.SHIP, "item_f16");
            Assert.Equal(1000, armor.Value);
            Assert.Equal(armor._defaultColor, armor._fill.color);

            Scene.Customizer.onPlaneChanged("item_su37");
            Assert.Equal(1300, armor.Value);
            Assert.Equal(armor._positiveColor, armor._fill.color);

            Scene.Plane.onItemChanged(ItemClass.ABILITY, "ikLights");
            Assert.Equal(20, cooldown.Value);
            // The cooldown bar shows a value of 20 while its slider sits at 10, so Value and the
            // slider position are checked separately.
            Assert.Equal(10, cooldown._slider.value);
        }

        /// <summary>
        /// The hangar's Su-37 model gets a display name and a BB_Item with _hiddenEffect, and the
        /// M4 gets a VehWeapon name. Equipping the Su-37 fills the panel and blurs it while it is
        /// not owned, and owning it removes the blur after a step.
        /// </summary>
        [Fact]
        public void TheLoadoutPanelNamesTheEquippedPartsAndBlursAHiddenItemNotOwned()
        {
            Scene.Boot();
            Scene.Hangar();
            var shipModel = Scene.Plane.transform.Find("item_su37").GetComponent<Ship>();
            shipModel._shipDisplayName = "Su-37";
            shipModel.gameObject.AddComponent<BB_Item>()._hiddenEffect = true;
            shipModel.GetComponent<BB_Item>()._dBidx = "item_su37";
            Scene.Plane.transform.Find("item_h_m4").gameObject.AddComponent<VehWeapon>().DispnayName = "M4";
            MainMenuUiAircraftCurrentCustomization panel = null;
            MainMenuUiAircraftHidder hidder = null;
            EngineHost.Build(() =>
            {
                hidder = new GameObject("Hidder").AddComponent<MainMenuUiAircraftHidder>();
                hidder._imageHidder = Scene.Part<Image>(hidder, "Image");
                hidder._blur = hidder.gameObject.AddComponent<Blur>();
                panel = new GameObject("Panel").AddComponent<MainMenuUiAircraftCurrentCustomization>();
                panel._shipNameText = Scene.Part<Text>(panel, "Ship");
                panel._shipCurrentPrimaryWeaponNameText = Scene.Part<Text>(panel, "Primary");
                panel._shipCurrentPrimarySecondaryNameText = Scene.Part<Text>(panel, "Secondary");
                panel._shipIcon = Scene.Part<Image>(panel, "ShipIcon");
                panel._shipCurrentPrimaryWeaponIcon = Scene.Part<Image>(panel, "PrimaryIcon");
                panel._shipCurrentSecondaryWeaponIcon = Scene.Part<Image>(panel, "SecondaryIcon");
            });

            Scene.Customizer.UseItemByDBX("item_su37");
            // Two steps let the panel and the hidder react to the equipped item.
            EngineHost.Step(2);

            Assert.Equal("Su-37", panel._shipNameText.text);
            Assert.Equal("M4", panel._shipCurrentPrimaryWeaponNameText.text);
            Assert.True(hidder._imageHidder.gameObject.activeSelf);
            Assert.True(hidder._blur.enabled);

            Resolve<PropertyModule>().AddProperty("item_su37");
            EngineHost.Step();
            Assert.False(hidder._blur.enabled);
        }

        /// <summary>
        /// Without premium the badge image is disabled and the perk object inactive after 70
        /// frames; with a finish time one day ahead both are on after another 70.
        /// </summary>
        [Fact]
        public void PremiumMarksShowOnlyWhileTheSubscriptionRuns()
        {
            Scene.Boot();
            Image icon = null;
            var perk = new GameObject("PremiumPerk");
            EngineHost.Build(() =>
            {
                icon = new GameObject("Badge").AddComponent<Image>();
                icon.gameObject.AddComponent<PremiumIconController>();
                new GameObject("Perks").AddComponent<PremiumDependentElement>().ActivateWithPremium = new[] { perk };
                new GameObject("PerkComponents").GetComponent<PremiumDependentElement>();
            });
            // An empty component array leaves the perk object as the thing the premium element
            // toggles in this test.
            Object.FindObjectOfType<PremiumDependentElement>().ActivateWithPremiumComponents = new MonoBehaviour[0];

            EngineHost.Step(70);
            Assert.False(icon.enabled);
            Assert.False(perk.activeSelf);

            // The finish time is given in ticks of a UTC time one day ahead, so premium runs for
            // the rest of the test.
            Resolve<SubscribePremiumModule>().SetFinishTime(System.DateTime.UtcNow.AddDays(1).Ticks);
            EngineHost.Step(70);
            Assert.True(icon.enabled);
            Assert.True(perk.activeSelf);
        }

        /// <summary>
        /// A skipped rewarded video gives no Greens and leaves the button usable, a second try
        /// brings up a message box, and a finished video gives 5 Greens, disables the button and
        /// shows 300 on it.
        /// </summary>
        [Fact]
        public void AnAdWatchedToTheEndGivesGoldAndStartsTheCooldownAndASkippedOneGivesNothing()
        {
            Scene.Boot();
            Example.Boot.RegisterScreens();
            MainMenuUiGetGoldButton button = null;
            EngineHost.Build(() =>
            {
                new GameObject("Ads").AddComponent<UnityAdsController>();
                new GameObject("AdsPanel").AddComponent<MainMenuUIGetGoldFromAdsPanel>();
                button = new GameObject("GetGold").AddComponent<MainMenuUiGetGoldButton>();
                button.Button = Scene.Part<Button>(button, "Button");
                button.Text = Scene.Part<Text>(button, "Text");
            });
            EngineHost.Step();

            // SetReady tells the ads stub how the next rewardedVideo will end.
            Advertisement.SetReady("rewardedVideo", ShowResult.Skipped);
            button.TryPlay();
            EngineHost.Step();
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Greens));
            Assert.True(button.Button.interactable);

            button.TryPlay();
            Assert.NotNull(Object.FindObjectOfType<DraviBex.UI.GenericMessageBoxScreen>());

            Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
            button.TryPlay();
            EngineHost.Step();
            Assert.Equal(5, Resolve<MoneyModule>().GetAmount(CurrencyType.Greens));
            Assert.False(button.Button.interactable);
            Assert.Equal("300", button.Text.text);
        }

        /// <summary>
        /// Changing voice, sound, music and the graphics preset shows Save; saving hides it and
        /// writes PlayerPrefs, and after a Battle scene loads the saved values come back even
        /// though the in-memory fields were changed.
        /// </summary>
        [Fact]
        public void SettingsChangeAreSavedByNameAndComeBackOnTheNextScene()
        {
            Scene.Boot();
            EngineHost.RegisterScene("Battle", () =>
            {
                new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                new GameObject("GraphicsCamera").AddComponent<BB_GraphicsSettingsCamera>();
                // The Battle scene's audio system gets a music source under the camera, whose mute
                // state is checked after the load.
                new GameObject("Audio").AddComponent<BB_AudioSys>().SoundTrack = Scene.Part<AudioSource>(Object.FindObjectOfType<Camera>(), "Music");
            });
            BB_Settings settings = null;
            UIGameSettings window = null;
            bl_AllOptions options = null;
            EngineHost.Build(() =>
            {
                new GameObject("Audio").AddComponent<BB_AudioSys>();
                settings = new GameObject("Settings").AddComponent<BB_Settings>();
                // The label "Normal" is stored as "Medium" once saved, as the graphics assertion
                // shows.
                settings.GraphicsPresetsLabel = new[] { "Ultra", "Normal", "Fast" };
                settings._CmpPostFXList = new List<Component>();
                settings._CmpPostFXStatesList = new List<bool>();
                window = new GameObject("SettingsWindow").AddComponent<UIGameSettings>();
                window._saveButton = new GameObject("Save");
                options = new GameObject("Options").AddComponent<bl_AllOptions>();
                new GameObject("Applyer").AddComponent<MainMenuSettingsApplyer>().Settings = options;
            });
            EngineHost.Step();
            Assert.True(options.Applied);

            settings.ChangeVoiceState(false);
            settings.ChangeSoundState(false);
            settings.ChangeMusicState(false);
            settings.OnGraphicsPresetChange("Normal");
            Assert.True(window._saveButton.activeSelf);
            settings.SaveOptrions();
            Assert.False(window._saveButton.activeSelf);
            Assert.Equal("Medium", PlayerPrefsProxy.GetString("graphics"));
            // The default of 1 makes a missing "voices" key fail this check, so the 0 must come
            // from the save.
            Assert.Equal(0, PlayerPrefsProxy.GetInt("voices", 1));

            // Setting the fields and the quality level to other values proves that what is checked
            // after the load comes from the saved prefs.
            settings._voicesEnable = true;
            settings._graphicSettings = "High";
            QualitySettings.SetQualityLevel(2);
            SceneManager.LoadScene("Battle");
            EngineHost.Step(2);

            Assert.False(settings.GetVoiceState());
            Assert.False(settings.GetSoundState());
            Assert.Null(BB_AudioSys.instance.Play(new AudioClip { length = 1 }, settings.transform));
            Assert.True(BB_AudioSys.instance.SoundTrack.mute);
            Assert.Equal("Medium", settings.GetGraphicsPresetChange());
            // Quality level 1 matches the saved Medium preset, replacing the level 2 set before
            // the load.
            Assert.Equal(1, QualitySettings.GetQualityLevel());

            Input.Pressed.Add(KeyCode.F8);
            Input.Held.Add(KeyCode.F8);
            // F8 is pressed and then held over four steps, and fullscreen must end up on, toggled
            // once rather than once per frame.
            EngineHost.Step(4);
            Assert.True(Screen.fullScreen, "F8 held toggles fullscreen once");
        }

        /// <summary>
        /// Boots and builds the rename dialog with the pieces it talks to: player name, currency, a
        /// hidden bank window and a hidden message box with OK and yes/no buttons. One step follows
        /// before the dialog is returned.
        /// </summary>
        private static SwapNameDialogView RenameDialog()
        {
            Scene.Boot();
            SwapNameDialogView dialog = null;
            EngineHost.Build(() =>
            {
                new GameObject("PlayerName").AddComponent<PlayerName>();
                new GameObject("Currency").AddComponent<CurrencyBehaviour>();
                var transfer = new GameObject("Transfer").AddComponent<MainMenuUiTransfer>();
                transfer._bankWindow = new GameObject("Bank");
                transfer._bankWindow.SetActive(false);
                var box = new GameObject("MessageBox").AddComponent<MainMenuUiMessageBox>();
                box._window = new GameObject("Window");
                box._window.SetActive(false);
                box._caption = Scene.Part<Text>(box, "Caption");
                box._message = Scene.Part<Text>(box, "Message");
                box._okButton = new GameObject("Ok");
                box._chooseButtons = new GameObject("YesNo");
                dialog = new GameObject("Rename").AddComponent<SwapNameDialogView>();
                Scene.Set(dialog, "_input", Scene.Part<InputField>(dialog, "Input"));
                var price = Scene.Part<ButtonWithCurrency>(dialog, "Rename");
                price._price = Scene.Part<Text>(price, "Price");
                Scene.Set(dialog, "_renameBtn", price);
                Scene.Set(dialog, "_statusText", Scene.Part<Text>(dialog, "Status"));
                Scene.Set(dialog, "_firstTimeTxt", Scene.Part<Text>(dialog, "FirstTime"));
            });
            EngineHost.Step();
            return dialog;
        }

        /// <summary>
        /// Types the name into the input field and presses the dialog's update button; confirming
        /// in the message box is left to the caller.
        /// </summary>
        private static void Type(SwapNameDialogView dialog, string name)
        {
            dialog.transform.Find("Input").GetComponent<InputField>().text = name;
            dialog.OnUpdateNamePressed();
        }

        /// <summary>
        /// The first rename is free once confirmed and hides the first-time note. A second with no
        /// Money opens the bank window and hides the dialog, and with 500 Money it goes through and
        /// spends all 500.
        /// </summary>
        [Fact]
        public void TheFirstRenameIsFreeAndLaterOnesAreBoughtOrSendThePlayerToTheBank()
        {
            SwapNameDialogView dialog = RenameDialog();
            Text status = dialog.transform.Find("Status").GetComponent<Text>();
            MainMenuUiMessageBox box = Object.FindObjectOfType<MainMenuUiMessageBox>();
            Assert.True(dialog.transform.Find("FirstTime").gameObject.activeSelf);

            Type(dialog, "Maverick");
            box.OnYesPressed();
            Assert.Equal("Maverick", Resolve<PlayerIdentityModule>().Name);
            Assert.Equal("NameWasChanged", status.text);
            Assert.False(dialog.transform.Find("FirstTime").gameObject.activeSelf);

            Type(dialog, "Iceman");
            Assert.True(Object.FindObjectOfType<MainMenuUiTransfer>()._bankWindow.activeSelf);
            Assert.False(dialog.gameObject.activeSelf);

            Resolve<MoneyModule>().SetAmount(CurrencyType.Money, 500);
            Type(dialog, "Iceman");
            box.OnYesPressed();
            Assert.Equal("Iceman", Resolve<PlayerIdentityModule>().Name);
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Money));
        }

        /// <summary>
        /// A name of a single space counts as empty, and the name just set through the shared-logic
        /// command counts as a duplicate; neither opens the message box.
        /// </summary>
        [Fact]
        public void AnEmptyOrUnchangedNameIsRefused()
        {
            SwapNameDialogView dialog = RenameDialog();
            Text status = dialog.transform.Find("Status").GetComponent<Text>();
            // The current name is set through the shared-logic command rather than the dialog, so
            // the duplicate check is tested on its own.
            SharedLogicCommandTests.Rename("Maverick");

            Type(dialog, " ");
            Assert.Equal("EmptyNameWarning", status.text);
            Type(dialog, "Maverick");
            Assert.Equal("DuplicateNameWarning", status.text);
            Assert.False(Object.FindObjectOfType<MainMenuUiMessageBox>()._window.activeSelf);
        }

        /// <summary>
        /// Loading MainMenu lets its HangarLoader bring in the Hangar scene, whose LightmapSetter
        /// adds its texture to the emptied lightmap list and points the floor renderer at it. After
        /// four steps Hangar is active and the version text is formatted.
        /// </summary>
        [Fact]
        public void TheHangarSceneLoadsAdditivelyWithItsLightmapAndTheVersionShows()
        {
            Scene.Reset();
            Application.version = "2.5";
            Texture2D lightmap = new Texture2D(4, 4);
            EngineHost.RegisterScene("MainMenu", () => new GameObject("Loader").AddComponent<HangarLoader>());
            EngineHost.RegisterScene("Hangar", () =>
            {
                var floor = new GameObject("Floor");
                floor.AddComponent<MeshRenderer>();
                floor.AddComponent<LightmapSetter>().lightmap = lightmap;
            });
            // Starting from an empty list means the single lightmap added is at index 0, which is
            // also Length − 1 for the renderer check.
            LightmapSettings.lightmaps = new LightmapData[0];
            Text version = null;
            EngineHost.Build(() => version = new GameObject("Version").AddComponent<Text>());
            // The VersionWriter is added in a second Build, after the Text component already
            // exists on the object.
            EngineHost.Build(() => version.gameObject.AddComponent<VersionWriter>());
            SceneManager.LoadScene("MainMenu");

            EngineHost.Step(4);
            Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
            Assert.Same(lightmap, LightmapSettings.lightmaps[0].lightmapColor);
            Assert.Equal(LightmapSettings.lightmaps.Length - 1, Object.FindObjectOfType<MeshRenderer>().lightmapIndex);
            Assert.Equal("v <color=white>2.5</color>", version.text);
        }
    }

    internal static class SharedLogicCommandTests
    {
        /// <summary>
        /// Renames the player through the shared-logic PlayerIdentityModule command, without any
        /// dialog or message box.
        /// </summary>
        public static void Rename(string name)
        {
            DraviBex.SharedLogicClient.SharedLogicCommand.PlayerIdentityModule.ChangeName(name);
        }
    }
}
