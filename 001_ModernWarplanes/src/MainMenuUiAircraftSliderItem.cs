/*
 * One entry in the aircraft scroll list. Assigning Ship fills the name, icon, nation badge, icon
 * scale and background, then fetches the player's matching inventory item and shows its level. The
 * inventoryItem setter moves the onChanged subscription to the new item, so the level label
 * refreshes when that item changes. Select passes the entry to its menu, and OnSelected applies
 * the item through the scene's customizer.
 */
using System;
using JetBrains.Annotations;
using ModernWarplanes.Upgrades;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUiAircraftSliderItem : MainMenuUiScrollViewItem
{
    [HideInInspector]public MainMenuUiAircraftSliderMenu Menu;
    public Image _backgroundOfRect;
    public Image _nationImage;

    private BB_Item _ship;
    private InventoryItem _inventoryItem;

    public BB_Item Ship
    {
        get { return _ship; }
        // Every assignment runs OnShipLoaded; assigning null leaves the current display unchanged.
        set
        {
            _ship = value;
            OnShipLoaded();
        }
    }

    [CanBeNull]
    public InventoryItem inventoryItem
    {
        get { return _inventoryItem; }
        set
        {
            // Detaches from the previous item first, so the entry stops reacting to an item it no
            // longer shows.
            if (_inventoryItem != null)
            {
                _inventoryItem.onChanged -= ShowLevel;
            }
            _inventoryItem = value;
            if (_inventoryItem != null)
            {
                _inventoryItem.onChanged += ShowLevel;
            }
        }
    }

    public Nation Nation
    {
        set
        {
            if (value != null)
            {
                _nationImage.sprite = value.NationIco;
            }
        }
    }

    /// <summary>
    /// The handler is reattached on enable and detached on disable, so level updates stop while the
    /// entry is inactive.
    /// </summary>
    void OnEnable()
    {
        if (_inventoryItem != null)
        {
            _inventoryItem.onChanged += ShowLevel;
        }
    }

    void OnDisable()
    {
        if (inventoryItem != null)
        {
            inventoryItem.onChanged -= ShowLevel;
        }
    }

    private string GetName()
    {
        return (this.Ship._displayName);
    }

    private Sprite GetIco()
    {
        // Camouflage entries take their icon from the ItemShipCamouflage component instead of
        // _icon.
        if (this.Ship != null && this.Ship._itemClass == ItemClass.COLOR)
        {
            return this.Ship.gameObject.GetComponentSafe<ItemShipCamouflage>().CamoIcon;
        }
        return this.Ship._icon;
    }

    private void OnShipLoaded()
    {
        if (_ship == null)
        {
            return;
        }
        if (_ship._itemClass == ItemClass.COLOR)
        {
            _nationImage.gameObject.SetActive(false);
        }
        if (_ship._itemClass == ItemClass.COLOR || _ship._itemClass == ItemClass.ABILITY)
        {
            // Shrinks the icon by a factor of 1.8; for example, a scale of 1 becomes about 0.556.
            // Each call divides the current scale again.
            var abilityTransform = _icon.GetComponentSafe<RectTransform>();
            abilityTransform.localScale = abilityTransform.localScale / 1.8f;
        }

        if (_ship._unique == ItemUniqueType.COLLECTION)
        {
            _backgroundOfRect.color = Color.cyan;
        }      
        _text.text = GetName();
        _icon.sprite = GetIco();
        inventoryItem = BB_LodoutData.instance.inventory.GetPlayerItem(_ship.itemId);
        // A null item leaves the level text empty.
        ShowLevel(inventoryItem);
    }
       
    public void Select()
    {
        if (Menu == null)
        {
            return;
        }
        Menu.SelectScrollViewitem(this);
    }

    public void OnSelected()
    {
        var customizer = FindObjectOfType<BB_Customizer>();
        if (customizer == null)
        {
            // Throws when the scene has no BB_Customizer.
            throw new NullReferenceException("No customizer");
        }
        customizer.UseItemByDBX(Ship.itemId, string.Empty, true, false, true);
    }

    private void ShowLevel([CanBeNull]InventoryItem item)
    {
        // Entries without a level label skip all of this.
        if (_level == null)
        {
            return;
        }
        // Checked in order: no item gives empty text, a max-level item gives "MAX", and anything
        // else gives the number, so level 3 shows "3".
        if (item == null)
        {
            _level.text = string.Empty;
        }
        else if (UpgradesController.instance.IsMaxLevel(item))
        {
            _level.text = "MAX";
        }
        else
        {
            _level.text = item.level.ToString();
        }
    }
}
