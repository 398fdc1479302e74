/*
 * Tests the legacy web screens that go through the PHP server emulated in
 * Scene.Server.PhpProfiles: registration, profile card, server rooms, currency conversion, premium
 * account, leaderboard, loadout message and stat labels, version check, the old server panel and
 * the level picker. Web clears the stored profiles, boots, registers empty MainMenu and Battle
 * scenes, and opens the hangar. It then builds the web components, waits for login and sets the
 * nick Goose. Server requests complete asynchronously, so tests poll with Scene.WaitFor instead of
 * stepping a fixed number of frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LegacyScreensTests
    {
        private static Dictionary<string, string> Profile(PhpVersionTest php)
        {
            // The Dictionary indexer throws KeyNotFoundException if the server holds no profile
            // for this uid yet.
            return Scene.Server.PhpProfiles[php.uid];
        }

        /// <summary>The hangar with the legacy web layer logged in to the PHP server stand-in.</summary>
        private static PhpVersionTest Web()
        {
            // Cleared first, so a profile left by an earlier test cannot satisfy the waits below.
            Scene.Server.PhpProfiles.Clear();
            Scene.Boot();
            EngineHost.RegisterScene("MainMenu", () => { });
            EngineHost.RegisterScene("Battle", () => { });
            Scene.Hangar();
            PhpVersionTest php = null;
            EngineHost.Build(() =>
            {
                new GameObject("Kostyl").AddComponent<Kostyl>();
                php = new GameObject("Php").AddComponent<PhpVersionTest>();
                var op = new GameObject("RequestOperator").AddComponent<BB_RequestOperator>();
                op.ROprator = new GameObject("Operator");
                // Anchors[0] is the menu object that the loadout message later hides and shows
                // again.
                op.Anchors = new[] { new GameObject("Menu") };
            });
            // The nick can only be set after login, so the wait comes first.
            Assert.True(Scene.WaitFor(() => php.logged_in));
            php.SetNick("Goose");
            Assert.True(Scene.WaitFor(() => Scene.Server.PhpProfiles.ContainsKey(php.uid) && Profile(php)["nick"] == "Goose"));
            return php;
        }

        [Fact]
        public void TheTypedNickIsLookedUpAndRegisteredAndATakenOneIsRefused()
        {
            PhpVersionTest php = Web();
            // A second profile already holds "Iceman", so registering that nick is expected to
            // fail.
            Scene.Server.PhpProfiles["other"] = new Dictionary<string, string> { { "uid", "other" }, { "nick", "Iceman" }, { "fleet", "" }, { "frags", "0" } };
            UIRegistration registration = null;
            InputField input = null;
            EngineHost.Build(() =>
            {
                registration = new GameObject("Registration").AddComponent<UIRegistration>();
                registration.RegWin = new GameObject("RegWin");
                registration.LoadingWin = new GameObject("Loading");
                input = new GameObject("Input").AddComponent<InputField>();
                registration.Input = input.gameObject;
                registration.FailLen = new GameObject("FailLen");
                registration.FailWords = new GameObject("FailWords");
                registration.FailNoName = new GameObject("FailNoName");
                registration.FailIdenty = new GameObject("FailIdenty");
            });

            input.text = "Iceman";
            registration.Registration();
            // A taken nick shows FailIdenty, keeps the registration window open and leaves the
            // stored nick as it was.
            Assert.True(Scene.WaitFor(() => registration.FailIdenty.activeSelf));
            Assert.True(registration.RegWin.activeSelf);
            Assert.Equal("Goose", Profile(php)["nick"]);

            input.text = "Viper";
            registration.Registration();
            // A free nick is stored on the server, and the screen moves to the loading window.
            Assert.True(Scene.WaitFor(() => Profile(php)["nick"] == "Viper"));
            Assert.False(registration.FailIdenty.activeSelf);
            Assert.True(registration.LoadingWin.activeSelf);
        }

        [Fact]
        public void TheProfileCardShowsThePlayerAndChangingTheNameStartsOver()
        {
            PhpVersionTest php = Web();
            BB_PlayerInfo info = BB_PlayerInfo.instance;
            // The first rank needs no experience, so 40 kills and no experience show "Cadet".
            info.RankList = new List<BB_Rank> { new BB_Rank { rank_desc = "Cadet" }, new BB_Rank { rank_desc = "Pilot", rank_expiriences = 100 } };
            info.SetName("Goose");
            info.SetKills(40);
            // The second argument picks the currency: 0 for money, 1 for gold.
            info.SetMoney(5000, 0);
            info.SetMoney(20, 1);
            UIProfile card = null;
            EngineHost.Build(() =>
            {
                card = new GameObject("Profile").AddComponent<UIProfile>();
                foreach (string part in new[] { "UserName", "UserRankDesc", "Expiriences", "ExpiLeft", "ExpiRight", "Money", "Gold", "Level", "Kills", "needKills", "Status" })
                    typeof(UIProfile).GetField(part).SetValue(card, Scene.Part<Text>(card, part));
            });
            EngineHost.Step();

            // With 40 kills, needKills is expected to show 60.
            Assert.Equal(new[] { "Goose", "Cadet", "5000", "20", "40", "60", "Newbie" },
                new[] { card.UserName, card.UserRankDesc, card.Money, card.Gold, card.Kills, card.needKills, card.Status }.Select(t => t.text));

            Assert.Equal("Goose", Profile(php)["nick"]);
            // ChangeName clears the nick on the server, and one frame later the active scene is
            // MainMenu.
            card.ChangeName();
            Assert.True(Scene.WaitFor(() => Profile(php)["nick"] == ""));
            EngineHost.Step();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        private static UIServerRoom Room()
        {
            UIServerRoom room = null;
            EngineHost.Build(() =>
            {
                room = new GameObject("Room").AddComponent<UIServerRoom>();
                // The three flag labels are hidden here, so the assertions can see
                // SetServerProperty turn them on.
                foreach (string part in new[] { "_serverName", "_serverPlayer", "_serverMap", "_serverProps", "_noobs", "_pro", "_full" })
                    typeof(UIServerRoom).GetField(part).SetValue(room, Scene.Part<Text>(room, part));
                room._joinBut = Scene.Part<Button>(room, "Join");
                room._noobs.gameObject.SetActive(false);
                room._pro.gameObject.SetActive(false);
                room._full.gameObject.SetActive(false);
            });
            return room;
        }

        [Fact]
        public void AServerRoomShowsItsLevelModeAndPlayersAndJoiningItStartsTheBattle()
        {
            Web();
            Scene.Make<Hangar>();
            UIServerRoom open = Room(), full = Room(), pro = Room();

            // Arguments are room name, map, players, maximum and two strings. "1","2" reads as
            // TDM, and "1","1" as DM. The "0" given to the third room marks it pro and hides its
            // join button.
            open.SetServerProperty("Room1", "Canyon", 3, 8, "1", "2");
            full.SetServerProperty("Room2", "Canyon", 8, 8, "1", "1");
            pro.SetServerProperty("Room3", "Desert", 2, 8, "0", "1");

            Assert.Equal(new[] { "Room1", "Canyon", "3/8", "TDM" }, new[] { open._serverName, open._serverMap, open._serverPlayer, open._serverProps }.Select(t => t.text));
            Assert.True(open._joinBut.gameObject.activeSelf);
            Assert.Equal("DM", full._serverProps.text);
            // A full room shows its player count in red, turns on the full label and hides the
            // join button.
            Assert.Equal(Color.red, full._serverPlayer.color);
            Assert.True(full._full.gameObject.activeSelf);
            Assert.False(full._joinBut.gameObject.activeSelf);
            Assert.True(pro._pro.gameObject.activeSelf);
            Assert.False(pro._joinBut.gameObject.activeSelf);

            open.JointToServer();
            EngineHost.Step();
            // Joining loads the Battle scene within one frame.
            Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void GoldAndMoneyConvertThroughTheServerAndPaymentsAnswerUnpaid()
        {
            PhpVersionTest php = Web();
            // Gives the player 20 gold.
            BB_PlayerInfo.instance.SetMoney(20, 1);
            UIConvertorLabel label = null, goldPack = null;
            BB_PriceMangerControl transfer = null;
            EngineHost.Build(() =>
            {
                goldPack = new GameObject("GoldPack").AddComponent<UIConvertorLabel>();
                goldPack._converFromLabel = Scene.Part<Text>(goldPack, "From");
                goldPack._converToLabel = Scene.Part<Text>(goldPack, "To");
                // A gold convertor label is expected to show 10 without any other setup.
                goldPack.GoldConvertor = true;
                label = new GameObject("Convertor").AddComponent<UIConvertorLabel>();
                label._converFromLabel = Scene.Part<Text>(label, "From");
                label._converToLabel = Scene.Part<Text>(label, "To");
                label._convertFunc = "Gold1";
                label._convertTo1 = 150;
                transfer = new GameObject("Transfer").AddComponent<BB_PriceMangerControl>();
                transfer.GoldInput = Scene.Part<Text>(transfer, "Input");
                transfer.Money = Scene.Part<Text>(transfer, "Money");
                transfer.TransferButton = Scene.Part<Button>(transfer, "Transfer");
            });
            EngineHost.Step();
            Assert.Equal(new[] { "1", "150" }, new[] { label._converFromLabel.text, label._converToLabel.text });
            Assert.Equal("10", goldPack._converToLabel.text);

            // With "Gold1" as its function, BuyGolds sends no request; with "toMoney" it activates
            // the request operator.
            label.BuyGolds();
            Assert.False(BB_RequestOperator.instance.isActivate);
            label._convertFunc = "toMoney";
            label.BuyGolds();
            Assert.True(BB_RequestOperator.instance.isActivate);
            Assert.True(Scene.WaitFor(() => Profile(php)["money"] == "150"));
            // The server profile holds 150 money and -1 gold, one gold converted at 150.
            Assert.Equal("-1", Profile(php)["gold"]);

            transfer.GoldInput.text = "1a2";
            EngineHost.Step();
            // Non-digit characters are stripped, so "1a2" becomes 12 gold, and 12 × 150 = 1800
            // money.
            Assert.Equal("12", transfer.GoldInput.text);
            Assert.Equal("1800", transfer.Money.text);
            Assert.True(transfer.TransferButton.gameObject.activeSelf);
            transfer.TransferProcess();
            Assert.True(Scene.WaitFor(() => Profile(php)["money"] == "1950"));
            // The transfer adds 1800 to 150 (1950) and takes 12 more gold (-13).
            Assert.Equal("-13", Profile(php)["gold"]);

            // An amount of 30 hides the transfer button and 1 shows it again. A very large entry
            // hides it as well.
            transfer.GoldInput.text = "30";
            EngineHost.Step();
            Assert.False(transfer.TransferButton.gameObject.activeSelf);

            transfer.GoldInput.text = "1";
            EngineHost.Step();
            Assert.True(transfer.TransferButton.gameObject.activeSelf);
            transfer.GoldInput.text = "99999999999";
            EngineHost.Step();
            Assert.False(transfer.TransferButton.gameObject.activeSelf);
        }

        [Fact]
        public void ThePremiumAccountIsOfferedWithEnoughGoldAndBoughtOnTheServer()
        {
            PhpVersionTest php = Web();
            // With 150 gold, the buy button is shown at once.
            BB_PlayerInfo.instance.SetMoney(150, 1);
            UI_PremiumAccountMng premium = null;
            EngineHost.Build(() =>
            {
                premium = new GameObject("Premium").AddComponent<UI_PremiumAccountMng>();
                premium.PremiumButton = Scene.Part<Button>(premium, "Buy");
                premium.PremiumAccountLabel = Scene.Part<Text>(premium, "Premium");
                premium.PremiumNoMoney = Scene.Part<Text>(premium, "NoMoney");
            });

            Assert.True(premium.PremiumButton.gameObject.activeSelf);
            Assert.False(premium.PremiumNoMoney.gameObject.activeSelf);
            Assert.False(premium.PremiumAccountLabel.gameObject.activeSelf);
            premium.GetPremiumAccount();
            Assert.True(Scene.WaitFor(() => Profile(php).ContainsKey("status_vip")));
            // Buying adds a status_vip key and records -100 gold on the server.
            Assert.Equal("-100", Profile(php)["gold"]);

            BB_PlayerInfo.instance.SetMoney(50, 1);
            // Turning the object off and on makes the screen re-check the gold balance, now 50,
            // which shows the no-money label instead of the button.
            premium.gameObject.SetActive(false);
            premium.gameObject.SetActive(true);
            Assert.True(premium.PremiumNoMoney.gameObject.activeSelf);
            Assert.False(premium.PremiumButton.gameObject.activeSelf);
        }

        [Fact]
        public void TheLeaderboardMakesARowForEachOf51EntriesNumberedFrom1AndARowOpensThePlayersPage()
        {
            Web();
            for (int i = 0; i < 51; i++)
                Kostyl.leads_from_json[i] = new LeadsFromServer { user_id = "id" + i, nick = i == 1 ? "" : "Pilot" + i, fleet = "", frags = (100 - i).ToString(), status_vip = i == 0 ? "1" : "0" };
            UILeaderboard board = null;
            System.Action build = () => EngineHost.Build(() =>
            {
                board = new GameObject("Leaderboard").AddComponent<UILeaderboard>();
                board.UILeadersGrid = Scene.Part<RectTransform>(board, "Grid").gameObject;
                board.UIPlace = Scene.Part<Text>(board, "Place");
                board.LeadersList = new List<GameObject>();
                board.UILeadersPrefab = EngineHost.RegisterPrefab("LeaderRow", go =>
                {
                    var row = go.AddComponent<UILeaderboardPlayer>();
                    foreach (string part in new[] { "Name", "Place", "Frags", "Fleet", "Level" })
                        typeof(UILeaderboardPlayer).GetField(part).SetValue(row, Scene.Part<Text>(row, part));
                    row.Me = Scene.Part<RectTransform>(row, "Me").gameObject;
                });
            });
            build();
            // Two frames let the board build its rows from the 51 entries.
            EngineHost.Step(2);

            UILeaderboardPlayer[] rows = board.UILeadersGrid.GetComponentsInChildren<UILeaderboardPlayer>();
            Assert.Equal(51, rows.Length);
            Assert.Equal(new[] { "1", "51" }, new[] { rows[0].Place.text, rows[50].Place.text });
            // A VIP gets a " [VIP]" suffix, and an empty nick or fleet shows as "---".
            Assert.Equal(new[] { "Pilot0 [VIP]", "---", "Pilot2" }, rows.Take(3).Select(r => r.Name.text));
            Assert.Equal(new[] { "100", "---" }, new[] { rows[0].Frags.text, rows[0].Fleet.text });

            // The editor flag is restored in finally so that later tests see it cleared even if
            // OpenVK throws.
            Application.isEditor = true;
            try
            {
                rows[2].OpenVK();
            }
            finally
            {
                Application.isEditor = false;
            }
            // The opened address ends with the row's user_id, "id2".
            Assert.Equal("http://vk.com/idid2", Application.OpenedUrls.Last());

            // After destroying and rebuilding the board, numbering starts again from 1.
            Object.DestroyImmediate(board.gameObject);
            build();
            EngineHost.Step(2);
            Assert.Equal("1", board.UILeadersGrid.GetComponentsInChildren<UILeaderboardPlayer>()[0].Place.text);
        }

        [Fact]
        public void TheLoadoutMessageHidesTheMenusAndTheStatLabelsShowValuesAndPrices()
        {
            Web();
            BB_MessageLoadout message = null;
            UIStatPrice price = null;
            UIStatParametrs stats = null;
            EngineHost.Build(() =>
            {
                message = new GameObject("MessageLoadout").AddComponent<BB_MessageLoadout>();
                message._messageGO = Scene.Part<RectTransform>(message, "Window").gameObject;
                message._messageTitle = Scene.Part<Text>(message, "Title");
                message._messageMsg = Scene.Part<Text>(message, "Message");
                price = new GameObject("Prices").AddComponent<UIStatPrice>();
                price.StatMoney = new[] { Scene.Part<RectTransform>(price, "Money").gameObject };
                price.StatGold = new[] { Scene.Part<RectTransform>(price, "Gold").gameObject };
                price.StatPriceMoney = new[] { Scene.Part<Text>(price, "MoneyText") };
                price.StatPriceGold = new[] { Scene.Part<Text>(price, "GoldText") };
                price.StatPriceOk = new[] { Scene.Part<Text>(price, "Ok") };
                stats = new GameObject("Stats").AddComponent<UIStatParametrs>();
                stats.StatName = Scene.Part<Text>(stats, "Name");
                stats.StatParametsLabel = new[] { Scene.Part<Text>(stats, "Speed") };
            });
            GameObject menu = BB_RequestOperator.instance.Anchors[0];

            // Opening the message hides the menu anchor, and CloseWindow shows it again.
            BB_MessageLoadout.instance.InitWindow("Buy the plane first", "Loadout");
            Assert.Equal("Buy the plane first", message._messageMsg.text);
            Assert.True(message._messageGO.activeSelf);
            Assert.False(menu.activeSelf);
            message.CloseWindow();
            Assert.False(message._messageGO.activeSelf);
            Assert.True(menu.activeSelf);

            // A gold-only price shows just the gold panel with "30". Passing true as the last
            // argument shows only the Ok label.
            price.SetStatParamets(0, 0, 30, false);
            Assert.Equal(new[] { false, true, false }, new[] { price.StatMoney[0].activeSelf, price.StatGold[0].activeSelf, price.StatPriceOk[0].gameObject.activeSelf });
            Assert.Equal("30", price.StatPriceGold[0].text);
            price.SetStatParamets(0, 500, 0, true);
            Assert.Equal(new[] { false, false, true }, new[] { price.StatMoney[0].activeSelf, price.StatGold[0].activeSelf, price.StatPriceOk[0].gameObject.activeSelf });
            stats.SetStatName("F-16");
            stats.SetStatParamets(0, 2.5f);
            // The stat value is shown as plain text, 2.5 as "2.5".
            Assert.Equal("2.5", stats.StatParametsLabel[0].text);
        }

        private static VersionInspector Inspector(string page)
        {
            GameServer.Server server = Scene.Server;
            // The page path is built from Application.version. A null page removes it, so the
            // request gets a 404.
            string path = "/modern_warplanes/" + Application.version + ".html";
            server.Content.Remove(path);
            if (page != null) server.Content[path] = System.Text.Encoding.UTF8.GetBytes(page);
            // The scene is reset after the content is set, so the new inspector reads the updated
            // page.
            Scene.Reset();
            VersionInspector inspector = null;
            EngineHost.Build(() =>
            {
                inspector = new GameObject("VersionInspector").AddComponent<VersionInspector>();
                Scene.Set(inspector, "_dialog", EngineHost.RegisterPrefab("UpdateDialog", go => go.AddComponent<UncorrectVersionDialog>()).GetComponent<UncorrectVersionDialog>());
            });
            return inspector;
        }

        [Fact]
        public void TheVersionCheckEndsOnACurrentVersionAndShowsTheUpdateDialogOtherwise()
        {
            // A page of "1" counts as current: the inspector destroys itself and no dialog
            // appears.
            VersionInspector inspector = Inspector("1");
            Assert.True(Scene.WaitFor(() => inspector == null));
            Assert.Null(Object.FindObjectOfType<UncorrectVersionDialog>());

            // A page of "0" shows the update dialog.
            Inspector("0");
            Assert.True(Scene.WaitFor(() => Object.FindObjectOfType<UncorrectVersionDialog>() != null));

            Debug.Lines.Clear();
            inspector = Inspector(null);
            Assert.True(Scene.WaitFor(() => Debug.Lines.Any(l => l.Contains("404"))));
            // After the 404 is logged, the page is served again. The inspector retries and
            // finishes at least 10 seconds after the failure.
            Scene.Server.Content["/modern_warplanes/" + Application.version + ".html"] = System.Text.Encoding.UTF8.GetBytes("1");
            float failed = Time.time;
            EngineHost.Step(540);
            Assert.True(Scene.WaitFor(() => inspector == null));
            Assert.True(Time.time >= failed + 10f, "it asks again after 10 s");
        }

        [Fact]
        public void TheOldServerPanelShowsItsStatusAndTheMapPickerTakesAnEnabledLevelOfTheMode()
        {
            Scene.Reset();
            Scene.Make<Login>();
            EngineHost.Step();
            // OnGUI is sent directly, and the old login panel is expected to draw only the
            // "Disconnected" label.
            GUI.Labels.Clear();
            EngineHost.SendToAll("OnGUI");
            Assert.Equal(new[] { "Disconnected" }, GUI.Labels);
            EngineHost.SendToAll("OnApplicationQuit");

            // Only Canyon is both enabled and a deathmatch level. Desert is a deathmatch level but
            // disabled, and Ocean is survival only.
            LevelSystem levels = Scene.Make<LevelSystem>();
            levels.LevelList = new List<Level>
            {
                new Level { _levelName = "Canyon", _gameModes = new List<GameTypeMode> { GameTypeMode.DEATHMATCH } },
                new Level { _levelName = "Ocean", _gameModes = new List<GameTypeMode> { GameTypeMode.SURVIVAL } },
                new Level { _levelName = "Desert", _gameModes = new List<GameTypeMode> { GameTypeMode.DEATHMATCH }, _isEnabled = false }
            };
            // Twenty draws all return Canyon, so neither the disabled level nor the other mode is
            // ever picked.
            for (int i = 0; i < 20; i++)
                Assert.Equal("Canyon", levels.GetRandomLevelByCategoy(GameTypeMode.DEATHMATCH)._levelName);
            // Lookup by name returns the listed instance itself, and null for an unknown name.
            Assert.Same(levels.LevelList[1], levels.GetLevelByName("Ocean"));
            Assert.Null(levels.GetLevelByName("Moon"));
        }
    }
}
