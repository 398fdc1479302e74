/*
 * Tests the loadout and inventory, item changes on the hangar plane, item icons, the hangar camera
 * and the follow camera. Item registers a BB_Item prefab under its id with an icon sprite named
 * after it. Model adds an inactive child named after an item id, which the plane is expected to
 * switch on when that item is mounted. Loadout builds BB_LodoutData with an inventory that always
 * owns the F-16 and M4 items. Tests that depend on saved state start with Scene.Boot, and the
 * others with Scene.Reset.
 */
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ItemsTests
    {
        /// <summary>An item prefab as the loadout lists it.</summary>
        private static GameObject Item(string id, ItemClass itemClass, string className)
        {
            // The prefab is registered under the item id, and its icon sprite is named id plus
            // "_icon" for the colour test.
            return EngineHost.RegisterPrefab(id, go =>
            {
                BB_Item item = go.AddComponent<BB_Item>();
                item._dBidx = id;
                item._itemClass = itemClass;
                item._class = className;
                item._icon = new Sprite { name = id + "_icon" };
            });
        }

        /// <summary>A model of the plane, named after its item, hidden until mounted.</summary>
        private static GameObject Model(VehShip plane, string itemId)
        {
            // The name must equal the item id; the plane's children are matched to items by that
            // name.
            var model = new GameObject(itemId);
            model.transform.SetParent(plane.transform);
            model.SetActive(false);
            return model;
        }

        private static BB_LodoutData Loadout(params GameObject[] items)
        {
            BB_LodoutData data = null;
            EngineHost.Build(() =>
            {
                data = new GameObject("Loadout").AddComponent<BB_LodoutData>();
                data.Items = items;
                // These two ids count as owned without any purchase, while item_su37 is left out
                // so the ownership tests see it as unowned.
                data.gameObject.AddComponent<BlackBirdPlayerInventory>()._alwaysHaveItems = new List<string> { "item_f16", "item_h_m4" };
            });
            return data;
        }

        [Fact]
        public void LoadoutIsKeptAcrossScenesAndTheLastEquipIsSavedAndReadBack()
        {
            Scene.Boot();
            GameObject f16 = Item("item_f16", ItemClass.SHIP, "Ship"), gun = Item("item_h_m4", ItemClass.PRIMARYWEAPON, "PrimaryWeapon");
            BB_LodoutData data = Loadout(f16, gun);
            var changed = new List<ItemClass>();
            data.onEquipLoaded = () => { };
            // Set through reflection. The list records each ItemClass announced by a Save call, in
            // order.
            typeof(BB_LodoutData).GetProperty("onEquipChanged").SetValue(data, (System.Action<ItemClass>)changed.Add);
            data.SaveShip(f16);
            data.SavePrimaryWeapon(gun);
            Assert.Equal(new[] { ItemClass.SHIP, ItemClass.PRIMARYWEAPON }, changed);

            // Loading MainMenu builds a second loadout there. The first instance must stay
            // BB_LodoutData.instance, keep its ship, and record the new scene name.
            EngineHost.RegisterScene("MainMenu", () => Loadout());
            SceneManager.LoadScene("MainMenu");
            // Two frames let the scene load complete.
            EngineHost.Step(2);
            Assert.Same(data, BB_LodoutData.instance);
            Assert.Same(f16, BB_LodoutData.instance.ship);
            Assert.Equal("MainMenu", data.sceneName);

            BB_LastEquipBehaviour lastEquip = null;
            EngineHost.Build(() =>
            {
                lastEquip = data.gameObject.AddComponent<BB_LastEquipBehaviour>();
                lastEquip._lastEquip = new List<LastEquipItem> { new LastEquipItem { Type = ItemType.SHIP }, new LastEquipItem { Type = ItemType.PRIMARYGUN } };
            });
            // Nothing has been loaded into the entries yet, so CheckAllEmpty is true before
            // SaveAll.
            Assert.True(lastEquip.CheckAllEmpty());
            lastEquip.SaveAll();
            // The key is "LASTEQUIP_TYPE" followed by the item type, and holds the id of the item
            // currently equipped.
            Assert.Equal("item_f16", PlayerPrefsExtended.GetString("LASTEQUIP_TYPESHIP"));

            // A fresh entry reads the primary gun back from what SaveAll wrote.
            var next = new LastEquipItem { Type = ItemType.PRIMARYGUN };
            next.Load();
            Assert.Equal("item_h_m4", next._value);
        }

        [Fact]
        public void AnOwnedItemsLevelIsReadChangedAndSaved()
        {
            Scene.Boot();
            BB_LodoutData data = Loadout(Item("item_f16", ItemClass.SHIP, "Ship"), Item("item_su37", ItemClass.SHIP, "Ship"), Item("item_h_m4", ItemClass.PRIMARYWEAPON, "PrimaryWeapon"));
            BlackBirdPlayerInventory inventory = data.inventory;

            Assert.Null(inventory.GetPlayerItem("item_su37"));
            // Granting through PropertyModule, resolved from the DI container, makes the ship an
            // owned item at level 1. The count is then 3: the two always-owned items plus this
            // one.
            ContainerHolder.Container.Resolve<PropertyModule>().AddProperty("item_su37");
            InventoryItem su37 = inventory.GetPlayerItem("item_su37");
            Assert.Equal(1, (int)su37.level);
            Assert.Equal(3, inventory.GetAllPlayerItems().Count);

            int heard = 0;
            // onChanged passes the item, so the handler sees the new level once SetLevel runs.
            su37.onChanged += item => heard = item.level;
            su37.SetLevel(2);
            inventory.SaveAllPlayerItems();
            Assert.Equal(2, heard);

            // A newly made inventory reads the saved level back.
            BlackBirdPlayerInventory reloaded = Scene.Make<BlackBirdPlayerInventory>();
            Assert.Equal(2, (int)reloaded.GetPlayerItem("item_su37").level);
        }

        [Fact]
        public void AnItemNotOwnedBlocksTheBattle()
        {
            Scene.Boot();
            GameObject su37 = Item("item_su37", ItemClass.SHIP, "Ship");
            BB_LodoutData data = Loadout(Item("item_f16", ItemClass.SHIP, "Ship"), su37);

            Assert.False(data.inventory.HaveItem("item_su37"));
            // Saving an unowned ship is accepted, but CanStartBattle then refuses until an owned
            // ship is chosen.
            data.SaveShip(su37);
            Assert.False(data.CanStartBattle());
            data.SaveShip(data.GetItemById("item_f16"));
            Assert.True(data.CanStartBattle());
        }

        [Fact]
        public void TheHangarPlaneTakesTheChosenShipWeaponAndColour()
        {
            Scene.Reset();
            GameObject f16 = Item("item_f16", ItemClass.SHIP, "Ship"), su37 = Item("item_su37", ItemClass.SHIP, "Ship");
            GameObject gunA = Item("item_h_m4", ItemClass.PRIMARYWEAPON, "PrimaryWeapon"), gunB = Item("item_h_gau16", ItemClass.PRIMARYWEAPON, "PrimaryWeapon");
            var texture = new Texture2D(8, 8);
            GameObject paint = EngineHost.RegisterPrefab("item_color1", go =>
            {
                go.AddComponent<BB_Item>()._dBidx = "item_color1";
                // The paint item carries a camouflage texture, which the test compares by
                // reference on the mounted ship's material.
                go.AddComponent<ItemShipCamouflage>().Camouflage.Texture = texture;
            });
            VehShip plane = null;
            GameObject f16Model = null, su37Model = null, gunAModel = null, gunBLeft = null, gunBRight = null;
            EngineHost.Build(() =>
            {
                plane = new GameObject("Falcon").AddComponent<VehShip>();
                f16Model = Model(plane, "item_f16");
                f16Model.AddComponent<Ship>()._shipDisplayName = "F-16";
                su37Model = Model(plane, "item_su37");
                su37Model.AddComponent<Ship>()._shipDisplayName = "Su-37";
                // Only the Su-37 model has a renderer, so the paint can be checked on it.
                su37Model.AddComponent<MeshRenderer>();
                gunAModel = Model(plane, "item_h_m4");
                // Two children share the gun id; both are mounted and listed as PrimaryWeapons,
                // left then right.
                gunBLeft = Model(plane, "item_h_gau16");
                gunBRight = Model(plane, "item_h_gau16");
            });
            var heard = new List<string>();
            plane.onItemChanged += (itemClass, id) => heard.Add(itemClass + " " + id);

            plane.Vehicle_ChangeShip(f16, "item_f16");
            plane.Vehicle_ChangeShip(su37, "item_su37");
            plane.Vehicle_ChangePrimaryWeapon(gunA);
            plane.Vehicle_ChangePrimaryWeapon(gunB);
            plane.Vehicle_ChangeMaterial(paint);
            // A trap change is reported as ABILITY with the info's id.
            plane.Vehicle_ChangeTrap(new VehShip.ItemInfo("ikLights", "ikLights"));

            Assert.Equal("Su-37", plane._ship._shipDisplayName);
            Assert.False(f16Model.activeSelf);
            Assert.True(su37Model.activeSelf);
            Assert.False(gunAModel.activeSelf);
            Assert.Equal(new[] { gunBLeft, gunBRight }, plane.PrimaryWeapons);
            Assert.True(gunBRight.activeSelf);
            Assert.Same(texture, su37Model.GetComponent<MeshRenderer>().material.mainTexture);
            // Each change raises onItemChanged once with its ItemClass and id, in call order.
            Assert.Equal(new[] { "SHIP item_f16", "SHIP item_su37", "PRIMARYWEAPON item_h_m4", "PRIMARYWEAPON item_h_gau16", "COLOR item_color1", "ABILITY ikLights" }, heard);
        }

        [Fact]
        public void AColourItemWithoutCamouflageShowsItsOwnIcon()
        {
            Scene.Reset();
            GameObject paint = Item("item_color2", ItemClass.COLOR, "Color");
            // A camouflage component with no texture set makes GetIcon return the item's own icon
            // sprite.
            paint.AddComponent<ItemShipCamouflage>();

            Assert.Equal("item_color2_icon", paint.GetComponent<BB_Item>().GetIcon().name);
        }

        [Fact]
        public void TheHangarCameraHoldsItsViewsAndQTogglesTheFreeOrbit()
        {
            Scene.Reset();
            Camera camera = null;
            BB_LodoutCamera hangarCamera = null;
            Transform center = null, standard = null, missiles = null;
            EngineHost.Build(() =>
            {
                camera = new GameObject("Main Camera").AddComponent<Camera>();
                camera.tag = "MainCamera";
                // The camera relies on these objects being present in the scene.
                new GameObject("Operator").AddComponent<BB_RequestOperator>();
                new GameObject("Audio").AddComponent<BB_AudioSys>();
                new GameObject("Hangar").AddComponent<Hangar>();
                center = new GameObject("Center").transform;
                standard = new GameObject("Std").transform;
                standard.position = new Vector3(0, 2, -10);
                missiles = new GameObject("Mss").transform;
                missiles.position = new Vector3(3, 1, 2);
                hangarCamera = new GameObject("HangarCamera").AddComponent<BB_LodoutCamera>();
                hangarCamera.LDCenterTf = center;
                hangarCamera.LDCameraStdTf = standard;
                hangarCamera.LDCameraMssTf = missiles;
                hangarCamera.LDCameraMssLook = center;
                hangarCamera.SwitchSound = new AudioClip { name = "switch", length = 0.5f };
            });

            // After 120 frames the camera has reached the standard view, where the center object
            // is turned by a non-zero yaw.
            EngineHost.Step(120);
            Assert.True(Vector3.Distance(camera.transform.position, standard.position) < 0.1f);
            Assert.NotEqual(0f, center.eulerAngles.y);

            // The missile view moves the camera to its point, narrows the field of view to 20 and
            // returns the center's yaw to 0.
            hangarCamera.SetCameraLookMode(BB_LodoutCamera.LOOK_MISSILES);
            EngineHost.Step(600);
            Assert.True(Vector3.Distance(camera.transform.position, missiles.position) < 0.1f);
            Assert.Equal(20f, camera.fieldOfView, 0);
            Assert.Equal(0f, center.eulerAngles.y, 3);

            // Pressing Q plays the switch sound, seen as an object named "Sound switch", and
            // starts the free orbit. There the field of view is 60 and the camera stays at the
            // configured distance from the center.
            Input.Pressed.Add(KeyCode.Q);
            EngineHost.Step();
            Assert.NotNull(GameObject.Find("Sound switch"));
            EngineHost.Step(600);
            Assert.Equal(60f, camera.fieldOfView, 0);
            Assert.Equal(hangarCamera.distance, Vector3.Distance(camera.transform.position, center.position), 0);
        }
    
        [Fact]
        public void TheFollowCameraFollowsThePlaneAndTheRepeatImpulseShakesIt()
        {
            Scene.Reset();
            CameraControl follow = null;
            VehShip plane = null;
            Transform cameraObject = null;
            EngineHost.Build(() =>
            {
                Camera main = new GameObject("Main Camera").AddComponent<Camera>();
                main.tag = "MainCamera";
                cameraObject = main.transform;
                plane = new GameObject("Falcon").AddComponent<VehShip>();
                follow = new GameObject("CameraRig").AddComponent<CameraControl>();
                follow.CameraObject = cameraObject;
                follow.ObjectPrefab = plane.gameObject;
                follow.MoveEffects = new List<GameObject>();
                follow.RepeatImpulse = true;
            });
            // The plane is moved after it is assigned, so the camera must follow a moving target.
            follow.AssignToObject(plane.transform, false);
            plane.transform.position = new Vector3(0, 100, 50);
            // RepeatImpulse is expected to keep re-applying the shake.
            follow.CameraShaker.Shake(CameraShaker.ShakePower.low, CameraShaker.ShakeTime.none);

            float shake = 0f;
            for (int frame = 0; frame < 300; frame++)
            {
                EngineHost.Step();
                // Records the largest gap between the camera's and the plane's forward directions
                // over 300 frames, as evidence that a shake occurred.
                shake = Mathf.Max(shake, (cameraObject.forward - plane.transform.forward).magnitude);
            }

            Assert.Same(follow, plane.cameraControl);
            Assert.True(Vector3.Distance(cameraObject.position, plane.transform.position) < 0.5f);
            Assert.True(shake > 0.001f);
        }
    }
}
