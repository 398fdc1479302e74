using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LegacyWebTests
    {
        [Fact]
        public void TheMainMenuFadesInAndEnterLoadsTheLoadoutWithItsProgress()
        {
            Scene.Reset();
            EngineHost.RegisterScene("Loduot", () => new GameObject("LoadoutScene"));
            MainMenuHud hud = null;
            EngineHost.Build(() =>
            {
                new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                new GameObject("CameraRig").AddComponent<CameraControl>().MoveEffects = new List<GameObject>();
                hud = new GameObject("MainMenu").AddComponent<MainMenuHud>();
                hud._loadingWin = new GameObject("Loading");
                hud._loadingProc = new GameObject("Percent").AddComponent<Text>();
            });

            EngineHost.Step();
            Assert.Equal(1f, ScreenFade.Alpha, 1);
            Assert.Equal(MainMenuUiState.UserInterfaceState.Loading, AnalyticsHelpers.CurrentMenu);

            Assert.True(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "Loduot", 5f));
            Assert.Equal("100%", hud._loadingProc.text);
            Assert.NotNull(GameObject.Find("LoadoutScene"));
            Assert.False(Network.isMessageQueueRunning);
        }

        [Fact]
        public void ALevelIsFetchedFromTheContentServerAndLoaded()
        {
            GameServer.Server server = Scene.Server;
            server.Content["/game/bundle/level_canyon.pdf"] = new byte[] { 1, 2, 3 };
            Scene.Reset();
            EngineHost.RegisterScene("level_canyon", () => new GameObject("Canyon"));
            EngineHost.RegisterScene("level_reef", () => new GameObject("Reef"));
            LevelLoader loader = null;
            EngineHost.Build(() =>
            {
                loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
                loader.assetBundleManager = loader.gameObject.AddComponent<AssetBundleManager>();
                Object.DontDestroyOnLoad(loader.gameObject);
            });
            int completed = 0;
            loader.OnLoadComplete = () => completed++;
            EngineHost.Step();

            loader.LoadLevel("level_canyon");

            Assert.True(Scene.WaitFor(() => GameObject.Find("Canyon") != null));
            Assert.Equal(1, completed);
            Assert.True(PhotonNetwork.isMessageQueueRunning);
            Assert.Equal(2, AssetBundleManager.bundleElements.Count);

            loader.LoadLevel("level_reef");
            Assert.True(Scene.WaitFor(() => completed == 2 && GameObject.Find("Reef") != null));
            server.Content["/game/bundle/level_reef.pdf"] = new byte[] { 4 };
            loader.LoadLevel("level_reef");
            Assert.True(Scene.WaitFor(() => completed == 3), "a level whose download failed is fetched again");
        }

        [Fact]
        public void AnIconLoadsIntoItsTargetAndAMissingIconOrBundleStopsItsLoader()
        {
            GameServer.Server server = Scene.Server;
            server.Content["/game/bundle/icons/item_f16.png"] = new byte[] { 1 };
            Scene.Reset();
            AssetBundleManager manager = Scene.Make<AssetBundleManager>();
            var loaded = new List<string>();

            manager.LoadIcon(new IconToLoad("item_f16", icon => loaded.Add(icon.name + " " + icon.loadedTexture.name)));
            manager.LoadIcon(new IconToLoad("item_missing", icon => loaded.Add(icon.name)));
            manager.LoadTexture(new TextureToLoad("texture_missing", texture => loaded.Add("texture")));
            manager.LoadAssetElement(new AssetBundleElementToLoad("element_missing.unity3d", element => loaded.Add("element")));

            Assert.True(Scene.WaitFor(() => AssetBundleManager.loaders.Count == 0));
            Assert.Equal(new[] { "item_f16 item_f16" }, loaded);
            Assert.False(AssetBundleManager.loadedObjects.ContainsKey("texture_missing"));
            Assert.False(AssetBundleManager.loadedObjects.ContainsKey("element_missing.unity3d"));
        }

        [Fact]
        public void APhpRequestRoundTripLandsTheLeaderboardInKostyl()
        {
            GameServer.Server server = Scene.Server;
            server.PhpProfiles.Clear();
            Scene.Reset();
            PhpVersionTest php = null;
            EngineHost.Build(() =>
            {
                new GameObject("Kostyl").AddComponent<Kostyl>();
                php = new GameObject("Php").AddComponent<PhpVersionTest>();
            });
            Assert.True(Scene.WaitFor(() => php.logged_in));

            php.SetNick("Maverick");
            php.SetProfile(10, 0, 7, 1);
            Assert.True(Scene.WaitFor(() => server.PhpProfiles.ContainsKey(php.uid) && server.PhpProfiles[php.uid]["frags"] == "7"));
            server.PhpProfiles["other"] = new Dictionary<string, string> { { "uid", "other" }, { "nick", "Iceman" }, { "fleet", "" }, { "frags", "3" } };
            php.GetLeads();

            Assert.True(Scene.WaitFor(() => Kostyl.leads_from_json[1] != null));
            Assert.Equal("Maverick", Kostyl.leads_from_json[0].nick);
            Assert.Equal("7", Kostyl.leads_from_json[0].frags);
            Assert.Equal("Iceman", Kostyl.leads_from_json[1].nick);
            Assert.Equal("10", server.PhpProfiles[php.uid]["money"]);
        }
    }
}
