/*
 * Tests the in-game event's screen, special store and reward tracker against a stepped engine
 * host. EventRunning boots the hangar, adds a plane and a paint item, puts the shared clock ten
 * days and thirty seconds before the event's end, sets the event coin balance and returns the
 * controller. Screen and Store then build hand-wired UI whose private fields are filled by name
 * through Scene.Set, so each test presses real widgets and reads back texts and balances. ShiftTo
 * moves the clock by rewriting SharedTime.Offset, which lets one test go from a running event to
 * an ended one. Balances, ownership and premium state are read through the shared container, the
 * same state the code under test writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using ModernWarplanes;
using ModernWarplanes.Definitions;
using SpecialStore;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EventsTests
    {
        /// <summary>
        /// Every helper and test reads modules through this one container, so a MoneyModule balance
        /// set in a test is the one the controller and store later charge.
        /// </summary>
        private static T Resolve<T>()
        {
            return ContainerHolder.Container.Resolve<T>();
        }

        /// <summary>The main menu during the event, ten days before it ends, with the event coins given.</summary>
        private static IngameEventController EventRunning(int coins)
        {
            Scene.Boot();
            Example.Boot.RegisterScreens();
            Scene.Hangar();
            // The plane's CurrencyOffer charges 150 event coins; in the first test the balance
            // goes from 300 to 20 across the pack, premium and plane purchases.
            var f22 = EngineHost.RegisterPrefab("item_f22", go =>
            {
                BB_Item item = go.AddComponent<BB_Item>();
                item._dBidx = "item_f22";
                item._displayName = "F-22";
                go.AddComponent<CurrencyOffer>()._costsList.Add(new CurrencyCost { Type = CurrencyType.CNYCOINS, Cost = 150 });
            });
            // The paint is a COLOR item with camouflage and no CurrencyOffer; the store tests show
            // it priced in Greens and list it under its id, item_color1, because no display name
            // is set.
            var paint = EngineHost.RegisterPrefab("item_color1", go =>
            {
                BB_Item item = go.AddComponent<BB_Item>();
                item._dBidx = "item_color1";
                item._itemClass = ItemClass.COLOR;
                go.AddComponent<ItemShipCamouflage>();
            });
            // Concat appends to the existing loadout array instead of replacing it, so the
            // hangar's own items stay resolvable next to item_f22 and item_color1.
            BB_LodoutData.instance.Items = BB_LodoutData.instance.Items.Concat(new[] { f22, paint }).ToArray();
            // Store later finds this CurrencyBehaviour with FindObjectOfType and passes it to
            // Setup, so it has to exist before any store is built.
            EngineHost.Build(() => new GameObject("Currency").AddComponent<CurrencyBehaviour>());
            EngineHost.Step();
            // The extra thirty seconds keep the remaining time just above ten days, so after the
            // steps the tests run the time still reads "10d 0h 0m" on the screen and "10 days" in
            // the store.
            ShiftTo(TimeSpan.FromDays(10) + TimeSpan.FromSeconds(30));
            Resolve<MoneyModule>().SetAmount(CurrencyType.CNYCOINS, coins);
            return Resolve<IngameEventController>();
        }

        /// <summary>Sets the shared clock to the given time before the event's end.</summary>
        private static void ShiftTo(TimeSpan beforeEnd)
        {
            SharedTime time = Resolve<SharedTime>();
            // Offset = end − beforeEnd − now, so a clock that adds Offset to the current UTC time
            // reads end minus beforeEnd; beforeEnd of −1 minute puts it one minute past the end.
            // The end is made UTC so both sides of the subtraction share a zone.
            time.Offset = DefinitionsContainer.instance.data.ingameEvent.end.ToUniversalTime() - beforeEnd - DateTime.UtcNow;
        }

        /// <summary>
        /// Registers the item details screen as a named prefab, so pressing an offer or a store
        /// widget can create it. Each bonus bar gets its own Slider and Fill children and is stored
        /// under the field name that is also its child name, which is how the first test finds
        /// "_armorSlider".
        /// </summary>
        private static void RegisterDetailsScreen()
        {
            EngineHost.RegisterPrefab("IngameEventItemDetailsScreen", go =>
            {
                var screen = go.AddComponent<IngameEventItemDetailsScreen>();
                Scene.Set(screen, "_caption", Scene.Part<Text>(screen, "Caption"));
                Scene.Set(screen, "_icon", Scene.Part<Image>(screen, "Icon"));
                Scene.Set(screen, "_price", Scene.Part<Text>(screen, "Price"));
                foreach (string bar in new[] { "_armorSlider", "_damageSlider", "_speedSlider" })
                {
                    var slider = Scene.Part<BonusSlider>(screen, bar);
                    slider._slider = Scene.Part<Slider>(slider, "Slider");
                    slider._fill = Scene.Part<Image>(slider, "Fill");
                    Scene.Set(screen, bar, slider);
                }
            });
        }

        /// <summary>
        /// Builds the event screen with one offer widget as _shopItemReference, then calls Init
        /// with the controller's shop items. Init runs after Build, because the screen and its
        /// fields exist only once the callback has run.
        /// </summary>
        private static IngameEventScreen Screen(IngameEventController controller)
        {
            RegisterDetailsScreen();
            IngameEventScreen eventScreen = null;
            EngineHost.Build(() =>
            {
                eventScreen = new GameObject("EventScreen").AddComponent<IngameEventScreen>();
                Scene.Set(eventScreen, "_eventTimeText", Scene.Part<Text>(eventScreen, "Time"));
                Scene.Set(eventScreen, "_eventCaptionText", Scene.Part<Text>(eventScreen, "Caption"));
                Scene.Set(eventScreen, "_eventCurrency", Scene.Part<Text>(eventScreen, "Coins"));
                var widget = Scene.Part<IngameEventItemWidget>(eventScreen, "Offer");
                Scene.Set(widget, "_icon", Scene.Part<Image>(widget, "Icon"));
                Scene.Set(widget, "_description", Scene.Part<Text>(widget, "Description"));
                Scene.Set(widget, "_price", Scene.Part<Text>(widget, "Price"));
                Scene.Set(widget, "_itemBoughtWidget", Scene.Part<RectTransform>(widget, "Bought").gameObject);
                Scene.Set(eventScreen, "_shopItemReference", widget.gameObject);
            });
            eventScreen.Init(controller.ShopItems.ToArray());
            return eventScreen;
        }

        private static IngameEventItemWidget Offer(PremiumRewardCategory category)
        {
            // Only active widgets are considered, and First throws when no active widget has an
            // item of that category.
            return UnityEngine.Object.FindObjectsOfType<IngameEventItemWidget>().First(w => w.gameObject.activeSelf && w._item.Category == category);
        }

        private static string Text(Component parent, string path)
        {
            // Find returns null for a missing path, and the GetComponent call on it then throws,
            // so a wrong child name fails the test at this point.
            return parent.transform.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// The pack and premium offers are bought straight from ShowDetails, as the Greens and
        /// premium checks show, while the plane's ShowDetails opens the details screen whose Buy
        /// finishes the purchase.
        /// </summary>
        [Fact]
        public void TheEventScreenShowsItsOffersAndBuysPacksPremiumAndAPlane()
        {
            IngameEventController controller = EventRunning(coins: 300);
            IngameEventScreen screen = Screen(controller);

            Assert.Equal("New Year event 2019", Text(screen, "Caption"));
            Assert.Equal("Ends in 10d 0h 0m", Text(screen, "Time"));
            Assert.Equal("300", Text(screen, "Coins"));
            Assert.Equal("50", Text(Offer(PremiumRewardCategory.GCPack), "Price"));
            Assert.Equal("7 days of premium", Text(Offer(PremiumRewardCategory.PremiumSubscription), "Description"));
            Assert.Equal("F-22", Text(Offer(PremiumRewardCategory.Ships), "Description"));

            Offer(PremiumRewardCategory.GCPack).ShowDetails();
            Offer(PremiumRewardCategory.PremiumSubscription).ShowDetails();
            Assert.Equal(20, Resolve<MoneyModule>().GetAmount(CurrencyType.Greens));
            Assert.True(PremiumSubscription.IsActive);

            Offer(PremiumRewardCategory.Ships).ShowDetails();
            var details = UnityEngine.Object.FindObjectOfType<IngameEventItemDetailsScreen>();
            // The armor bar of the details screen shows 1500 for the F-22.
            Assert.Equal(1500, details.transform.Find("_armorSlider").GetComponent<BonusSlider>().Value);
            details.Buy();
            // The details screen is gone only after a step, so FindObjectOfType is checked after
            // it.
            EngineHost.Step();
            Assert.Null(UnityEngine.Object.FindObjectOfType<IngameEventItemDetailsScreen>());
            Assert.True(BB_LodoutData.instance.inventory.HaveItem("item_f22"));
            Assert.Equal(20, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
            Assert.True(Offer(PremiumRewardCategory.Ships).transform.Find("Bought").gameObject.activeSelf);
            // The coin text follows the new balance of 20 without the screen being rebuilt.
            Assert.Equal("20", Text(screen, "Coins"));
        }

        /// <summary>
        /// Checks three refusals in turn, each leaving the balance unchanged: 40 coins against the
        /// gold pack, an owned plane with 500 coins, and any buy once the event has ended.
        /// </summary>
        [Fact]
        public void ABoughtPlaneTooFewCoinsOrAnEndedEventBuyNothing()
        {
            IngameEventController controller = EventRunning(coins: 40);
            var plane = controller.ShopItems.First(x => x.Category == PremiumRewardCategory.Ships);
            var gold = controller.ShopItems.First(x => x.Category == PremiumRewardCategory.GCPack);

            controller.RequestBuyItem(gold);
            Assert.Equal(40, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));

            // Ownership is read from PropertyModule, so adding the property is enough for
            // IsItemAlreadyBought; 500 coins cover the 150 price, so only ownership blocks this
            // buy.
            Resolve<PropertyModule>().AddProperty("item_f22");
            Assert.True(controller.IsItemAlreadyBought(plane));
            Resolve<MoneyModule>().SetAmount(CurrencyType.CNYCOINS, 500);
            controller.RequestBuyItem(plane);
            Assert.Equal(500, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));

            ShiftTo(TimeSpan.FromMinutes(-1));
            Assert.False(controller.IsEventActive());
            // One minute past the end, the remaining time is reported as zero rather than minus
            // one minute.
            Assert.Equal(TimeSpan.Zero, controller.TimeTillEventEnd());
            controller.RequestBuyItem(gold);
            Assert.Equal(500, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
        }

        /// <summary>
        /// Builds a main menu UI with a hidden buy effect, a store widget prefab and a hidden store
        /// view, then calls Setup, Initialize and Show in that order. The view and effect come back
        /// through out parameters so tests can read visibility and the bought item's name.
        /// </summary>
        private static EventSpecialStore Store(out SpecialStoreView view, out MainMenuUiBuyEffect effect)
        {
            RegisterDetailsScreen();
            var widgetPrefab = EngineHost.RegisterPrefab("StoreWidget", go =>
            {
                var w = go.AddComponent<SpecialStoreWidget>();
                w._name = Scene.Part<Text>(w, "Name");
                w._price = Scene.Part<Text>(w, "Price");
            }).GetComponent<SpecialStoreWidget>();
            EventSpecialStoreView storeView = null;
            MainMenuUiBuyEffect buyEffect = null;
            EngineHost.Build(() =>
            {
                var ui = new GameObject("MainMenuUi").AddComponent<MainMenuUiBehaviour>();
                buyEffect = Scene.Part<MainMenuUiBuyEffect>(ui, "BuyEffect");
                buyEffect._name = Scene.Part<Text>(buyEffect, "Name");
                buyEffect._icon = Scene.Part<Image>(buyEffect, "Icon");
                buyEffect.gameObject.SetActive(false);
                ui.buyEffect = buyEffect;
                storeView = new GameObject("Store").AddComponent<EventSpecialStoreView>();
                Scene.Set(storeView, "_caption", Scene.Part<Text>(storeView, "Caption"));
                Scene.Set(storeView, "_headerBg", Scene.Part<Image>(storeView, "Header"));
                // An empty header icon list is enough for the view in these tests.
                Scene.Set(storeView, "_headerIcons", new List<Image>());
                Scene.Set(storeView, "_description", Scene.Part<Text>(storeView, "Description"));
                Scene.Set(storeView, "_itemsParent", Scene.Part<RectTransform>(storeView, "Items"));
                Scene.Set(storeView, "_storeWidget", widgetPrefab);
                Scene.Set(storeView, "_endTimeTxt", Scene.Part<Text>(storeView, "EndTime"));
                // The view starts inactive; Show brings it up, and the tests read activeSelf to
                // tell whether a purchase or Escape hid it again.
                storeView.gameObject.SetActive(false);
            });
            var store = new EventSpecialStore();
            store.Setup(storeView, UnityEngine.Object.FindObjectOfType<CurrencyBehaviour>());
            store.Initialize();
            store.Show();
            view = storeView;
            effect = buyEffect;
            return store;
        }

        private static SpecialStoreWidget Widget(SpecialStoreView view, string name)
        {
            // Widgets are matched by their name text; items without a display name, such as
            // item_color1 and item_unpriced, show their id there.
            return view.GetComponentsInChildren<SpecialStoreWidget>().First(w => w._name.text == name);
        }

        private static void Answer(string button)
        {
            // "YES" clicks ButtonB and any other answer clicks ButtonA; the step after the click
            // lets the box's result take effect before the next assertion.
            var box = UnityEngine.Object.FindObjectOfType<GenericMessageBoxScreen>();
            (button == "YES" ? box.ButtonB : box.ButtonA).onClick.Invoke();
            EngineHost.Step();
        }

        /// <summary>
        /// With 50 coins and 20 Greens: declining the gold pack charges nothing, buying the paint
        /// through the details screen and a YES spends all 20 Greens and hides the store, the pack
        /// bought later gives 20 Greens and shows the buy effect, and Escape also hides the store.
        /// </summary>
        [Fact]
        public void TheSpecialStoreSellsItsPackAndItemAfterAYesAndThenHides()
        {
            EventRunning(coins: 50);
            Resolve<MoneyModule>().SetAmount(CurrencyType.Greens, 20);
            EventSpecialStore store = Store(out SpecialStoreView view, out MainMenuUiBuyEffect effect);
            EngineHost.Step();
            Assert.Equal("10 days", view.transform.Find("EndTime").GetComponent<Text>().text);
            Assert.Equal("50 DOLLARS", Widget(view, "Gold pack")._price.text);
            Assert.Equal("20 Greens", Widget(view, "item_color1")._price.text);

            Widget(view, "Gold pack").OnPressed();
            Answer("NO");
            Assert.Equal(50, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
            Widget(view, "item_color1").OnPressed();
            UnityEngine.Object.FindObjectOfType<IngameEventItemDetailsScreen>().Buy();
            Answer("YES");
            Assert.True(Resolve<PropertyModule>().HasProperty("item_color1"));
            Assert.Equal(0, Resolve<MoneyModule>().GetAmount(CurrencyType.Greens));
            Assert.Equal(50, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
            Assert.False(view.gameObject.activeSelf);

            store.Show();
            Widget(view, "Gold pack").OnPressed();
            Answer("YES");
            // Greens return from 0 to 20, the same amount the pack gave in the first test.
            Assert.Equal(20, Resolve<MoneyModule>().GetAmount(CurrencyType.Greens));
            Assert.Equal("Gold pack", effect._name.text);
            Assert.False(view.gameObject.activeSelf);

            store.Show();
            // Pressing Escape is simulated through the input stub and handled on the next step.
            Input.Pressed.Add(KeyCode.Escape);
            EngineHost.Step();
            Assert.False(view.gameObject.activeSelf);
        }

        /// <summary>
        /// An item with only an id still gets a widget, and 10 coins against the 50-coin pack bring
        /// up a box with the event text and no YES button; closing it leaves the balance and the
        /// open store as they were.
        /// </summary>
        [Fact]
        public void AStoreBuyWithTooLittleCurrencyOnlyExplainsAndAnItemWithNoCostIsStillShown()
        {
            var unpriced = new SpecialStoreItem();
            Scene.Set(unpriced, "_id", "item_unpriced");
            // The unpriced item is added to the controller's storeItems before Store runs
            // Initialize, so it is part of the widgets built there.
            EventRunning(coins: 10).storeItems.Add(unpriced);
            Store(out SpecialStoreView view, out MainMenuUiBuyEffect effect);
            Assert.NotNull(Widget(view, "item_unpriced"));

            Widget(view, "Gold pack").OnPressed();
            var box = UnityEngine.Object.FindObjectOfType<GenericMessageBoxScreen>();
            Assert.Equal("The New Year event: earn event coins in battle and spend them here on planes, gold and premium time.", box.Description.text);
            // ButtonB is the YES button in Answer, so hiding it leaves only the dismiss choice.
            Assert.False(box.ButtonB.gameObject.activeSelf);
            Answer("NO");
            Assert.Equal(10, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
            Assert.True(view.gameObject.activeSelf);
        }

        /// <summary>
        /// Five Kill rewards of 10 Money each inside one window give 50 Money but only 4 coins.
        /// After the window passes a fifth coin is added, and no coin is added once the event has
        /// ended or the tracker is disposed.
        /// </summary>
        [Fact]
        public void RewardsEarnedDuringTheEventAddACoinEachAtMostFourIn120Seconds()
        {
            IngameEventController controller = EventRunning(coins: 0);
            EngineHost.Build(() =>
            {
                new GameObject("RewardTracker").AddComponent<RewardTracker>();
                new GameObject("Rewards").AddComponent<RewardsReference>().Rewards = new List<RewardItem>
                {
                    new RewardItem { _name = "Kill", _EarningMoney = { new CurrencyCost { Type = CurrencyType.Money, Cost = 10 } } }
                };
            });
            // The tracker is kept in a variable only so it can be disposed later; creating it with
            // the controller is what makes rewards add coins.
            var tracker = new IngameEventRewardTracker(controller);

            for (int i = 0; i < 5; i++) RewardTracker.instance.EarnReward("Kill");
            Assert.Equal(4, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
            Assert.Equal(50, Resolve<MoneyModule>().GetAmount(CurrencyType.Money));
            // The saved profile is read back from PlayerPrefs: Base64 text, then the serialized
            // UserProfile, then the MoneyModule state inside it, which must hold the same 50
            // Money.
            var saved = DraviBex.SharedLogicBase.Serializer.Deserialize<S.UserProfile>(Convert.FromBase64String(PlayerPrefs.GetString(DraviBex.SharedLogicClient.CommandProcessor.ProfileKey)));
            Assert.Equal(50, DraviBex.SharedLogicBase.Serializer.Deserialize<MoneyModuleState>(saved.ModuleStates["MoneyModule"]).Amounts[CurrencyType.Money]);
            // Commands reach the test server through the request queue, so the count is polled
            // with WaitFor until five commands with that id are recorded for the player.
            Assert.True(Scene.WaitFor(() => Scene.Server.CommandsOf(Resolve<RequestQueue>().PlayerId).Count(id => id == 932851272) == 5));

            // Stepping 121 × 60 = 7260 frames moves past the 120-second window, so the next reward
            // adds a fifth coin.
            EngineHost.Step(121 * 60);
            RewardTracker.instance.EarnReward("Kill");
            Assert.Equal(5, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));

            // One minute past the end, a reward earns no coin even with a fresh window.
            ShiftTo(TimeSpan.FromMinutes(-1));
            EngineHost.Step(121 * 60);
            RewardTracker.instance.EarnReward("Kill");
            Assert.Equal(5, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));

            // The clock is back inside the event, so the unchanged balance after this reward comes
            // from the disposed tracker, not from the event being over.
            ShiftTo(TimeSpan.FromDays(1));
            tracker.Dispose();
            EngineHost.Step(121 * 60);
            RewardTracker.instance.EarnReward("Kill");
            Assert.Equal(5, Resolve<MoneyModule>().GetAmount(CurrencyType.CNYCOINS));
        }
    }
}
