/*
 * Drives the hangar customizer, the player's rank table and the money cap, mostly through
 * Scene.Boot and Scene.Hangar, checking what is shown and what is saved. Saved loadouts are read
 * back through PlayerPrefsExtended "LASTEQUIP_" keys.
 */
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
        private static string ShownShip()
        {
            // Reads the name of the ship object on the shown plane, which the tests compare with
            // item ids.
            return Scene.Plane._ship.gameObject.name;
        }

        [Fact]
        public void EnteringTheHangarFirstEquipsTheAlwaysHaveItemsAndLaterRestoresTheLastLoadout()
        {
            Scene.Boot();
            Scene.Hangar();
            Assert.Equal("item_f16", ShownShip());
            // The first hangar visit must save the always-have primary gun.
            Assert.Equal("item_h_m4", PlayerPrefsExtended.GetString("LASTEQUIP_TYPEPRIMARYGUN"));

            // Granting ownership through PropertyModule before equipping is what lets the choice
            // be saved.
            ContainerHolder.Container.Resolve<PropertyModule>().AddProperty("item_su37");
            Scene.Customizer.UseItemByDBX("item_su37");
            Assert.Equal("item_su37", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));

            // Destroys every object so the next hangar starts from a fresh scene and has only the
            // saved choice to go on.
            EngineHost.Build(() => { foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) Object.DestroyImmediate(go); });
            // A hangar entered before any player info was made.
            BB_PlayerInfo.instance = null;
            Scene.Hangar(playerInfo: false);
            Assert.Equal("item_su37", ShownShip());
        }

        [Fact]
        public void EquippingAnItemShowsItPlaysTheSoundSavesItAndTellsTheListeners()
        {
            Scene.Boot();
            Scene.Hangar();
            ContainerHolder.Container.Resolve<PropertyModule>().AddProperty("item_su37");
            string heard = null;
            // The handler records the id it receives, so the test can check that listeners were
            // told about the change.
            Scene.Customizer.onPlaneChanged += id => heard = id;

            Scene.Customizer.UseItemByDBX("item_su37");

            Assert.Equal("item_su37", ShownShip());
            Assert.Equal("item_su37", heard);
            Assert.NotNull(GameObject.Find("Sound change"));
            Assert.Equal("item_su37", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));
            // Changing ships must also put the default colour material on the shown plane.
            Assert.Equal("item_default_color", Scene.Plane.MaterialItem.itemId);
        }

        [Fact]
        public void AnItemNotOwnedIsShownButNotSavedAndTheBattleAsksToSwitchToTheBestEquipment()
        {
            Scene.Boot();
            EngineHost.RegisterScene("Battle", () => { });
            Scene.Hangar();
            // The player owns no ability: the switch leaves that slot and the battle still starts.
            Object.FindObjectOfType<BlackBirdPlayerInventory>()._alwaysHaveItems.Remove("ikLights");

            // The ship is not owned, so it is shown but the saved ship stays "item_f16".
            Scene.Customizer.UseItemByDBX("item_su37");
            Assert.Equal("item_su37", ShownShip());
            Assert.Equal("item_f16", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));

            Assert.False(Scene.Customizer.CheckPlayerInventory());
            Assert.True(Scene.MessageBox._window.activeSelf);
            // Accepting the prompt switches back to the owned ship, and the battle scene loads on
            // the next step.
            Scene.MessageBox.OnYesPressed();
            Assert.Equal("item_f16", ShownShip());
            EngineHost.Step();
            Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheRankFollowsExperience()
        {
            Scene.Reset();
            BB_PlayerInfo info = Scene.Make<BB_PlayerInfo>();
            // Thresholds are 0, 100 and 300. So 99 gives rank 0, 100 gives rank 1, and 5000 gives
            // the last rank, 2. Asking for rank 7, past the end, returns the last threshold, 300.
            info.RankList = new List<BB_Rank> { new BB_Rank { rank_expiriences = 0 }, new BB_Rank { rank_expiriences = 100 }, new BB_Rank { rank_expiriences = 300 } };

            Assert.Equal(0, info.RecalculateLevel(99));
            Assert.Equal(1, info.RecalculateLevel(100));
            Assert.Equal(2, info.RecalculateLevel(5000));
            Assert.Equal(300, info.GetRankExpiriences(7));
            Assert.True(info.IsMoreForThisLevel(0, 150));
            Assert.False(info.IsMoreForThisLevel(2, 5000));

            // After setting 120 kills and one step, the test expects a level of 1.
            info.SetKills(120);
            EngineHost.Step();
            Assert.Equal(1, info.GetLevel());
        }

        [Fact]
        public void ABalancePastTheCapResetsTheProfileAndReturnsToTheMainMenu()
        {
            Scene.Reset();
            int loads = 0;
            EngineHost.RegisterScene("MainMenu", () => loads++);
            BB_PlayerInfo info = Scene.Make<BB_PlayerInfo>();
            info.RankList = new List<BB_Rank>();
            // 5,000,000 is clamped to BB_MAXMONEY. Within 5 steps the profile is flagged for reset
            // and MainMenu loads exactly once.
            info.SetMoney(5000000);
            Assert.Equal(BB_PlayerInfo.BB_MAXMONEY, info.GetMoney());

            EngineHost.Step(5);

            Assert.True(info._needToresetProfile);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1, loads);
        }
    }
}
