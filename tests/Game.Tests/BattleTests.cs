/*
 * Drives battles end to end in the test engine. EnterBattle boots the game, opens the hangar,
 * registers the plane prefab and a battle scene, loads that scene and steps three frames before
 * returning the spawned VehShip. The prefab and scene builders take callbacks, so a test can add
 * on-screen controls, a turret, a gamepad or a landing camera rig before the plane spawns. Tests
 * then feed touches, input axes and engine messages through Input and EngineHost, and check the
 * plane's loadout, health, movement, landing and exit, along with the spectator and kill cameras.
 * Every test begins with Scene.Boot, directly or through EnterBattle, or with Scene.Reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>The plane prefab as the build holds it: a model of every part, and the battle components.</summary>
        internal static void PlanePrefab(System.Action<GameObject> parts = null)
        {
            // The builder adds the network, player and battle components, then one inactive child
            // model for each entry of Scene.Items, named by the entry's first field. Only an entry
            // whose second field is "Ship" gets a Ship component.
            EngineHost.RegisterPrefab("Falcon_plr", go =>
            {
                go.AddComponent<PhotonView>();
                go.AddComponent<Player>();
                go.AddComponent<FireableObjects>();
                go.AddComponent<VehShip>();
                go.AddComponent<bBPhotonNetworkPlayer>();
                go.AddComponent<Targetable>();
                foreach (string[] item in Scene.Items)
                {
                    var model = new GameObject(item[0]);
                    if (item[1] == "Ship") model.AddComponent<Ship>();
                    model.transform.SetParent(go.transform);
                    model.SetActive(false);
                }
                // The test's own callback runs last on the finished prefab, so whatever it adds
                // sits beside the standard components and models.
                parts?.Invoke(go);
            });
        }

        /// <summary>Enters a battle level from the hangar, as PlayGame does.</summary>
        internal static VehShip EnterBattle(string level = "Battle", System.Action hud = null, System.Action<GameObject> parts = null)
        {
            // The hangar set up here supplies the loadout the plane spawns with; the first test
            // expects item_f16, item_h_m4 and ikLights from it.
            Scene.Boot();
            Scene.Hangar();
            PlanePrefab(parts);
            // MainMenu is registered with an empty scene because leaving or pausing a battle loads
            // it, as the last battle tests check.
            EngineHost.RegisterScene("MainMenu", () => { });
            // The scene holds the game mode, one spawn point at height 500, the Photon game object
            // and a camera tagged MainCamera. The hud callback runs after these, so it can use
            // Camera.main.
            EngineHost.RegisterScene(level, () =>
            {
                new GameObject("GameMode").AddComponent<GameMode>();
                var spawns = new GameObject("Spawns").AddComponent<SpawnPointSystem>();
                var point = new GameObject("Spawn").AddComponent<SpawnPoint>();
                point.transform.SetParent(spawns.transform);
                point.transform.position = new Vector3(0, 500, 0);
                new GameObject("Photon").AddComponent<bBPhotonGame>();
                new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                hud?.Invoke();
            });
            // The VehShip is looked up only after three steps, which give the scene's start-up and
            // the spawn time to run.
            Application.LoadLevel(level);
            EngineHost.Step(3);
            return Object.FindObjectOfType<VehShip>();
        }

        [Fact]
        public void ThePlaneSpawnsOnceWithTheLoadoutAndItsLevels()
        {
            VehShip plane = EnterBattle();

            // Exactly one plane exists, and GameMode takes its pilot as the global player.
            Assert.Single(Object.FindObjectsOfType<VehShip>());
            Assert.Same(plane.Pilot, GameMode.instance.GlobalPlayer);
            Assert.True(plane._isGlobalPlayer);
            Assert.Equal(500, plane.transform.position.y, 0);
            Assert.Equal("item_f16", plane._ship.name);
            Assert.Equal("item_h_m4", plane.PrimaryWeapons.Single().name);
            Assert.Equal("ikLights", plane.TrapItem.itemId);
            // 1000 is the health of item_f16 at level 1; the training-level test raises it to
            // level 2 and expects 1100.
            Assert.Equal(1000, plane._fireable._health);

            // OnJoinedRoom is sent again after the spawn, and no second plane may appear.
            EngineHost.SendToAll("OnJoinedRoom");
            EngineHost.Step();
            Assert.Single(Object.FindObjectsOfType<VehShip>());
        }

        [Fact]
        public void APlaneWhoseShipHasNoItemAndNoAbilitySpawnsAtLevelOne()
        {
            VehShip plane = EnterBattle("Battle", () =>
            {
                // The callback runs while the battle scene is built, so the loadout saved here is
                // the one the plane spawns with: a bare object named item_f16 as the ship, and no
                // ability.
                BB_LodoutData.instance.SaveShip(new GameObject("item_f16"));
                BB_LodoutData.instance.SaveAbility(null);
            });

            Assert.NotNull(plane);
            Assert.Equal("item_f16", plane._ship.name);
            // With no ability, the trap item's id is an empty string rather than null.
            Assert.Equal(string.Empty, plane.TrapItem.itemId);
            Assert.Equal(1000, plane._fireable._health);
        }

        [Fact]
        public void TheTrainingLevelMakesAHiddenClosedRoomAndAnOwnedLevelSetsTheHealth()
        {
            Scene.Boot();
            Scene.Hangar();
            BB_LodoutData.instance.inventory.GetPlayerItem("item_f16").SetLevel(2);
            Object.DestroyImmediate(Object.FindObjectOfType<BB_Customizer>().gameObject);
            VehShip plane = null;
            PlanePrefab();
            // Unlike EnterBattle's scene, this one has no camera, and its spawn point keeps
            // whatever position Scene.Part gives it.
            EngineHost.RegisterScene(Utilities.TrainingLevelName, () =>
            {
                new GameObject("GameMode").AddComponent<GameMode>();
                new GameObject("Spawns").AddComponent<SpawnPointSystem>();
                Scene.Part<SpawnPoint>(Object.FindObjectOfType<SpawnPointSystem>(), "Spawn");
                new GameObject("Photon").AddComponent<bBPhotonGame>();
            });
            Application.LoadLevel(Utilities.TrainingLevelName);
            EngineHost.Step(3);
            plane = Object.FindObjectOfType<VehShip>();

            // The training room is made neither visible nor open, so in Photon terms no other
            // player can find it in the lobby or join it.
            Assert.False(PhotonNetwork.room.Options.IsVisible);
            Assert.False(PhotonNetwork.room.Options.IsOpen);
            // Level 2 of item_f16, set in the inventory above, gives 1100 against the 1000 seen at
            // level 1.
            Assert.Equal(1100, plane._fireable._health);
        }

        /// <summary>The on-screen controls a battle scene holds: the two sticks and the afterburner buttons.</summary>
        internal static InputHandler OnScreenControls()
        {
            var input = new GameObject("Input").AddComponent<InputHandler>();
            // There is one stick per half of the screen: _left anchors from x 0 to 0.5 and _right
            // from 0.5 to 1, both over the full height. A touch is taken by the stick whose half
            // it begins in, as the stick test shows.
            foreach (string side in new[] { "_left", "_right" })
            {
                var stick = Scene.Part<RectTransform>(input, side).gameObject.AddComponent<StickControl>();
                var rect = stick.GetComponent<RectTransform>();
                rect.anchorMin = side == "_left" ? new Vector2(0, 0) : new Vector2(0.5f, 0);
                rect.anchorMax = side == "_left" ? new Vector2(0.5f, 1) : new Vector2(1, 1);
                stick._stick = Scene.Part<RectTransform>(stick, "Stick").gameObject;
                stick._socle = Scene.Part<RectTransform>(stick, "Socle").gameObject;
                stick._screenHeightRelativeMaxTravel = 0.2f;
                stick._sensivity = Vector2.one;
                // Scene.Set hands the stick to the handler under the field named by side.
                Scene.Set(input, side, stick);
            }
            input.Sensivity = 1;
            // The two afterburner stage buttons and the landing button are given as Button parts;
            // the landing test checks that Land becomes active near the carrier.
            input.ForsageStateButton1 = Scene.Part<Button>(input, "Stage1");
            input.ForsageStateButton2 = Scene.Part<Button>(input, "Stage2");
            input.PressTolandingButton = Scene.Part<Button>(input, "Land");
            Scene.Set(input, "_forsageLanding", Scene.Part<RectTransform>(input, "ForsageLanding").gameObject);
            return input;
        }

        /// <summary>A turret on a child of the plane, aimed by the right stick.</summary>
        internal static void Turret(GameObject plane)
        {
            var turret = new GameObject("Turret");
            turret.transform.SetParent(plane.transform);
            var aiming = turret.AddComponent<AimingControl>();
            // The elevation node is a child of the azimuth node, so the turret's yaw shows on
            // Turret/Azimuth, which is where the movement test reads it.
            aiming._azimuthNode = new GameObject("Azimuth").transform;
            aiming._azimuthNode.SetParent(turret.transform);
            aiming._elevationNode = new GameObject("Elevation").transform;
            aiming._elevationNode.SetParent(aiming._azimuthNode);
            aiming._elevetaionMinimumDegress = -30;
            aiming._elevetaionMaximumDegress = 30;
            aiming._autoAimingRadius = 0.2f;
            aiming._autoAimingSpeed = 0.5f;
        }

        [Fact]
        public void TheSticksTurnThePlaneAndItsTurretAndTheAfterburnerSpeedsItUp()
        {
            InputHandler input = null;
            // The hud callback keeps the controls built in the scene, and Turret is passed as the
            // parts callback, so the turret is already on the prefab when the plane spawns.
            VehShip plane = EnterBattle("Battle", () => input = OnScreenControls(), Turret);
            // Stage 0 is set before anything moves, so the first distance is measured at that
            // stage and becomes the baseline for the afterburner.
            input.OnChangeForsageSpeed(0);
            Vector3 start = plane.transform.position;

            // Finger 3 begins in the left half and finger 4 near the right edge, so each touch is
            // taken by its own stick.
            Input.touches = new[] { new Touch { fingerId = 3, position = new Vector2(100, 300), phase = TouchPhase.Began }, new Touch { fingerId = 4, position = new Vector2(Screen.width - 300, 300), phase = TouchPhase.Began } };
            EngineHost.Step();
            // Both fingers then move right, the left by 150 pixels and the right by 100, and are
            // held for 60 frames; the left stick steers the plane and the right one turns the
            // turret.
            Input.touches = new[] { new Touch { fingerId = 3, position = new Vector2(250, 300), phase = TouchPhase.Moved }, new Touch { fingerId = 4, position = new Vector2(Screen.width - 200, 300), phase = TouchPhase.Moved } };
            EngineHost.Step(60);

            Assert.True(input.Movement.x > 0);
            Assert.True(plane.transform.eulerAngles.y > 10f);
            float cruise = Vector3.Distance(start, plane.transform.position);
            // At stage 0 the plane covers between 50 and 70 units in those 60 frames.
            Assert.True(cruise > 50f && cruise < 70f, cruise.ToString());
            Assert.True(plane.transform.Find("Turret/Azimuth").localEulerAngles.y > 10f, "the turret on the plane follows the right stick");

            // Stage 1 is set and finger 3 lifts, while finger 4 simply drops out of the touch
            // list, so both sticks are released for the next 180 frames.
            input.OnChangeForsageSpeed(1);
            Input.touches = new[] { new Touch { fingerId = 3, position = new Vector2(250, 300), phase = TouchPhase.Ended } };
            Vector3 before = plane.transform.position;
            EngineHost.Step(180);
            // 180 frames is three times the 60 above, so covering more than 3 × cruise shows a
            // higher speed, not just a longer flight.
            Assert.True(Vector3.Distance(before, plane.transform.position) > 3 * cruise, "the afterburner adds speed");

            Transform azimuth = plane.transform.Find("Turret/Azimuth");
            float yaw = azimuth.localEulerAngles.y;
            // Reset on the aiming control must leave the turret's yaw where it was, to one decimal
            // place.
            plane.GetComponentInChildren<AimingControl>().Reset();
            Assert.Equal(yaw, azimuth.localEulerAngles.y, 1);
        }

        [Fact]
        public void AStickInTheMiddleOfTheScreenTakesOnlyTouchesBetweenItsAnchors()
        {
            // The stick's rectangle spans a quarter to a half of the screen width and a quarter to
            // three quarters of its height. At the screen size these tests run at, a touch at x
            // 900 falls outside it and one at 400, 300 falls inside.
            Scene.Reset();
            StickControl stick = null;
            EngineHost.Build(() =>
            {
                var rect = new GameObject("Stick").AddComponent<RectTransform>();
                rect.anchorMin = new Vector2(0.25f, 0.25f);
                rect.anchorMax = new Vector2(0.5f, 0.75f);
                stick = rect.gameObject.AddComponent<StickControl>();
                stick._stick = Scene.Part<RectTransform>(stick, "Stick").gameObject;
                stick._socle = Scene.Part<RectTransform>(stick, "Socle").gameObject;
                stick._screenHeightRelativeMaxTravel = 0.2f;
            });

            Input.touches = new[] { new Touch { fingerId = 1, position = new Vector2(900, 400), phase = TouchPhase.Began } };
            EngineHost.Step();
            // _socle stays hidden for the touch outside the anchors and shows for the one inside.
            Assert.False(stick._socle.activeSelf);
            Input.touches = new[] { new Touch { fingerId = 2, position = new Vector2(400, 300), phase = TouchPhase.Began } };
            EngineHost.Step();
            Assert.True(stick._socle.activeSelf);
        }

        [Fact]
        public void AGamepadTurnsThePlaneWithTheOnScreenControlsPresent()
        {
            VehShip plane = EnterBattle("Battle", () =>
            {
                OnScreenControls();
                // A joystick name lets the game see a gamepad while the on-screen controls remain
                // in the scene.
                Input.JoystickNames = new[] { "Gamepad" };
            }, go => go.AddComponent<PlayerJoystick>());
            Input.Axes["Horizontal"] = 0.8f;
            EngineHost.Step(60);

            Assert.True(plane.transform.eulerAngles.y > 10f, plane.transform.eulerAngles.y.ToString());
            Object.FindObjectOfType<InputHandler>().OnChangeForsageSpeed(2);
            EngineHost.Step(180);
            // After 180 frames at stage 2, the speed has settled at exactly 140.
            Assert.Equal(140f, plane.GetSpeed());

            // Fire3 stays at 1 for the rest of the test. The special state turns on at the first
            // step and must not flip back while the button is still held.
            Input.Axes["Fire3"] = 1f;
            EngineHost.Step();
            Assert.True(plane.GetSpecialStatus());
            EngineHost.Step(3);
            Assert.True(plane.GetSpecialStatus(), "a held button toggles once");
        }

        [Fact]
        public void DamageLowersHealthRepairIsRefusedAtFullHealthAndZeroHealthEndsTheFlight()
        {
            VehShip plane = EnterBattle();
            var repair = plane.gameObject.AddComponent<Cons_Repair>();
            // At full health, the repair consumable refuses to be used.
            Assert.False(repair.ConsumablePreUseCheck(plane));

            // 400 damage out of 1000 leaves 600, a health fraction of 0.6, so repair is now
            // allowed; Repair(200) then brings health to 800.
            plane.NetworkDamageHim(plane.gameObject, 400f, "M4");
            Assert.Equal(0.6f, plane._fireable.GetHealthProc(true), 3);
            Assert.True(repair.ConsumablePreUseCheck(plane));
            plane._fireable.Repair(200);
            Assert.Equal(800f, plane._fireable._health);

            // While Invincible is set, 5000 damage, five times full health, leaves the plane
            // alive; the same hit without it ends the flight.
            plane._fireable.Invincible = true;
            plane.NetworkDamageHim(plane.gameObject, 5000f, "M4");
            Assert.False(plane.Vehicle_GetDeathStatus());
            plane._fireable.Invincible = false;
            // The position is taken before the fatal hit, because a dead plane must stay where it
            // died over the next 30 frames.
            Vector3 at = plane.transform.position;
            plane.NetworkDamageHim(plane.gameObject, 5000f, "M4");
            EngineHost.Step(30);

            Assert.True(plane.Vehicle_GetDeathStatus());
            Assert.Equal(at, plane.transform.position);
        }

        [Fact]
        public void ThePlaneLandsOnTheMothershipWithItsLandingCameraIsRepairedAndTakesOffAgain()
        {
            CameraAnimationControl landingCamera = null;
            InputHandler input = null;
            // The hud callback builds a camera rig around the main camera, with a
            // CameraAnimationControl and its Animator. The parts callback gives the plane a
            // CameraRoot for that camera and a PlayerJoystick.
            VehShip plane = EnterBattle("Battle", () =>
            {
                input = OnScreenControls();
                var rig = new GameObject("CameraRig").AddComponent<CameraControl>();
                rig.MoveEffects = new List<GameObject>();
                rig.CameraObject = Camera.main.transform;
                landingCamera = rig.gameObject.AddComponent<CameraAnimationControl>();
                landingCamera._animator = rig.gameObject.AddComponent<Animator>();
            }, go =>
            {
                go.GetComponent<VehShip>().CameraAnimarionRoot = Scene.Part<RectTransform>(go.transform, "CameraRoot");
                go.AddComponent<PlayerJoystick>();
            });
            Transform camera = landingCamera.transform;
            EngineHost.Step(120);
            // With no stage chosen, the plane has settled at 100 after 120 frames.
            Assert.Equal(100f, plane.GetSpeed());
            Mothership ship = null;
            // The carrier is built only once the plane is flying, with its deck offset by 0, -20,
            // 100 from the plane's position.
            EngineHost.Build(() =>
            {
                ship = new GameObject("Carrier").AddComponent<Mothership>();
                ship.LandingPoint = Scene.Part<RectTransform>(ship, "Deck");
                ship.LandingPoint.position = plane.transform.position + new Vector3(0, -20, 100);
            });
            // 300 damage leaves 700 of 1000, so there is something to repair on the deck.
            plane.NetworkDamageHim(plane.gameObject, 300f, "M4");
            EngineHost.Step();
            // Near the carrier at stage 1, the game flags a landing in afterburner rather than a
            // landing.
            Assert.True(plane.LandingInForsageDetected, "no gamepad: the plane is at the on-screen stage 1");
            Assert.False(plane._landingDetected);

            // Dropping to stage 0 allows the landing, and two steps later the Land button is
            // shown.
            input.OnChangeForsageSpeed(0);
            EngineHost.Step(2);
            Assert.True(input.PressTolandingButton.gameObject.activeSelf);
            // Pressing Land starts the landing: the camera moves under the plane's
            // CameraAnimarionRoot, the rig stops translating it, and the animator's Landing flag
            // is set.
            input.OnLandingPressed();
            EngineHost.Step();
            Assert.True(plane.GetLanding());
            Assert.Same(plane.CameraAnimarionRoot, camera.parent);
            Assert.True(landingCamera._cameraControl._blockTranslate);
            Assert.True(landingCamera._animator.GetBool("Landing"));
            // The test waits, up to the 10f limit, until the plane sits exactly on the deck point;
            // one more step then restores full health.
            Assert.True(EngineHost.StepUntil(() => plane.transform.position == ship.LandingPoint.position, 10f));
            EngineHost.Step();
            Assert.Equal(1000f, plane._fireable._health);

            // Take-off ends the landing without further input, and afterwards the camera is
            // unparented, the rig translates it again and Landing is cleared.
            Assert.True(EngineHost.StepUntil(() => !plane.GetLanding(), 10f));
            Assert.Null(camera.parent);
            Assert.False(landingCamera._cameraControl._blockTranslate);
            Assert.False(landingCamera._animator.GetBool("Landing"));
        }

        [Fact]
        public void LeavingShowsTheResultCountsTheFlightAndReturnsToTheMenu()
        {
            VehShip plane = EnterBattle();
            HudSystemController hud = null;
            LeaveBattleBehaviour leave = null;
            // The stats tracker, the result HUD and the leave behaviour are added to the running
            // battle, and one step lets them start before LeaveGame.
            EngineHost.Build(() =>
            {
                new GameObject("Stats").AddComponent<StatisticTracker>();
                hud = new GameObject("Hud").AddComponent<HudSystemController>();
                hud._winEffect = Scene.Part<RectTransform>(hud, "Win").gameObject;
                hud._loseEffect = Scene.Part<RectTransform>(hud, "Lose").gameObject;
                leave = new GameObject("Leave").AddComponent<LeaveBattleBehaviour>();
            });
            EngineHost.Step();

            leave.LeaveGame();
            // 30 frames after leaving, the win effect shows and madeFlights is 1, yet the battle
            // scene is still active; the menu loads only within the next 190 frames.
            EngineHost.Step(30);
            Assert.True(hud._winEffect.activeSelf);
            Assert.Equal(1, PlayerPrefsExtended.GetInt("madeFlights"));
            Assert.Equal("Battle", SceneManager.GetActiveScene().name);
            EngineHost.Step(190);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PausingTheAppLeavesTheBattle()
        {
            EnterBattle();
            // A pause message of true sent to every object is enough to leave; three frames later
            // the menu scene is active.
            EngineHost.SendToAll("OnApplicationPause", true);
            EngineHost.Step(3);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheSpectatorCamerasGoRoundBothWays()
        {
            Scene.Reset();
            ObserverBehaviour observer = null;
            var cameras = new List<ObserverCamera>();
            EngineHost.Build(() =>
            {
                // There are three observer cameras, each with a Camera and an AudioListener. The
                // observer's own lists start empty, yet one of these cameras is shown after
                // StartObserver.
                for (int i = 0; i < 3; i++)
                {
                    var cam = new GameObject("Observer" + i).AddComponent<ObserverCamera>();
                    cam.gameObject.AddComponent<Camera>();
                    cam.gameObject.AddComponent<AudioListener>();
                    cameras.Add(cam);
                }
                observer = new GameObject("Observer").AddComponent<ObserverBehaviour>();
                observer.ObserverCams = new List<ObserverCamera>();
                observer.ObserverAnimationCameraList = new List<ObserverCamera>();
                observer.ObserverKillCamList = new List<ObserverCamera>();
                observer.StartObserverMode = ObserverBehaviour.StartObserverModeEnum.ByIndex;
            });
            EngineHost.Step();
            observer.StartObserver();
            // shown gives the index of the first camera whose Camera is enabled, or -1 if none is.
            System.Func<int> shown = () => cameras.FindIndex(c => c.GetComponent<Camera>().enabled);
            int first = shown();

            // Going back wraps around: with first at 0, the previous camera is (0 + 2) % 3 = 2,
            // and two steps forward from there give (0 + 1) % 3 = 1.
            observer.PrevObserve();
            Assert.Equal((first + 2) % 3, shown());
            observer.NextObserve();
            observer.NextObserve();
            Assert.Equal((first + 1) % 3, shown());
        }

        [Fact]
        public void TheKillCameraStillFindsAPlaneAfterTheOneItFollowedIsGone()
        {
            Scene.Reset();
            // The kill camera steps through its own list of planes; after two NextPlayerTarget
            // calls it follows the third plane, C.
            ObserverKillCameraBehaviour killCamera = Scene.Make<ObserverKillCameraBehaviour>();
            VehShip[] planes = { new GameObject("A").AddComponent<VehShip>(), new GameObject("B").AddComponent<VehShip>(), new GameObject("C").AddComponent<VehShip>() };
            killCamera._allPlayersList.AddRange(planes);
            killCamera.NextPlayerTarget();
            killCamera.NextPlayerTarget();
            Assert.Same(planes[2], killCamera._currentPlayerTarger);

            // Once the followed plane is removed from the list, two planes remain, so the kill
            // camera can still be enabled.
            killCamera._allPlayersList.Remove(planes[2]);
            Assert.True(killCamera.CanEnableKillCamera());
        }
    }
}
