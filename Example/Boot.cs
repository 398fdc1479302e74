/*
 * Register adds the screen prefabs first, then registers three scenes by name with builder
 * delegates that EngineHost calls. Program calls it before loading Preloader. BuildBootScene fills
 * the boot scene with the start-up components, gives the player info a ten-entry rank table, and
 * sets the Preloader to move to MainMenu. The message-box prefab is assembled in code from named
 * children that fill the screen's fields.
 */
using System.Collections.Generic;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the game's build holds for its start: the boot scene ("Preloader"), the scenes it hands
    /// over to, and the screens it shows.
    /// </summary>
    public static class Boot
    {
        public static void Register()
        {
            RegisterScreens();
            EngineHost.RegisterScene("Preloader", BuildBootScene);
            EngineHost.RegisterScene("MainMenu", () => new GameObject("MainMenu"));
            EngineHost.RegisterScene(Utilities.TrainingLevelName, () => new GameObject("Training"));
        }

        public static void BuildBootScene()
        {
            new GameObject("GameBootstrap").AddComponent<GameBootstrap>();
            new GameObject("CurrencyBehaviour").AddComponent<CurrencyBehaviour>();
            BB_PlayerInfo playerInfo = new GameObject("BB_PlayerInfo").AddComponent<BB_PlayerInfo>();
            playerInfo.RankList = new List<BB_Rank>();
            // These are experience thresholds indexed by rank; for example, rank 3 starts at 700
            // and rank 9 at 50000.
            int[] ranks = { 0, 100, 300, 700, 1500, 3000, 6000, 12000, 25000, 50000 };
            for (int i = 0; i < ranks.Length; i++)
            {
                playerInfo.RankList.Add(new BB_Rank { rank = i, rank_desc = "Rank " + i, rank_expiriences = ranks[i] });
            }
            new GameObject("GooglePlayLogin").AddComponent<GooglePlayLogin>();
            new GameObject("PlayerName").AddComponent<PlayerName>();
            Preloader preloader = new GameObject("Preloader").AddComponent<Preloader>();
            preloader.newScene = "MainMenu";
            // The Preloader has to name MainMenu, because that is the scene registered above and
            // the one Program waits to reach.
            preloader.timeToChange = 2f;
        }

        /// <summary>The screen prefabs the boot shows.</summary>
        public static void RegisterScreens()
        {
            EngineHost.RegisterPrefab("AgreementPopup", go => go.AddComponent<AgreementPopup>());
            // This name equals typeof(GenericMessageBoxScreen).Name, which is what Gui.Show passes
            // to Resources.Load, so renaming the class or this string breaks Show.
            EngineHost.RegisterPrefab("GenericMessageBoxScreen", go =>
            {
                GenericMessageBoxScreen box = go.AddComponent<GenericMessageBoxScreen>();
                box.Caption = Child<Text>(go, "Caption");
                box.Description = Child<Text>(go, "Description");
                box.ButtonA = Child<Button>(go, "ButtonA");
                // Each label is created under its own button, so both buttons can use the name
                // "Label" without clashing.
                box.ButtonALabel = Child<Text>(box.ButtonA.gameObject, "Label");
                box.ButtonB = Child<Button>(go, "ButtonB");
                box.ButtonBLabel = Child<Text>(box.ButtonB.gameObject, "Label");
            });
        }

        /// <summary>
        /// This does not look up an existing child: every call creates a new GameObject under the
        /// parent and returns the component it adds.
        /// </summary>
        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }
    }
}
