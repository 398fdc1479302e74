/*
 * Tests the in-battle HUD and the screens around it: target markers, carrier markers, radar, boss
 * health bar, kill feed and queued messages, killer card and match scoreboard. BattleWithHud
 * enters a battle scene through BattleTests.EnterBattle and builds a Hud with a registered HudMark
 * prefab, the two lock sprites and five single-LOD UIMark entries. An optional callback adds more
 * objects inside that same scene build. Each test then places Targetable objects, advances frames
 * with EngineHost.Step and asserts on the active HudMark children or on component fields. Tests
 * that need no battle start from Scene.Reset and build their own UI inside EngineHost.Build.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests
    {
        /// <summary>
        /// Assertions compare these with Assert.Same, so the HUD must assign these exact instances
        /// to the locked and secondary targets.
        /// </summary>
        private static readonly Sprite Locked = new Sprite { name = "locked" }, Secondary = new Sprite { name = "secondary" };

        /// <summary>In battle with the HUD, the camera behind the plane.</summary>
        private static VehShip BattleWithHud(out Hud hud, System.Action more = null)
        {
            // A lambda cannot assign an out parameter, so the callback fills this local and it is
            // copied to hud once EnterBattle returns.
            Hud made = null;
            VehShip plane = BattleTests.EnterBattle("Battle", () =>
            {
                // The prefab wires its three child parts, so every marker the HUD instantiates
                // from it has its image, icon and name fields set.
                GameObject mark = EngineHost.RegisterPrefab("HudMark", go =>
                {
                    var m = go.AddComponent<HudMark>();
                    m._image = Scene.Part<Image>(m, "Image");
                    m._icon = Scene.Part<Image>(m, "Icon");
                    m._name = Scene.Part<Text>(m, "Name");
                });
                made = new GameObject("Hud").AddComponent<Hud>();
                // Scene.Set writes the field by name, and the Hud receives the prefab's HudMark
                // component, not the GameObject.
                Scene.Set(made, "_hudMark", mark.GetComponent<HudMark>());
                Scene.Set(made, "_curTargetElement", Locked);
                Scene.Set(made, "_secTargetElement", Secondary);
                made.defColor = Color.white;
                // DistanceMax 100000 keeps each single LOD valid at every distance used here. The
                // sprite names mark0 to mark4 let the carrier test tell from a marker's sprite
                // name which UIMark index the HUD picked.
                made.UIMarkList = Enumerable.Range(0, 5).Select(i => new UIMark
                {
                    MarkList = new List<UIMark.MarkLod> { new UIMark.MarkLod { sprite = new Sprite { name = "mark" + i }, DistanceMax = 100000 } }
                }).ToList();
                // Runs inside the scene build, so the extra objects already exist when the battle
                // starts.
                more?.Invoke();
            });
            hud = made;
            // Placing the camera 20 units behind the plane on z puts targets at positive z in
            // front of it, so they project onto the screen.
            Camera.main.transform.position = plane.transform.position - new Vector3(0, 0, 20);
            return plane;
        }

        private static Targetable Target(string name, Vector3 position)
        {
            return CombatTests.Target(name, position).GetComponent<Targetable>();
        }

        private static List<HudMark> Shown(Hud hud)
        {
            // Hidden markers stay as children, so only the active ones count as shown, kept in
            // hierarchy order.
            return hud.GetComponentsInChildren<HudMark>().Where(m => m.gameObject.activeSelf).ToList();
        }

        [Fact]
        public void EnemiesInRangeGetBlinkingMarkersTheAimedOneLockedAndAHitTurnsItWhite()
        {
            VehShip plane = BattleWithHud(out Hud hud);
            // Near is 300 ahead and Second is 500 ahead and 30 to the side, so both are in range.
            // Far is 1800 ahead and is expected to get no marker at all.
            Vector3 ahead = plane.transform.position + new Vector3(0, 0, 300);
            Targetable near = Target("Near", ahead), second = Target("Second", ahead + new Vector3(30, 0, 200));
            Targetable far = Target("Far", ahead + new Vector3(0, 0, 1500));
            EngineHost.Step();

            Assert.Same(Locked, near.hudMark._image.sprite);
            Assert.Same(Secondary, second.hudMark._image.sprite);
            Assert.Null(far.hudMark);
            // The marker sits at the target's screen projection; x is compared to three decimals.
            Assert.Equal(Camera.main.WorldToScreenPoint(near.transform.position).x, near.hudMark.transform.position.x, 3);
            // The green channel tells the hit colour from the normal one. It is zero before the
            // hit, above 0.9 on the frame after HitHighlight, and zero again 40 frames later.
            Assert.Equal(0f, near.hudMark._image.color.g);

            plane.HitHighlight(near.gameObject, 10f);
            EngineHost.Step();
            Assert.True(near.hudMark._image.color.g > 0.9f);
            EngineHost.Step(40);
            Assert.Equal(0f, near.hudMark._image.color.g);

            // ForceHideHudInfo takes effect at once: no Step is needed before the marker is
            // inactive.
            near.ForceHideHudInfo();
            Assert.False(near.hudMark.gameObject.activeSelf);
            // After a frame with drawing disabled, the second marker is still active, and the test
            // pins that.
            hud.SetEnableDraw(false);
            EngineHost.Step();
            Assert.True(second.hudMark.gameObject.activeSelf);
        }

        [Fact]
        public void ATeamMateGetsNoEnemyMarkerAndAPlaneWhoseOwnerLeftGetsOne()
        {
            VehShip plane = BattleWithHud(out Hud hud);
            // Puts the local player on team 0.
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "team", 0 } });
            Targetable mate = Target("Mate", plane.transform.position + new Vector3(0, 0, 300));
            Targetable left = Target("Left", plane.transform.position + new Vector3(30, 0, 300));
            // The PhotonViews are added inside Build. The second gets ownerId 99, an id that no
            // player in this test holds.
            EngineHost.Build(() =>
            {
                mate.gameObject.AddComponent<PhotonView>();
                left.gameObject.AddComponent<PhotonView>().ownerId = 99;
            });
            // VehShip is added only after each PhotonView exists, outside the build.
            mate.gameObject.AddComponent<VehShip>();
            left.gameObject.AddComponent<VehShip>();
            EngineHost.Step();

            Assert.Null(mate.hudMark);
            Assert.NotNull(left.hudMark);
        }

        [Fact]
        public void TheCarrierShowsItsNameTurretsAndLandingWayRedWhileThePlaneIsTooFast()
        {
            Mothership carrier = null;
            VehShip plane = BattleWithHud(out Hud hud, () =>
            {
                // The carrier is 400 up and 800 ahead. Its deck is at (0,420,700) and the approach
                // point is farther out and higher at (0,450,600).
                carrier = new GameObject("Carrier").AddComponent<Mothership>();
                carrier._mothershipName = "Skat";
                carrier.transform.position = new Vector3(0, 400, 800);
                carrier.LandingPoint = Scene.Part<RectTransform>(carrier, "Deck");
                carrier.LandingPoint.position = new Vector3(0, 420, 700);
                Transform approach = Scene.Part<RectTransform>(carrier, "Approach");
                approach.position = new Vector3(0, 450, 600);
                // LandingWay runs from the approach point to the deck.
                carrier.LandingWay = new List<Transform> { approach, carrier.LandingPoint };
                // The turret marker's expected label "CIWS" matches this prefab's name.
                GameObject gun = EngineHost.RegisterPrefab("CIWS");
                carrier.Turrets.Add(new VehicleAI.MothershipTurret { Weapon = gun, TurretPlace = Scene.Part<RectTransform>(carrier, "Turret"), TurretGun = Scene.Part<RectTransform>(carrier, "Gun") });
                carrier.Turrets[0].TurretPlace.position = new Vector3(20, 410, 800);
            });
            EngineHost.Step();

            // Markers are expected in hierarchy order: the carrier name, the turret, "Landing
            // Zone" for the deck, and an empty label for the approach point. Their sprites map to
            // UIMark indexes 1, 0, 4 and 2.
            Assert.Equal(new[] { "Skat", "CIWS", "Landing Zone", "" }, Shown(hud).Select(m => m._name.text));
            Assert.Equal(new[] { "mark1", "mark0", "mark4", "mark2" }, Shown(hud).Select(m => m._image.sprite.name));
            // All markers are white while the plane is not landing.
            Assert.All(Shown(hud), m => Assert.Equal(Color.white, m._image.color));

            // Afterburner for 120 frames builds speed. The plane is then throttled down, moved
            // beside the approach point at (0,440,600) and made to press landing.
            plane.Vehicle_Control_Forsage(2);
            EngineHost.Step(120);
            plane.Vehicle_Control_Forsage(0);
            plane.transform.position = new Vector3(0, 440, 600);
            plane._landingPresed = true;
            EngineHost.Step(2);
            // Landing has started while speed is still above the optimum. The carrier markers are
            // then expected to shrink to three (two mark2 and one mark3), all red.
            Assert.True(plane.GetLandingProcess());
            Assert.True(plane.GetSpeed() > plane.GetLandingSpeedOptimal());
            Assert.Equal(new[] { "mark2", "mark2", "mark3" }, Shown(hud).Select(m => m._image.sprite.name));
            Assert.All(Shown(hud), m => Assert.Equal(Color.red, m._image.color));
        }

        [Fact]
        public void TheRadarShowsAlliesGreenEnemiesRedWithinRangeTurnedWithTheHeading()
        {
            RadarSystem radar = null;
            VehShip plane = BattleWithHud(out Hud hud, () =>
            {
                radar = new GameObject("Radar").AddComponent<RadarSystem>();
                // The first child, "Dots", is the parent that the dot images are read from at
                // GetChild(0).
                Scene.Part<RectTransform>(radar, "Dots");
                // The second child, "Disc", is the radar rect, whose rotation is checked at
                // GetChild(1).
                Scene.Set(radar, "_radarRect", Scene.Part<RectTransform>(radar, "Disc"));
                Scene.Set(radar, "_planeNavImg", EngineHost.RegisterPrefab("Dot", go => go.AddComponent<Image>()).GetComponent<Image>());
            });
            Vector3 at = plane.transform.position;
            // The enemy is at (200,0,400) from the plane and the ally at (-100,0,0), both within
            // range. The third target, 2500 ahead, is expected to give no dot, so two dots in all.
            Targetable foe = Target("Enemy", at + new Vector3(200, 0, 400));
            Target("Ally", at + new Vector3(-100, 0, 0))._isAllyForLocalPlayer = true;
            Target("Far", at + new Vector3(0, 0, 2500));
            plane.transform.rotation = Quaternion.Euler(0, 30, 0);
            // 70 frames give the radar time to place and colour its dots.
            EngineHost.Step(70);

            List<Image> dots = radar.transform.GetChild(0).GetComponentsInChildren<Image>().Where(i => i.gameObject.activeSelf).ToList();
            Assert.Equal(2, dots.Count);
            Assert.Equal(Color.red, dots[0].color);
            Assert.Equal(Color.green, dots[1].color);
            Vector2 enemy = dots[0].GetComponent<RectTransform>().anchoredPosition;
            // Dots use the unrotated world offset scaled by 1/20. The enemy's (200,0,400) becomes
            // anchoredPosition (10,20), while heading appears only as the disc's rotation.
            Vector3 offset = (foe.transform.position - plane.transform.position) / 20f;
            Assert.Equal(new Vector2(offset.x, offset.z), enemy);
            // With a yaw of 30 degrees, the disc's z rotation is expected to be 30 as well.
            Assert.Equal(plane.transform.eulerAngles.y, radar.transform.GetChild(1).eulerAngles.z, 3);
        }


        [Fact]
        public void TheBossBarShowsTheTargetsHealthAndLockedWhileItCannotBeHit()
        {
            // Only the bar is needed, so the scene is reset instead of entering a battle.
            Scene.Reset();
            BossHpBar bar = null;
            EngineHost.Build(() =>
            {
                bar = new GameObject("BossBar").AddComponent<BossHpBar>();
                Scene.Set(bar, "_slider", Scene.Part<Slider>(bar, "Slider"));
                Scene.Set(bar, "_sliderImage", Scene.Part<Image>(bar, "Fill"));
                Scene.Set(bar, "_sliderMsg", Scene.Part<Text>(bar, "Text"));
            });
            var boss = new GameObject("Stab").AddComponent<FireableObjects>();
            Slider slider = bar.GetComponentInChildren<Slider>(true);
            Text text = bar.GetComponentInChildren<Text>(true);
            // The bar starts inactive and is shown only once a target subscribes.
            Assert.False(bar.gameObject.activeSelf);

            BossHpBar.instance.Subscribe(boss);
            Assert.True(bar.gameObject.activeSelf);
            boss.AddDamage(null, new FireableObjects.DamageOptions { dmg = 250f });
            // 250 damage gives 750 in the text, and the slider near 0.75 implies a maximum of
            // 1000.
            Assert.Equal("RaidStabHp750", text.text);
            // The slider eases toward the new value, so 300 frames are stepped before its range is
            // checked.
            EngineHost.Step(300);
            Assert.InRange(slider.value, 0.74f, 0.76f);

            // A disabled target counts as unhittable, and UpdateState switches the text to the
            // locked message.
            boss.enabled = false;
            BossHpBar.instance.UpdateState();
            Assert.Equal("RaidStabHpLocked", text.text);
            BossHpBar.instance.UnSubscribe(boss);
            Assert.False(bar.gameObject.activeSelf);
            // After UnSubscribe, damage no longer changes the text.
            boss.AddDamage(null, new FireableObjects.DamageOptions { dmg = 250f });
            Assert.Equal("RaidStabHpLocked", text.text);
        }

        [Fact]
        public void KillsGoToTheFeedAndQueuedMessagesShowOneAtATimeForTwoSeconds()
        {
            Scene.Reset();
            UIKillBox feed = null;
            UiKillEffect effect = null;
            EngineHost.Build(() =>
            {
                feed = new GameObject("KillFeed").AddComponent<UIKillBox>();
                feed.UIKillerGrid = Scene.Part<RectTransform>(feed, "Grid").gameObject;
                // Each feed row is a prefab whose UIKillMessage writes into a Text on the same
                // object.
                feed.UIKillerPrefab = EngineHost.RegisterPrefab("KillRow", go => go.AddComponent<UIKillMessage>().killMessage = go.AddComponent<Text>());
                feed.KillerList = new List<GameObject>();
                var hud = new GameObject("AircraftHud").AddComponent<UiPlayerAcircrafthud>();
                // The aircraft HUD's kill effect Text is where UISingleMessage is expected to
                // write each queued message.
                effect = hud._killEffect = Scene.Part<UiKillEffect>(hud, "KillEffect");
                effect._text = effect.gameObject.AddComponent<Text>();
                new GameObject("Messages").AddComponent<UISingleMessage>().Stack = new List<UISingleMessageLabel>();
            });
            // One frame lets the new components start before their static instances are used.
            EngineHost.Step();

            UIKillBox.instance.AddKillerToBoard("Ace", "Rookie", "AIM-9");
            UIKillBox.instance.AddKillerToBoard("Ace", "Bandit", string.Empty);
            // The killer and victim are shown in white with the weapon in red brackets. With an
            // empty weapon there are no brackets and the victim follows in blue.
            Assert.Equal(new[] { "[ffffff]Ace[ff0000] [AIM-9] [ffffff]Rookie", "[ffffff]Ace[0098ff] Bandit" },
                feed.UIKillerGrid.GetComponentsInChildren<Text>().Select(t => t.text));
            UIKillBox.instance.ClearBoard();
            // Rows are removed by the end of the next frame, hence the Step before the feed is
            // checked.
            EngineHost.Step();
            Assert.Empty(feed.UIKillerGrid.GetComponentsInChildren<Text>());

            UISingleMessage.instance.AddMessage("Double kill");
            UISingleMessage.instance.AddMessage("Triple kill");
            EngineHost.Step();
            Assert.Equal("Double kill", effect._text.text);
            // Blanking the text shows whether the effect rewrites it: it stays blank for 60
            // frames, and the second message appears by frame 130.
            effect._text.text = "";
            EngineHost.Step(60);
            Assert.Equal("", effect._text.text);
            EngineHost.Step(70);
            Assert.Equal("Triple kill", effect._text.text);
        }

        [Fact]
        public void TheKillerCardShowsTheKillersNameRankAndPlaneWithItsLevel()
        {
            // The local plane from the battle serves as the killer.
            VehShip killer = BattleTests.EnterBattle("Battle", () =>
            {
                var card = new GameObject("KillerCard").AddComponent<UiKillCamera>();
                card.KillerName = Scene.Part<Text>(card, "Name");
                card.KillerRankText = Scene.Part<Text>(card, "Rank");
                card.KillerPlaneLevel = Scene.Part<Text>(card, "Level");
                card.KillerPlane = Scene.Part<Text>(card, "Plane");
                card.KillerRank = Scene.Part<Image>(card, "RankIcon");
                card.KillerShip = Scene.Part<Image>(card, "PlaneIcon");
            });
            PhotonNetwork.playerName = "Ace";
            // Sets the rank custom property to 7, which the card is expected to show as text.
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { CustomProperties.PLAYER_RANK.ToString(), 7 } });
            killer._ship._shipDisplayName = "F-16";
            var view = Object.FindObjectOfType<UiKillCamera>();

            // SetKiller reads the PhotonView owner's name and rank and the ship's display name and
            // level.
            view.SetKiller(killer.GetComponent<PhotonView>());

            Assert.Equal("Ace", view.KillerName.text);
            Assert.Equal("7", view.KillerRankText.text);
            Assert.Equal("F-16", view.KillerPlane.text);
            Assert.Equal(killer._ship.level.ToString(), view.KillerPlaneLevel.text);
            Assert.True(view.KillerShip.gameObject.activeSelf);
        }

        [Fact]
        public void TheScoreboardMakesARowAPlayerByModeWithPingKDTagsAndTheOwnRowSortedByFrags()
        {
            Scene.Reset();
            UIMatchLeaders board = null;
            GameMode mode = null;
            EngineHost.Build(() =>
            {
                mode = new GameObject("GameMode").AddComponent<GameMode>();
                board = new GameObject("Leaders").AddComponent<UIMatchLeaders>();
                board.PlayerCount = Scene.Part<Text>(board, "Count");
                board.DMLeads = Scene.Part<RectTransform>(board, "DM").gameObject;
                board.TDMLeads = Scene.Part<RectTransform>(board, "TDM").gameObject;
                board.UILeadersGrid = Scene.Part<RectTransform>(board, "Grid").gameObject;
                board.UITDMLeadersGrid = new[] { Scene.Part<RectTransform>(board, "Team0").gameObject, Scene.Part<RectTransform>(board, "Team1").gameObject };
                // The same row prefab serves both the deathmatch grid and the team grids.
                board.UILeadersPrefab = board.UITDMLeadersPrefab = EngineHost.RegisterPrefab("Lead", go =>
                {
                    var row = go.AddComponent<UIMatchPlayerLead>();
                    // The six Text fields are set by name through Scene.Set, each on a child of
                    // the same name.
                    foreach (string part in new[] { "_name", "_frags", "_deaths", "_ping", "_level", "_KD" })
                        Scene.Set(row, part, Scene.Part<Text>(row, part));
                    row._mePlayer = Scene.Part<RectTransform>(row, "Me").gameObject;
                });
                board.LeadersList = new List<GameObject>();
            });
            board.SetPlayerCount(3);
            // The fifth argument is the ping: 250 for Ace is expected to show as "99", while
            // Rookie's 40 shows unchanged.
            board.AddPlayerToBoard("Ace", 6, 4, 10, 250, true, true, true, 3, 0);
            board.AddPlayerToBoard("Rookie", 1, 2, 3, 40, false, true, false, 3, 0);
            board.ActivateLeads(true);

            UIMatchPlayerLead[] rows = board.UILeadersGrid.GetComponentsInChildren<UIMatchPlayerLead>();
            Assert.Equal(new[] { "Ace [ADMIN]", "Rookie [VIP]" }, rows.Select(r => r._name.text));
            Assert.Equal(new[] { "99", "40" }, rows.Select(r => r._ping.text));
            // K/D is frags over deaths: 6/4 gives 1.5 in green and 1/2 gives 0.5 in red.
            Assert.Equal(new[] { "[00ff00]1.5", "[ff0000]0.5" }, rows.Select(r => r._KD.text));
            Assert.Equal(new[] { true, false }, rows.Select(r => r._mePlayer.activeSelf));
            // Row object names end with the frag count (6 and 1), which the sorting goes by.
            Assert.Equal(new[] { "Lead(Clone)6", "Lead(Clone)1" }, rows.Select(r => r.name));
            Assert.True(board.DMLeads.activeSelf);

            // Switching to TDM and clearing the board makes the next row go to a team grid. Its
            // last argument, 1, selects UITDMLeadersGrid[1], and the deathmatch grid stays empty.
            mode.Mode = GameModeDM.TDM;
            board.ClearBoard();
            EngineHost.Step();
            board.AddPlayerToBoard("Wingman", 2, 1, 5, 30, false, false, false, 3, 1);
            Assert.Empty(board.UILeadersGrid.GetComponentsInChildren<UIMatchPlayerLead>());
            Assert.Single(board.UITDMLeadersGrid[1].GetComponentsInChildren<UIMatchPlayerLead>());
        }
    }
}
