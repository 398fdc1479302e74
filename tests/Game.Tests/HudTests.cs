using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests
    {
        private static readonly Sprite Locked = new Sprite { name = "locked" }, Secondary = new Sprite { name = "secondary" };

        /// <summary>In battle with the HUD, the camera behind the plane.</summary>
        private static VehShip BattleWithHud(out Hud hud, System.Action more = null)
        {
            Hud made = null;
            VehShip plane = BattleTests.EnterBattle("Battle", () =>
            {
                GameObject mark = EngineHost.RegisterPrefab("HudMark", go =>
                {
                    var m = go.AddComponent<HudMark>();
                    m._image = Scene.Part<Image>(m, "Image");
                    m._icon = Scene.Part<Image>(m, "Icon");
                    m._name = Scene.Part<Text>(m, "Name");
                });
                made = new GameObject("Hud").AddComponent<Hud>();
                Scene.Set(made, "_hudMark", mark.GetComponent<HudMark>());
                Scene.Set(made, "_curTargetElement", Locked);
                Scene.Set(made, "_secTargetElement", Secondary);
                made.defColor = Color.white;
                made.UIMarkList = Enumerable.Range(0, 5).Select(i => new UIMark
                {
                    MarkList = new List<UIMark.MarkLod> { new UIMark.MarkLod { sprite = new Sprite { name = "mark" + i }, DistanceMax = 100000 } }
                }).ToList();
                more?.Invoke();
            });
            hud = made;
            Camera.main.transform.position = plane.transform.position - new Vector3(0, 0, 20);
            return plane;
        }

        private static Targetable Target(string name, Vector3 position)
        {
            Targetable target = null;
            EngineHost.Build(() =>
            {
                target = new GameObject(name).AddComponent<Targetable>();
                target.gameObject.AddComponent<FireableObjects>();
                target.transform.position = position;
            });
            return target;
        }

        private static List<HudMark> Shown(Hud hud)
        {
            return hud.GetComponentsInChildren<HudMark>().Where(m => m.gameObject.activeSelf).ToList();
        }

        [Fact]
        public void EnemiesInRangeGetBlinkingMarkersTheAimedOneLockedAndAHitTurnsItWhite()
        {
            VehShip plane = BattleWithHud(out Hud hud);
            Vector3 ahead = plane.transform.position + new Vector3(0, 0, 300);
            Targetable near = Target("Near", ahead), second = Target("Second", ahead + new Vector3(30, 0, 200));
            Targetable far = Target("Far", ahead + new Vector3(0, 0, 1500));
            EngineHost.Step();

            Assert.Same(Locked, near.hudMark._image.sprite);
            Assert.Same(Secondary, second.hudMark._image.sprite);
            Assert.Null(far.hudMark);
            Assert.Equal(Camera.main.WorldToScreenPoint(near.transform.position).x, near.hudMark.transform.position.x, 3);
            Assert.Equal(0f, near.hudMark._image.color.g);

            plane.HitHighlight(near.gameObject, 10f);
            EngineHost.Step();
            Assert.True(near.hudMark._image.color.g > 0.9f);
            EngineHost.Step(40);
            Assert.Equal(0f, near.hudMark._image.color.g);

            near.ForceHideHudInfo();
            Assert.False(near.hudMark.gameObject.activeSelf);
            hud.SetEnableDraw(false);
            EngineHost.Step();
            Assert.True(second.hudMark.gameObject.activeSelf);
        }

        [Fact]
        public void ATeamMateGetsNoEnemyMarker()
        {
            VehShip plane = BattleWithHud(out Hud hud);
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "team", 0 } });
            Targetable mate = Target("Mate", plane.transform.position + new Vector3(0, 0, 300));
            EngineHost.Build(() => mate.gameObject.AddComponent<PhotonView>());
            mate.gameObject.AddComponent<VehShip>();
            EngineHost.Step();

            Assert.Null(mate.hudMark);
        }

        [Fact]
        public void TheCarrierShowsItsNameTurretsAndLandingWayRedWhileThePlaneIsTooFast()
        {
            Mothership carrier = null;
            VehShip plane = BattleWithHud(out Hud hud, () =>
            {
                carrier = new GameObject("Carrier").AddComponent<Mothership>();
                carrier._mothershipName = "Skat";
                carrier.transform.position = new Vector3(0, 400, 800);
                carrier.LandingPoint = Scene.Part<RectTransform>(carrier, "Deck");
                carrier.LandingPoint.position = new Vector3(0, 420, 700);
                Transform approach = Scene.Part<RectTransform>(carrier, "Approach");
                approach.position = new Vector3(0, 450, 600);
                carrier.LandingWay = new List<Transform> { approach, carrier.LandingPoint };
                GameObject gun = EngineHost.RegisterPrefab("CIWS");
                carrier.Turrets.Add(new VehicleAI.MothershipTurret { Weapon = gun, TurretPlace = Scene.Part<RectTransform>(carrier, "Turret"), TurretGun = Scene.Part<RectTransform>(carrier, "Gun") });
                carrier.Turrets[0].TurretPlace.position = new Vector3(20, 410, 800);
            });
            EngineHost.Step();

            Assert.Equal(new[] { "Skat", "CIWS", "Landing Zone", "" }, Shown(hud).Select(m => m._name.text));
            Assert.Equal(new[] { "mark1", "mark0", "mark4", "mark2" }, Shown(hud).Select(m => m._image.sprite.name));
            Assert.All(Shown(hud), m => Assert.Equal(Color.white, m._image.color));

            plane.Vehicle_Control_Forsage(2);
            EngineHost.Step(120);
            plane.Vehicle_Control_Forsage(0);
            plane.transform.position = new Vector3(0, 440, 600);
            plane._landingPresed = true;
            EngineHost.Step(2);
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
                Scene.Part<RectTransform>(radar, "Dots");
                Scene.Set(radar, "_radarRect", Scene.Part<RectTransform>(radar, "Disc"));
                Scene.Set(radar, "_planeNavImg", EngineHost.RegisterPrefab("Dot", go => go.AddComponent<Image>()).GetComponent<Image>());
            });
            Vector3 at = plane.transform.position;
            Targetable foe = Target("Enemy", at + new Vector3(200, 0, 400));
            Target("Ally", at + new Vector3(-100, 0, 0))._isAllyForLocalPlayer = true;
            Target("Far", at + new Vector3(0, 0, 2500));
            plane.transform.rotation = Quaternion.Euler(0, 30, 0);
            EngineHost.Step(70);

            List<Image> dots = radar.transform.GetChild(0).GetComponentsInChildren<Image>().Where(i => i.gameObject.activeSelf).ToList();
            Assert.Equal(2, dots.Count);
            Assert.Equal(Color.red, dots[0].color);
            Assert.Equal(Color.green, dots[1].color);
            Vector2 enemy = dots[0].GetComponent<RectTransform>().anchoredPosition;
            Vector3 offset = (foe.transform.position - plane.transform.position) / 20f;
            Assert.Equal(new Vector2(offset.x, offset.z), enemy);
            Assert.Equal(plane.transform.eulerAngles.y, radar.transform.GetChild(1).eulerAngles.z, 3);
        }
    }
}
