using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CustomizerTests
    {
        private static readonly string[][] Items =
        {
            new[] { "item_f16", "Ship" }, new[] { "item_su37", "Ship" }, new[] { "item_h_m4", "PrimaryWeapon" },
            new[] { "aim9dbx", "SecondaryWeapon" }, new[] { "item_default_color", "Color" }, new[] { "ikLights", "Ability" }
        };

        private static BB_Customizer _customizer;
        private static VehShip _plane;
        private static MainMenuUiMessageBox _messageBox;

        /// <summary>The hangar scene: loadout, inventory, player info, the plane with a model of each item, the customizer.</summary>
        private static void Hangar()
        {
            var prefabs = new List<GameObject>();
            foreach (string[] item in Items)
                prefabs.Add(EngineHost.RegisterPrefab(item[0], go =>
                {
                    BB_Item bbItem = go.AddComponent<BB_Item>();
                    bbItem._dBidx = item[0];
                    bbItem._class = item[1];
                    bbItem._itemClass = item[1] == "Ship" ? ItemClass.SHIP : item[1] == "PrimaryWeapon" ? ItemClass.PRIMARYWEAPON
                        : item[1] == "SecondaryWeapon" ? ItemClass.SECONDARYWEAPON : item[1] == "Color" ? ItemClass.COLOR : ItemClass.ABILITY;
                    go.AddComponent<CurrencyOffer>()._costsList.Add(new CurrencyCost { Type = CurrencyType.Money, Cost = item[0] == "item_su37" ? 25000 : 100 });
                    if (item[1] == "Color") go.AddComponent<ItemShipCamouflage>().Camouflage.Texture = new Texture2D(4, 4);
                }));
            EngineHost.Build(() =>
            {
                new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                new GameObject("Audio").AddComponent<BB_AudioSys>();
                new GameObject("PlayerInfo").AddComponent<BB_PlayerInfo>().RankList = new List<BB_Rank>();
                var data = new GameObject("Loadout").AddComponent<BB_LodoutData>();
                data.Items = prefabs.ToArray();
                // The scene's loadout starts with a default item in every slot.
                data.SaveShip(prefabs[0]);
                data.SavePrimaryWeapon(prefabs[2]);
                data.SaveSecondaryWeapon(prefabs[3]);
                data.SaveMaterial(prefabs[4]);
                data.SaveAbility(prefabs[5]);
                data.gameObject.AddComponent<BlackBirdPlayerInventory>()._alwaysHaveItems = new List<string> { "item_f16", "item_h_m4", "aim9dbx", "item_default_color", "ikLights" };
                _plane = new GameObject("Falcon").AddComponent<VehShip>();
                foreach (string[] item in Items)
                {
                    var model = new GameObject(item[0]);
                    if (item[1] == "Ship") model.AddComponent<Ship>();
                    model.transform.SetParent(_plane.transform);
                    model.SetActive(false);
                }
                _messageBox = new GameObject("MessageBox").AddComponent<MainMenuUiMessageBox>();
                _messageBox._window = new GameObject("Window");
                _messageBox._caption = new GameObject("Caption").AddComponent<Text>();
                _messageBox._message = new GameObject("Message").AddComponent<Text>();
                _messageBox._okButton = new GameObject("Ok");
                _messageBox._chooseButtons = new GameObject("YesNo");
                new GameObject("PlayerPanel").AddComponent<MainMenuUiPlayerPanelBehaviour>()._battleLevel = "Battle";
                var customizerObject = new GameObject("Customizer");
                customizerObject.AddComponent<BB_LastEquipBehaviour>()._lastEquip = new List<LastEquipItem>
                {
                    new LastEquipItem { Type = ItemType.SHIP }, new LastEquipItem { Type = ItemType.PRIMARYGUN }, new LastEquipItem { Type = ItemType.SECONDARYGUN },
                    new LastEquipItem { Type = ItemType.COLOR }, new LastEquipItem { Type = ItemType.ABILITY }
                };
                _customizer = customizerObject.AddComponent<BB_Customizer>();
                _customizer.Vehicle = _plane;
                _customizer._ChangePrimarySound = new AudioClip { name = "change", length = 1f };
            });
            EngineHost.Step();
        }

        private static string ShownShip()
        {
            return _plane._ship.gameObject.name;
        }

        [Fact]
        public void EnteringTheHangarFirstEquipsTheAlwaysHaveItemsAndLaterRestoresTheLastLoadout()
        {
            Scene.Boot();
            Hangar();
            Assert.Equal("item_f16", ShownShip());
            Assert.Equal("item_h_m4", PlayerPrefsExtended.GetString("LASTEQUIP_TYPEPRIMARYGUN"));

            ContainerHolder.Container.Resolve<PropertyModule>().AddProperty("item_su37");
            _customizer.UseItemByDBX("item_su37");
            Assert.Equal("item_su37", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));

            EngineHost.Build(() => { foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) Object.DestroyImmediate(go); });
            Hangar();
            Assert.Equal("item_su37", ShownShip());
        }

        [Fact]
        public void EquippingAnItemShowsItPlaysTheSoundSavesItAndTellsTheListeners()
        {
            Scene.Boot();
            Hangar();
            ContainerHolder.Container.Resolve<PropertyModule>().AddProperty("item_su37");
            string heard = null;
            _customizer.onPlaneChanged += id => heard = id;

            _customizer.UseItemByDBX("item_su37");

            Assert.Equal("item_su37", ShownShip());
            Assert.Equal("item_su37", heard);
            Assert.NotNull(GameObject.Find("Sound change"));
            Assert.Equal("item_su37", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));
            Assert.Equal("item_default_color", _plane.MaterialItem.itemId);
        }

        [Fact]
        public void AnItemNotOwnedIsShownButNotSavedAndTheBattleAsksToSwitchToTheBestEquipment()
        {
            Scene.Boot();
            EngineHost.RegisterScene("Battle", () => { });
            Hangar();

            _customizer.UseItemByDBX("item_su37");
            Assert.Equal("item_su37", ShownShip());
            Assert.Equal("item_f16", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));

            Assert.False(_customizer.CheckPlayerInventory());
            Assert.True(_messageBox._window.activeSelf);
            _messageBox.OnYesPressed();
            Assert.Equal("item_f16", ShownShip());
            EngineHost.Step();
            Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheRankFollowsExperience()
        {
            Scene.Reset();
            BB_PlayerInfo info = Scene.Make<BB_PlayerInfo>();
            info.RankList = new List<BB_Rank> { new BB_Rank { rank_expiriences = 0 }, new BB_Rank { rank_expiriences = 100 }, new BB_Rank { rank_expiriences = 300 } };

            Assert.Equal(0, info.RecalculateLevel(99));
            Assert.Equal(1, info.RecalculateLevel(100));
            Assert.Equal(2, info.RecalculateLevel(5000));
            Assert.Equal(300, info.GetRankExpiriences(7));
            Assert.True(info.IsMoreForThisLevel(0, 150));
            Assert.False(info.IsMoreForThisLevel(2, 5000));

            info.SetKills(120);
            EngineHost.Step();
            Assert.Equal(1, info.GetLevel());
        }

        [Fact]
        public void ABalancePastTheCapResetsTheProfileAndReturnsToTheMainMenu()
        {
            Scene.Reset();
            EngineHost.RegisterScene("MainMenu", () => { });
            BB_PlayerInfo info = Scene.Make<BB_PlayerInfo>();
            info.RankList = new List<BB_Rank>();
            info.SetMoney(5000000);
            Assert.Equal(BB_PlayerInfo.BB_MAXMONEY, info.GetMoney());

            EngineHost.Step();

            Assert.True(info._needToresetProfile);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }
}
