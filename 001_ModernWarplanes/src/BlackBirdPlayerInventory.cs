using System.Collections.Generic;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

/// <summary>
/// The player's items over the shared-logic profile: an item is owned when the profile holds its
/// property, or when every player always has it; its level is saved in the profile's prefs under
/// the inventory level key.
/// </summary>
public class BlackBirdPlayerInventory : MonoBehaviour
{
    public List<string> _alwaysHaveItems = new List<string>();

    private readonly Dictionary<string, InventoryItem> _items = new Dictionary<string, InventoryItem>();

    public bool HaveItem(string id)
    {
        return _alwaysHaveItems.Contains(id) || ContainerHolder.Container.Resolve<PropertyModule>().HasProperty(id);
    }

    /// <summary>
    /// The owned item with its level; null when the item is not owned.
    /// </summary>
    public InventoryItem GetPlayerItem(string id)
    {
        if (string.IsNullOrEmpty(id) || !HaveItem(id))
        {
            return null;
        }
        InventoryItem item;
        if (!_items.TryGetValue(id, out item))
        {
            item = new InventoryItem(id, PlayerPrefsExtended.GetInt(SharedLogicCore.INVENTORY_ITEM_LEVEL + id, 1));
            _items[id] = item;
        }
        return item;
    }

    /// <summary>
    /// Every owned item among the loadout's items.
    /// </summary>
    public List<InventoryItem> GetAllPlayerItems()
    {
        var items = new List<InventoryItem>();
        foreach (GameObject itemObject in BB_LodoutData.instance.Items)
        {
            InventoryItem item = GetPlayerItem(itemObject.GetComponentSafe<BB_Item>().itemId);
            if (item != null)
            {
                items.Add(item);
            }
        }
        return items;
    }

    public void SaveAllPlayerItems()
    {
        foreach (InventoryItem item in _items.Values)
        {
            PlayerPrefsExtended.SetInt(SharedLogicCore.INVENTORY_ITEM_LEVEL + item._id, item.level);
        }
    }
}
