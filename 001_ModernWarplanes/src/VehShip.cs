using System;
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using UnityEngine;

/// <summary>
/// The player's plane. It carries a model of every part it can take, each named after its item:
/// changing a part shows the models named after the new item, hides the ones it replaces, and
/// tells the listeners.
/// </summary>
public class VehShip : MonoBehaviour
{
    /// <summary>
    /// An item as it travels with the plane: the model's name, the item id and its level.
    /// </summary>
    [MessagePackObject(false)]
    public class ItemInfo
    {
        [Key(0)] public string name;
        [Key(1)] public string itemId;
        [Key(2)] public int level;

        public ItemInfo()
        {
        }

        public ItemInfo(string name, string itemId, int level = 1)
        {
            this.name = name;
            this.itemId = itemId;
            this.level = level;
        }
    }

    /// <summary>
    /// The loadout a spawned plane is made with.
    /// </summary>
    [MessagePackObject(false)]
    public class VehShipInstantiationData
    {
        [Key(0)] public ItemInfo plane;
        [Key(1)] public ItemInfo primary;
        [Key(2)] public ItemInfo secondary;
        [Key(3)] public ItemInfo planeMaterial;
        [Key(4)] public ItemInfo trap;
    }

    /// <summary>
    /// Set on the plane the local player flies.
    /// </summary>
    public bool _isGlobalPlayer;

    public Ship _ship;
    public GameObject[] PrimaryWeapons = new GameObject[0];
    public GameObject[] SecondaryWeapons = new GameObject[0];
    public ItemInfo MaterialItem;
    public ItemInfo TrapItem;
    public Transform CameraAnimarionRoot;

    /// <summary>
    /// The follow camera of this plane; it is moved after the plane each frame.
    /// </summary>
    public CameraControl cameraControl;

    public Action<ItemClass, string> onItemChanged;

    public IEnumerable<GameObject> GetPrimaryWeapons()
    {
        return PrimaryWeapons;
    }

    public IEnumerable<GameObject> GetSecondaryWeapons()
    {
        return SecondaryWeapons;
    }

    public void Vehicle_ChangeShip(GameObject item, string shipName)
    {
        GameObject[] models = Mount(_ship != null ? new[] { _ship.gameObject } : new GameObject[0], item);
        _ship = models.Length > 0 ? models[0].GetComponentSafe<Ship>() : null;
        ItemChanged(ItemClass.SHIP, item);
    }

    public void Vehicle_ChangePrimaryWeapon(GameObject item)
    {
        PrimaryWeapons = Mount(PrimaryWeapons, item);
        ItemChanged(ItemClass.PRIMARYWEAPON, item);
    }

    public void Vehicle_ChangeSecondaryWeapon(GameObject item)
    {
        SecondaryWeapons = Mount(SecondaryWeapons, item);
        ItemChanged(ItemClass.SECONDARYWEAPON, item);
    }

    /// <summary>
    /// Paints the plane with the colour item's camouflage.
    /// </summary>
    public void Vehicle_ChangeMaterial(GameObject item)
    {
        Texture texture = item.GetComponentSafe<ItemShipCamouflage>().Camouflage.Texture;
        if (_ship != null)
        {
            foreach (Renderer renderer in _ship.GetComponentsInChildren<Renderer>(true))
            {
                renderer.material.mainTexture = texture;
            }
        }
        ItemChanged(ItemClass.COLOR, item);
    }

    /// <summary>
    /// Keeps the colour item as it is sent to the other players.
    /// </summary>
    public void Vehicle_ChangeMaterial_MP(ItemInfo info)
    {
        MaterialItem = info;
    }

    public void Vehicle_ChangeTrap(ItemInfo info)
    {
        TrapItem = info;
        if (onItemChanged != null)
        {
            onItemChanged(ItemClass.ABILITY, info.itemId);
        }
    }

    private GameObject[] Mount(GameObject[] mounted, GameObject item)
    {
        foreach (GameObject old in mounted)
        {
            if (old != null)
            {
                old.SetActive(false);
            }
        }
        GameObject[] models = GetComponentsInChildren<Transform>(true).Where(t => t != transform && t.name == item.name).Select(t => t.gameObject).ToArray();
        foreach (GameObject model in models)
        {
            model.SetActive(true);
        }
        return models;
    }

    private void ItemChanged(ItemClass itemClass, GameObject item)
    {
        if (onItemChanged != null)
        {
            onItemChanged(itemClass, item.GetComponentSafe<BB_Item>().itemId);
        }
    }

    void LateUpdate()
    {
        if (cameraControl != null)
        {
            cameraControl.CameraTranslateUpdate();
        }
    }
}
