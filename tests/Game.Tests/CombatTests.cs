/*
 * Drives combat, AI, pooling, mission and game-mode code through whole simulated frames and checks
 * the results. Each fact builds a scene with the shared EngineHost and Scene helpers or
 * BattleTests.EnterBattle, changes one input or flag, then steps frames and asserts the state that
 * follows. The Projectile, Target, ArmedPlane and Boat helpers build the parts that many tests
 * reuse. The missile tests depend on ArmedPlane putting the camera 20 units behind the plane and
 * the target 400 units ahead, so the target stays in view.
 */
using System.Collections.Generic;
using System.Linq;
using ModernWarplanes.ObjectPool;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CombatTests
    {
        /// <summary>
        /// Registers a bullet prefab under id, so the pool and the weapons can find it by that id.
        /// Registering the same id again with a setup callback replaces the stored prefab, which is
        /// how one test adds its end effect and TV camera to "aim9".
        /// </summary>
        private static GameObject Projectile(string id, float speed, bool guided, System.Action<WeapBullet> setup = null)
        {
            return EngineHost.RegisterPrefab(id, go =>
            {
                var bullet = go.AddComponent<WeapBullet>();
                Scene.Set(bullet, "_id", id);
                bullet._bulletSpeed = speed;
                bullet._bulletGuidance = guided;
                setup?.Invoke(bullet);
            });
        }

        /// <summary>
        /// Creates a targetable object inside EngineHost.Build with current and maximum health both
        /// set, so damage can be read straight off _health. With the default of 1000, a 100 damage
        /// hit leaves 900.
        /// </summary>
        internal static FireableObjects Target(string name, Vector3 position, float health = 1000f)
        {
            FireableObjects target = null;
            EngineHost.Build(() =>
            {
                target = new GameObject(name).AddComponent<FireableObjects>();
                target.gameObject.AddComponent<Targetable>();
                target.transform.position = position;
                target._health = target._healthMax = health;
            });
            return target;
        }

        /// <summary>In battle with a missile on the plane, the camera behind it and the pools.</summary>
        private static VehShip ArmedPlane(out FireableObjects target)
        {
            // The Pools, RewardTracker and Rewards objects go into the battle scene's setup,
            // because firing takes missiles from the pool and kills pay from the reward list.
            VehShip plane = BattleTests.EnterBattle("Battle", () =>
            {
                new GameObject("Pools").AddComponent<ObjectsPoolsManager>();
                new GameObject("RewardTracker").AddComponent<RewardTracker>();
                new GameObject("Rewards").AddComponent<RewardsReference>().Rewards = new List<RewardItem> { new RewardItem { _name = "Kill" } };
            });
            Camera.main.transform.position = plane.transform.position - new Vector3(0, 0, 20);
            // Single() makes the test fail unless the plane has exactly one secondary weapon slot.
            VehWeapon launcher = plane.SecondaryWeapons.Single().AddComponent<VehWeapon>();
            launcher.WeaponBullet = Projectile("aim9", 200f, true);
            // Both entries are 100, so one hit does 100 damage whichever entry applies.
            launcher._bulletDamage = new[] { 100f, 100f };
            target = Target("Target", plane.transform.position + new Vector3(0, 0, 400));
            return plane;
        }

        [Fact]
        public void AMissileFliesToTheTargetOnScreenWithItsCameraViewDamagesItAndGoesBackToThePool()
        {
            VehShip plane = ArmedPlane(out FireableObjects target);
            GameObject blast = EngineHost.RegisterPrefab("Blast");
            // Replaces the plain "aim9" from ArmedPlane with one that has a blast end effect and a
            // TV camera part. The launcher is pointed at the new prefab as well.
            plane.SecondaryWeapons.Single().GetComponent<VehWeapon>().WeaponBullet = Projectile("aim9", 200f, true, bullet =>
            {
                bullet._BulletEndEffect = blast;
                bullet._tvCamera = Scene.Part<WeapBulletTVCamera>(bullet, "TV");
                bullet._tvCamera._tvCamera = bullet._tvCamera.gameObject.AddComponent<Camera>();
            });
            UiPlayerTVMissileController view = null;
            EngineHost.Build(() =>
            {
                view = new GameObject("TVView").AddComponent<UiPlayerTVMissileController>();
                view._view = Scene.Part<RectTransform>(view, "View").gameObject;
            });

            // Setting the fire flag and stepping once is enough to launch. The missile then has to
            // lock onto the target and switch the TV view on during that same frame.
            plane._controlFireSecodary = true;
            EngineHost.Step();
            WeapBullet missile = Object.FindObjectOfType<WeapBullet>();
            Assert.Same(target.transform, missile.target);
            Assert.Same(missile._tvCamera, view.CurrentCamera);
            Assert.True(view._view.activeSelf);
            // StepUntil returns false if the missile is still active after 5 seconds. At speed
            // 200, the 400-unit gap takes about 2 seconds.
            Assert.True(EngineHost.StepUntil(() => !missile.gameObject.activeSelf, 5f));
            Assert.Equal(900f, target._health);
            Assert.True(ObjectsPoolsManager.instance.bullets.Contains("aim9", missile));
            Assert.False(view._view.activeSelf);
            // The blast effect times out through its TimeOutPool, and the 121 steps that follow
            // must be enough for it to go back to the effects pool.
            GameObject effect = Object.FindObjectOfType<TimeOutPool>().gameObject;
            EngineHost.Step(121);
            Assert.False(effect.activeSelf);
            Assert.True(ObjectsPoolsManager.instance.effects.Contains("Blast", effect));

            // Firing again must reuse the same pooled missile object instead of creating a new
            // one.
            plane._controlFireSecodary = true;
            EngineHost.Step();
            Assert.True(missile.gameObject.activeSelf);
        }

        [Fact]
        public void TheTurretsAutoAimPullsTowardsADroneOnScreen()
        {
            // The drone is placed 30 units to the side at 400 ahead, about 4.3 degrees off the
            // nose (atan 30/400). A turret azimuth between 1 and 10 degrees after 10 steps shows
            // it is being pulled toward the drone.
            VehShip plane = BattleTests.EnterBattle("Battle", () => BattleTests.OnScreenControls(), BattleTests.Turret);
            Camera.main.transform.position = plane.transform.position - new Vector3(0, 0, 20);
            Target("Drone", plane.transform.position + new Vector3(30, 0, 400));
            Transform azimuth = plane.transform.Find("Turret/Azimuth");
            EngineHost.Step(10);

            Assert.InRange(azimuth.localEulerAngles.y, 1f, 10f);
        }

        [Fact]
        public void ThePoolsOutliveALevelLoadDroppingWhatItDestroyedAndASecondManagerGoes()
        {
            // Builds the manager with Scene.Make rather than through a battle. "Next" contains a
            // second manager, so the load tests that only the first one survives.
            Scene.Reset();
            EngineHost.RegisterScene("Next", () => new GameObject("Pools").AddComponent<ObjectsPoolsManager>());
            ObjectsPoolsManager pools = Scene.Make<ObjectsPoolsManager>();
            GameObject kept = new GameObject("Kept"), dropped = new GameObject("Dropped");
            // Only "Kept" is marked DontDestroyOnLoad. "Dropped" is destroyed by the level load
            // while it is still listed in the pool.
            Object.DontDestroyOnLoad(kept);
            pools.effects.Add("Blast", kept);
            pools.effects.Add("Blast", dropped);

            Application.LoadLevel("Next");
            // Two steps let the load finish and let the duplicate manager remove itself.
            EngineHost.Step(2);

            Assert.Same(pools, ObjectsPoolsManager.instance);
            Assert.Single(Object.FindObjectsOfType<ObjectsPoolsManager>());
            // The first Get returns the surviving object. The second returns null, so the
            // destroyed entry must have been dropped and not handed out.
            Assert.Same(kept, pools.effects.Get("Blast"));
            Assert.Null(pools.effects.Get("Blast"));
        }

        [Fact]
        public void FlaresDrawTheMissileAwayAndItsWarningEnds()
        {
            VehShip plane = ArmedPlane(out FireableObjects target);
            var flares = target.gameObject.AddComponent<HeatTrap>();
            // A maxDistance of 1000 covers the 400-unit gap to the target, so the flares are in
            // range of the missile.
            flares.maxDistance = 1000f;
            var warning = target.gameObject.AddComponent<AlertDetector>();
            // The alert detector is reached through a VehShip on the target, so the target needs
            // that component for the incoming-missile warning to register.
            target.gameObject.AddComponent<VehShip>()._alertDetector = warning;

            plane._controlFireSecodary = true;
            EngineHost.Step();
            WeapBullet missile = Object.FindObjectOfType<WeapBullet>();
            Assert.Equal(new[] { missile }, warning.Missiles);
            flares.Release();
            // With the flares drawing it away, the missile needs more time to end, so this uses 11
            // seconds instead of 5. Ending more than 20 units from the target shows it did not
            // hit.
            Assert.True(EngineHost.StepUntil(() => !missile.gameObject.activeSelf, 11f));

            Assert.True(Vector3.Distance(missile.transform.position, target.transform.position) > 20f);
            Assert.Empty(warning.Missiles);
        }

        [Fact]
        public void APooledMissileFiredAgainForgetsItsLastTargetAndOwner()
        {
            VehShip plane = ArmedPlane(out FireableObjects target);
            var warning = target.gameObject.AddComponent<AlertDetector>();
            target.gameObject.AddComponent<VehShip>()._alertDetector = warning;
            plane._controlFireSecodary = true;
            EngineHost.Step();
            WeapBullet missile = Object.FindObjectOfType<WeapBullet>();
            Assert.True(EngineHost.StepUntil(() => !missile.gameObject.activeSelf, 5f));

            // Moves the target 400 units behind the plane. The reused missile must not keep its
            // old lock, which would put it back on the target's warning list.
            target.transform.position = plane.transform.position - new Vector3(0, 0, 400);
            plane._controlFireSecodary = true;
            EngineHost.Step();
            Assert.True(missile.gameObject.activeSelf);
            Assert.Empty(warning.Missiles);
            Assert.True(EngineHost.StepUntil(() => !missile.gameObject.activeSelf, 11f));

            VehWeapon turret = Scene.Part<VehWeapon>(target, "Turret");
            turret.WeaponBullet = EngineHost.GetPrefab("aim9");
            // A weapon that fires with a null vehicle must leave the reused missile with no
            // Vehicle. Its VehicleTransform must be the turret, not the plane that fired it last
            // time.
            turret.Fire(null);
            Assert.True(missile.gameObject.activeSelf);
            Assert.Null(missile.Vehicle);
            Assert.Same(turret.transform, missile.VehicleTransform);
        }

        [Fact]
        public void APilonsLaunchLowersItsCountAndItReloadsWithinTheAmmo()
        {
            Scene.Reset();
            VehWeapon weapon = Scene.Make<VehWeapon>();
            // Ammo and pilon count are both 2, so the reload after a launch can only bring the
            // count back up to 2.
            weapon._ammo = 2;
            weapon.ProjectilesOnPilons = 2;
            var pilon = new WeapoonPilonProjectile { Mesh = Scene.Part<RectTransform>(weapon, "Missile") };
            pilon.Start(new WeaponPilon { Weapon = weapon }, 1f);

            // Setting IsLaunched takes one projectile off the weapon's pilon count straight away
            // (2 to 1).
            pilon.IsLaunched = true;
            Assert.Equal(1, weapon.ProjectilesOnPilons);
            // Ninety steps pass, then one manual Update lets the pilon notice its reload. It goes
            // back to not launched and the count returns to 2.
            EngineHost.Step(90);
            pilon.Update();
            Assert.False(pilon.IsLaunched);
            Assert.Equal(2, weapon.ProjectilesOnPilons);
        }

        [Fact]
        public void RadiusDamageReachesThePlanesInsideTheRadiusAndNoneBeyond()
        {
            VehShip plane = ArmedPlane(out FireableObjects target);
            // Gives the re-registered "aim9" a damage radius of 100. The launcher is then pointed
            // at the new prefab.
            Projectile("aim9", 200f, true).GetComponent<WeapBullet>().RadiusDamageDistance = 100f;
            plane.SecondaryWeapons.Single().GetComponent<VehWeapon>().WeaponBullet = EngineHost.GetPrefab("aim9");
            FireableObjects near = null, far = null;
            EngineHost.Build(() =>
            {
                // Two extra planes, 50 and 150 units above the target, one inside the 100 radius
                // and one outside it. The first one built is kept as near and the second as far.
                foreach (float height in new[] { 50f, 150f })
                {
                    var other = new GameObject("Other").AddComponent<Player>();
                    other.gameObject.AddComponent<FireableObjects>();
                    other.gameObject.AddComponent<VehShip>();
                    other.transform.position = target.transform.position + new Vector3(0, height, 0);
                    if (near == null) near = other.GetComponent<FireableObjects>(); else far = other.GetComponent<FireableObjects>();
                }
            });

            plane._controlFireSecodary = true;
            EngineHost.Step();
            WeapBullet missile = Object.FindObjectOfType<WeapBullet>();
            Assert.True(EngineHost.StepUntil(() => !missile.gameObject.activeSelf, 5f));

            // The near plane, at half the radius, must lose between 45 and 55 of the 100 damage,
            // about half. The far plane and the firing plane must both stay at full health.
            Assert.InRange(near._health, 1000f - 100f * 0.55f, 1000f - 100f * 0.45f);
            Assert.Equal(1000f, far._health);
            Assert.Equal(1000f, plane._fireable._health);
        }

        /// <summary>
        /// Builds an enemy boat on the given root with 200 health, a kill reward and team 1. It is
        /// shared by the battle, patrol, training and survival tests.
        /// </summary>
        private static BoatAritifitialInteligence Boat(GameObject root)
        {
            root.AddComponent<Targetable>();
            root.AddComponent<FireableObjects>()._health = 200f;
            root.AddComponent<KillReward>();
            var boat = root.AddComponent<BoatAritifitialInteligence>();
            boat._team = 1;
            // Gives the boat an empty engine particle list and links its kill reward.
            boat._engineParticleSystems = new List<ParticleSystem>();
            boat._rewardFromKill = root.GetComponent<KillReward>();
            return boat;
        }

        [Fact]
        public void ABoatAttacksThePlayerWithItsTurretAndSunkPaysItsRewardOnce()
        {
            VehShip plane = ArmedPlane(out FireableObjects unused);
            GameObject shell = Projectile("shell", 200f, false);
            BoatAritifitialInteligence boat = null;
            TurretAritifitialInteligence turret = null;
            EngineHost.Build(() =>
            {
                boat = Boat(new GameObject("Boat"));
                boat.transform.position = new Vector3(0, 0, 300);
                // The turret reloads in 1 second and fires the unguided "shell" prefab. It is
                // added to the boat's turret list so the boat's AI controls it.
                turret = Scene.Part<RectTransform>(boat, "Turret").gameObject.AddComponent<TurretAritifitialInteligence>();
                turret._weapon = turret.gameObject.AddComponent<VehWeapon>();
                turret._weapon.WeaponBullet = shell;
                turret._weapon._reloadTimeMax = 1f;
                boat._turretList.Add(turret);
            });
            int paid = 0;
            RewardTracker.instance.OnEarnReward += reward => paid++;

            // The boat's attack is confirmed when any bullet fired from the turret's transform
            // appears within 5 seconds.
            Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<WeapBullet>().Any(b => b.VehicleTransform == turret.transform), 5f));
            var attack = Assert.IsType<AritifitialInteligenceAssigmentAttackTarget>(boat.GetCurrentAssigment());
            Assert.Same(plane.gameObject, attack.GetTarget().target.gameObject);

            // The boat has 200 health. The first 150 hit leaves 50 and it stays alive. The second
            // hit kills it.
            plane.NetworkDamageHim(boat.gameObject, 150f, "M4");
            Assert.False(boat.IsDead);
            plane.NetworkDamageHim(boat.gameObject, 150f, "M4");
            Assert.True(boat.IsDead);
            // A second reward call after the death must not pay again. After one step the boat is
            // destroyed and the handler has counted exactly one payment.
            boat.GetComponent<KillReward>().AddReward("M4", plane.gameObject, "300");
            EngineHost.Step();
            Assert.True(boat == null);
            Assert.Equal(1, paid);
        }

        [Fact]
        public void AMoveOrderCompletesAtItsPointAndThePatrolGoesOn()
        {
            BattleTests.EnterBattle();
            BoatAritifitialInteligence boat = null;
            EngineHost.Build(() => boat = Boat(new GameObject("Boat")));
            // An attack range of 0 keeps the boat on move orders, and a speed of 100 makes it
            // reach its point quickly.
            boat._attackRange = 0f;
            boat._speed = 100f;
            EngineHost.Step();
            var first = Assert.IsType<AritifitialInteligenceAssigmentMove>(boat.GetCurrentAssigment());

            Assert.True(EngineHost.StepUntil(() => first.GetCompleted(), 30f));
            // Allows the reach radius plus one frame of travel (100 / 60, about 1.7 units),
            // because the boat may overshoot during the frame in which it finishes.
            Assert.True(Vector3.Distance(boat.transform.position, first.GetDestiny()) <= boat._movementTargetReachRadius + boat._speed / 60f);
            // After the first order completes, the patrol must hand the boat a new move order.
            Assert.NotSame(first, boat.GetCurrentAssigment());
            Assert.IsType<AritifitialInteligenceAssigmentMove>(boat.GetCurrentAssigment());
        }

        [Fact]
        public void TheHqStaysWhereItWasBuilt()
        {
            BattleTests.EnterBattle();
            Stab hq = null;
            EngineHost.Build(() =>
            {
                hq = new GameObject("HQ").AddComponent<Stab>();
                hq.transform.position = new Vector3(600, 0, 900);
            });
            // The HQ is checked after 600 steps of battle updates to show it never moves from
            // where it was built.
            EngineHost.Step(600);

            Assert.Equal(new Vector3(600, 0, 900), hq.transform.position);
        }

        [Fact]
        public void ACruiserTakesDamageByItsRpcDiesHiddenAndComesBackAfterItsRespawnTime()
        {
            BattleTests.EnterBattle();
            VehicleAI cruiser = null;
            EngineHost.Build(() =>
            {
                cruiser = new GameObject("Cruiser").AddComponent<VehicleAI>();
                cruiser.gameObject.AddComponent<PhotonView>();
                cruiser.gameObject.AddComponent<FireableObjects>()._health = 1000;
                cruiser.MothershipWeapons = new List<VehicleAI.MothershipTurret>();
                cruiser.transform.position = new Vector3(600, 0, 900);
                // The hull has a renderer, a collider and a rigidbody. The deck has only a
                // collider, which shows that parts without a rigidbody are hidden too.
                Scene.Part<Renderer>(cruiser, "Hull").gameObject.AddComponent<Collider>().gameObject.AddComponent<Rigidbody>();
                Scene.Part<Collider>(cruiser, "Deck");
            });
            EngineHost.Step();
            Renderer hull = cruiser.GetComponentInChildren<Renderer>();
            Collider deck = cruiser.transform.Find("Deck").GetComponent<Collider>();

            // DamageVehicle takes 250 from 1000, leaving 750.
            cruiser.DamageVehicle(250);
            Assert.Equal(750, cruiser.Fireable._health);
            cruiser.Death();
            Assert.True(cruiser.ISDead());
            Assert.False(hull.enabled);
            Assert.False(deck.enabled, "a part with a collider and no rigidbody is hidden too");
            // Still dead after 4 seconds of steps and alive again after 2 more, so the respawn
            // time falls between those two checks. On respawn it must reappear between 100 and 120
            // units up.
            EngineHost.Step(60 * 4);
            Assert.True(cruiser.ISDead());
            EngineHost.Step(60 * 2);
            Assert.False(cruiser.ISDead());
            Assert.True(hull.enabled);
            Assert.True(deck.enabled);
            Assert.InRange(cruiser.transform.position.y, 100, 120);
        }

        [Fact]
        public void AnEnemyPlaneTurnsAfterThePlayerAndFires()
        {
            VehShip plane = BattleTests.EnterBattle();
            GameObject shell = Projectile("shell", 200f, false);
            AircraftAritifitialInteligence enemy = null;
            EngineHost.Build(() =>
            {
                enemy = new GameObject("Drone").AddComponent<AircraftAritifitialInteligence>();
                enemy.gameObject.AddComponent<Targetable>();
                enemy.gameObject.AddComponent<FireableObjects>();
                VehShip ship = enemy.gameObject.AddComponent<VehShip>();
                VehWeapon gun = Scene.Part<VehWeapon>(ship, "Gun");
                gun.WeaponBullet = shell;
                gun._bulletDamage = new[] { 10f, 10f };
                ship.PrimaryWeapons = new[] { gun.gameObject };
                // Team 3 makes the drone an enemy of the player. Its gun fires shells that do 10
                // damage.
                enemy._team = 3;
                enemy.transform.position = plane.transform.position + new Vector3(300, 0, 170);
            });
            // SetupVehicle is called after Build and before the first step, so the AI has its
            // vehicle and weapons when it picks an assignment.
            enemy.SetupVehicle();
            EngineHost.Step();

            var attack = Assert.IsType<AritifitialInteligenceAssigmentAttackTarget>(enemy.GetCurrentAssigment());
            Assert.Same(plane.gameObject, attack.GetTarget().target.gameObject);
            Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<WeapBullet>().Any(b => b.Vehicle == enemy.GetComponent<VehShip>()), 10f));
            // After firing, the drone's nose must point within 15 degrees of the line to the
            // player.
            Assert.True(Vector3.Angle(enemy.transform.forward, plane.transform.position - enemy.transform.position) < 15f);
        }

        [Fact]
        public void ASurvivalWaveSpawnsAfterTheCountdownAndTheNextWhenItIsCleared()
        {
            Text waveText = null;
            VehShip plane = BattleTests.EnterBattle("Survival", () =>
            {
                // The boat prefab gets a null turret slot, which the wave spawn must skip.
                GameObject boatPrefab = EngineHost.RegisterPrefab("EnemyBoat", go => Boat(go)._turretList.Add(null));
                GameObject planePrefab = EngineHost.RegisterPrefab("EnemyPlane", go =>
                {
                    go.AddComponent<Targetable>();
                    go.AddComponent<FireableObjects>();
                    go.AddComponent<VehShip>();
                    go.AddComponent<KillReward>();
                    go.AddComponent<AircraftAritifitialInteligence>()._rewardFromKill = go.GetComponent<KillReward>();
                });
                GameMode mode = Object.FindObjectOfType<GameMode>();
                // Survival mode is chosen through DefaulMode, and GameModeSurvival is added to the
                // existing GameMode object.
                mode.DefaulMode = RoundType.BB_SURVIVAL;
                var survival = mode.gameObject.AddComponent<GameModeSurvival>();
                Scene.Set(survival, "_damageSettings", ScriptableObject.CreateInstance<SurvDamageSettings>());
                // Boats count as 1 power and planes as 2.
                survival.Enemies = new List<SurvivalEnemies>
                {
                    new SurvivalEnemies { EnemyGameObject = boatPrefab, EnemyPower = 1 },
                    new SurvivalEnemies { EnemyGameObject = planePrefab, EnemyPower = 2 }
                };
                var ui = new GameObject("UiGameMode").AddComponent<UiGameMode>();
                ui.SurvivalRoot = Scene.Part<RectTransform>(ui, "Survival");
                waveText = ui.SurivalWaveText = Scene.Part<Text>(ui, "Wave");
                // Two water spawn points, at x = 0 and x = 300, let the test tell the two boats in
                // wave 1 apart by position.
                var water = Scene.Part<SpawnPoint>(Object.FindObjectOfType<SpawnPointSystem>(), "Water");
                water.Type = SpawnPointType.WATER;
                water.transform.position = new Vector3(0, 0, 900);
                var water2 = Scene.Part<SpawnPoint>(Object.FindObjectOfType<SpawnPointSystem>(), "Water2");
                water2.Type = SpawnPointType.WATER;
                water2.transform.position = new Vector3(300, 0, 900);
                new GameObject("Stats").AddComponent<StatisticTracker>();
            });

            // No enemy may exist during the first 6 seconds, and then two must appear within 2
            // seconds.
            EngineHost.Step(6 * 60);
            Assert.Empty(Object.FindObjectsOfType<AritifitialInteligence>());
            Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<AritifitialInteligence>().Length == 2, 2f));
            // Wave 1 has no plane of its power, so its plane's slot takes a boat; the boats' empty turret slot is skipped.
            Assert.Equal(new[] { 0f, 300f }, Object.FindObjectsOfType<BoatAritifitialInteligence>().Select(b => b.transform.position.x).OrderBy(x => x));
            Assert.Empty(Object.FindObjectsOfType<AircraftAritifitialInteligence>());

            foreach (AritifitialInteligence enemy in Object.FindObjectsOfType<AritifitialInteligence>())
            {
                // 5000 damage is far above a boat's 200 health, so every enemy dies in one hit.
                plane.NetworkDamageHim(enemy.gameObject, 5000f, "M4");
            }
            EngineHost.Step();
            Assert.Empty(Object.FindObjectsOfType<AritifitialInteligence>());
            // Clearing the wave stores 2 under "Survival" straight away. Wave 2 then spawns one
            // plane among its two enemies and shows the wave text.
            Assert.Equal(2, PlayerPrefsExtended.GetInt("Survival"));
            Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<AritifitialInteligence>().Length == 2, 3f));
            Assert.Single(Object.FindObjectsOfType<AircraftAritifitialInteligence>());
            Assert.True(waveText.gameObject.activeSelf);
        }

        [Fact]
        public void TheTrainingLandsThePlayerThenItsTasksCompleteInOrderAndTheBattleEnds()
        {
            Text tasks = null;
            Mothership carrier = null;
            NavigationPointWay way = null;
            BoatAritifitialInteligence warship = null;
            UiTurotial tutorial = null;
            VehShip plane = BattleTests.EnterBattle("Training", () =>
            {
                new GameObject("Leave").AddComponent<LeaveBattleBehaviour>();
                var list = new GameObject("Tasks").AddComponent<UiPlayerTaskList>();
                tasks = list._tasksText = Scene.Part<Text>(list, "Text");
                tutorial = new GameObject("Tutorial").AddComponent<UiTurotial>();
                // The tutorial pages are built in order, and the test expects page 0 ("TakeOff")
                // to show while the plane sits on the deck.
                tutorial._pages = new[] { "TakeOff", "Fly", "Attack" }.Select(p => Scene.Part<RectTransform>(tutorial, p).gameObject).ToArray();
                var hud = new GameObject("AircraftHud").AddComponent<UiPlayerAcircrafthud>();
                hud._missilesButton = Scene.Part<Button>(hud, "Missiles");
                carrier = new GameObject("Carrier").AddComponent<Mothership>();
                carrier.LandingPoint = Scene.Part<RectTransform>(carrier, "Deck");
                carrier.LandingPoint.position = new Vector3(0, 20, 0);
                var mission = new GameObject("Mission").AddComponent<MissionTraining>();
                mission._skat = carrier;
                mission._skatLandingPoint = carrier.LandingPoint;
                mission._way1 = way = new GameObject("Way").AddComponent<NavigationPointWay>();
                // Two nav points, 1000 and 2000 units ahead at height 300, in child order.
                for (int i = 1; i <= 2; i++) Scene.Part<RectTransform>(way, "Point" + i).position = new Vector3(0, 300, 1000 * i);
                mission._returnWay = new GameObject("Return").AddComponent<NavigationPointWay>();
                // The warship is built active, and the mission has to hide it until task 2 starts.
                warship = Boat(new GameObject("Warship"));
                warship.transform.position = new Vector3(0, 0, 3000);
                mission._trainingWarship.Add(warship);
            });
            Assert.False(warship.gameObject.activeSelf);
            // Entering training must place the plane on the carrier's landing point, already
            // landed.
            Assert.True(plane.GetLandingComplete());
            Assert.Equal(carrier.LandingPoint.position, plane.transform.position);

            EngineHost.Step(4 * 60);
            Assert.True(tutorial._pages[0].activeSelf);
            Assert.True(plane.GetLandingComplete());
            // Full afterburner must end the landing process within 1 second. One more step lets
            // the task list show task 1.
            plane.Vehicle_Control_Forsage(1);
            Assert.True(EngineHost.StepUntil(() => !plane.GetLandingProcess(), 1f));
            EngineHost.Step();
            Assert.Equal("[ ] Task1: Move to NAV-POINTS", tasks.text);
            Assert.True(plane._fireable.Invincible);

            // The children are copied into a list first, so the loop does not depend on live child
            // order while points are switched off.
            foreach (Transform point in way.transform.Cast<Transform>().ToList())
            {
                Assert.True(point.gameObject.activeSelf);
                // Placing the plane on a point and stepping once must switch that point off.
                plane.transform.position = point.position;
                EngineHost.Step();
                Assert.False(point.gameObject.activeSelf);
            }
            // After 3 seconds and 10 steps, task 1 is ticked, task 2 is listed and the warship has
            // been shown.
            EngineHost.Step(3 * 60 + 10);
            Assert.Equal("[x] Task1: Move to NAV-POINTS\n[ ] Task2: Destroy all enemy ships", tasks.text);
            Assert.True(warship.gameObject.activeSelf);

            // 500 damage destroys the 200-health warship. Both tasks are ticked after the wait,
            // and the battle then returns to the main menu.
            plane.NetworkDamageHim(warship.gameObject, 500f, "AIM-9");
            EngineHost.Step(6 * 60 + 30);
            Assert.Equal("[x] Task1: Move to NAV-POINTS\n[x] Task2: Destroy all enemy ships", tasks.text);
            Assert.True(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
        }

        [Fact]
        public void TheObjectiveMissionRunsItsObjectivesInOrderFadesAndLoadsTheNextScene()
        {
            Scene.Reset();
            EngineHost.RegisterScene("Mission2", () => { });
            GameObject actor = null, enemy = null;
            BB_Mission mission = null;
            // The scene builds a CameraBright with black and damage images for the fade, and two
            // objectives that share one actor with a 1 second delay each.
            EngineHost.RegisterScene("Mission1", () =>
            {
                var bright = new GameObject("Bright").AddComponent<CameraBright>();
                Scene.Set(bright, "_blackImg", Scene.Part<Image>(bright, "Black"));
                Scene.Set(bright, "_damageImg", Scene.Part<Image>(bright, "Damage"));
                actor = new GameObject("Actor");
                enemy = new GameObject("Enemy");
                var move = new GameObject("MoveTo").AddComponent<BB_Mission_MoveToPoint>();
                move.transform.position = new Vector3(0, 0, 1000);
                var destroy = new GameObject("Destroy").AddComponent<BB_Mission_DestroyObjects>();
                // The destroy objective tracks this one enemy object.
                destroy.killActors = new[] { enemy };
                foreach (BB_MissionObjectiveBase objective in new BB_MissionObjectiveBase[] { move, destroy })
                {
                    objective.Actor = actor;
                    objective.ActivateActors = new GameObject[0];
                    objective.delayTimer = 1f;
                }
                mission = new GameObject("Mission").AddComponent<BB_Mission>();
                mission.BB_MissionObjectives = new BB_MissionObjectiveBase[] { move, destroy };
                mission._nextMission = "Mission2";
            });
            SceneManager.LoadScene("Mission1");
            // After 10 steps only the first objective may be active.
            EngineHost.Step(10);
            Assert.True(mission.BB_MissionObjectives[0].IsActive());
            Assert.False(mission.BB_MissionObjectives[1].IsActive());

            // The actor is moved to 50 units short of the 1000-unit point, and the test expects
            // that to count as reached. After 90 steps the mission is on objective index 1.
            actor.transform.position = new Vector3(0, 0, 950);
            EngineHost.Step(90);
            Assert.Equal(1, mission.mCurrentObjective);
            Assert.True(mission.BB_MissionObjectives[1].IsActive());

            // Destroying the only kill actor completes the mission. The scene stays "Mission1"
            // until the fade finishes, and "Mission2" must be active within 2 seconds.
            Object.Destroy(enemy);
            EngineHost.Step(90);
            Assert.True(mission.isMissionCompleted);
            Assert.Equal("Mission1", SceneManager.GetActiveScene().name);
            Assert.True(EngineHost.StepUntil(() => SceneManager.GetActiveScene().name == "Mission2", 2f));
        }
    }
}
