/*
 * Shows a details overlay for an event shop item and compares its armor, damage and speed with the
 * player's current loadout. Init stores the item and its collaborators, and SetCurrentInfo fills
 * the equipped stat holders from the last-equipped entries. SetSlidersInfo then fills the
 * item-side holders by replacing only the slot the item belongs to, and it drives the three
 * sliders. Both passes look stats up in the definitions by id and by the level the player owns,
 * which defaults to 1. Buy either runs a caller-supplied action or asks the event controller to
 * buy, and then closes the screen through the Gui.
 */
using System;
using System.Collections.Generic;
using ModernWarplanes;
using ModernWarplanes.Definitions;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.UI;

public class IngameEventItemDetailsScreen : MonoBehaviour
{
    [SerializeField]
    private Text _caption;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private BonusSlider _armorSlider;

    [SerializeField]
    private BonusSlider _damageSlider;

    [SerializeField]
    private BonusSlider _speedSlider;

    [SerializeField]
    private Text _price;

    /// <summary>
    /// _item is the item being previewed. _ingameEventController is null when the screen comes from
    /// the callback form of Init, so Buy then relies on _onBuy.
    /// </summary>
    private IngameEventShopItem _item;
    private Gui _gui;
    private IngameEventController _ingameEventController;
    private BB_LastEquipBehaviour _lastEquip;
    /// <summary>
    /// The scene is searched on first use and the result is cached. Unity's null check on a
    /// destroyed object makes the getter search again.
    /// </summary>
    private BB_LastEquipBehaviour LastEquip
    {
        get
        {
            if (_lastEquip == null)
            {
                _lastEquip = FindObjectOfType<BB_LastEquipBehaviour>();
            }

            return _lastEquip;
        }
    }

    /// <summary>
    /// The _equipped* holders describe the current loadout, and the _item* holders describe the
    /// loadout as it would be with the item. The item side starts as separate instances, but
    /// SetSlidersInfo may assign the equipped holders to it.
    /// </summary>
    private MainMenuUiAircraftCharacteristics.PlaneData _equippedPlaneData = new MainMenuUiAircraftCharacteristics.PlaneData();
    private MainMenuUiAircraftCharacteristics.PlaneData _itemPlaneData = new MainMenuUiAircraftCharacteristics.PlaneData();
    private MainMenuUiAircraftCharacteristics.WeaponData _equippedPrimaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.WeaponData _itemPrimaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.WeaponData _equippedSecondaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.WeaponData _itemSecondaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.MaterialData _equippedMaterialData = new MainMenuUiAircraftCharacteristics.MaterialData();
    private MainMenuUiAircraftCharacteristics.MaterialData _itemMaterialData = new MainMenuUiAircraftCharacteristics.MaterialData();

    public void Init(IngameEventShopItem item, Gui gui, IngameEventController ingameEventController)
    {
        _item = item;
        _gui = gui;
        _ingameEventController = ingameEventController;
        _price.text = item.Price.ToString();
        // The order matters. SetCurrentInfo must fill the equipped holders first, because
        // SetSlidersInfo copies them into every slot the item does not replace.
        SetCurrentInfo();
        SetSlidersInfo();
    }

    /// <summary>
    /// Only the callback form of Init sets this. When it is set, Buy calls it instead of the event
    /// controller.
    /// </summary>
    private Action _onBuy;

    /// <summary>
    /// The special store's form: the item by id and its price; Buy calls onBuy.
    /// </summary>
    public void Init(Gui gui, string itemId, int price, CurrencyType currency, Action onBuy)
    {
        _onBuy = onBuy;
        // Wraps the id and price in a Ships-category shop item, so the shared Init path looks it
        // up in the loadout data like any event item.
        Init(new IngameEventShopItem { Category = PremiumRewardCategory.Ships, DbItemId = itemId, Price = price }, gui, null);
    }

    public void SetUiData(string caption, Sprite icon)
    {
        _caption.text = caption;
        _icon.sprite = icon;
    }

    /// <summary>
    /// Fills the item-side stats only for the slot that matches the item's class and copies the
    /// equipped stats into the other slots. The sliders then show the loadout with just that slot
    /// swapped; for example, a primary weapon changes only the cannon share of the damage total.
    /// </summary>
    private void SetSlidersInfo()
    {
        BB_LodoutData lodoutData = BB_LodoutData.instance;
        GameObject item = lodoutData.GetItemById(_item.DbItemId);

        // An id missing from the loadout data leaves the sliders untouched.
        if (item == null)
        {
            return;
        }

        BB_Item bbItem = SafeGetComponent.GetComponentSafe<BB_Item>(item);
        // The level is that of the player's own copy, or 1 when the item is not owned, so an
        // unowned item is previewed at level 1.
        int itemLvl = GetItemLvl(bbItem._dBidx);
        string itemId = bbItem._dBidx;

        switch (bbItem._itemClass)
        {
            case ItemClass.SHIP:

                PlaneInfo planeInfo = null;

                if (DefinitionsContainer.instance != null
                    && DefinitionsContainer.instance.data != null
                    && DefinitionsContainer.instance.data.planesData != null)
                {
                    // Both id and level must match. If no row matches, the item-side plane stats
                    // keep whatever values they already held.
                    planeInfo = DefinitionsContainer.instance.data.planesData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                }

                if (planeInfo != null)
                {
                    _itemPlaneData.armor = planeInfo.hp;
                    _itemPlaneData.speed = planeInfo.metricsSpeedMax;
                    _itemPlaneData.damage = planeInfo.showingDamage;
                }

                // The other slots stay as equipped, so only the hull stats differ between the two
                // sides.
                _itemMaterialData = _equippedMaterialData;
                _itemPrimaryData = _equippedPrimaryData;
                _itemSecondaryData = _equippedSecondaryData;

                break;
            case ItemClass.PRIMARYWEAPON:
                CannonInfo cannon = null;

                if (DefinitionsContainer.instance != null
                    && DefinitionsContainer.instance.data != null
                    && DefinitionsContainer.instance.data.cannonsData != null)
                {
                    cannon = DefinitionsContainer.instance.data.cannonsData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                }

                if (cannon != null)
                {
                    _itemPrimaryData.damage = cannon.showingDmg;
                }

                _itemMaterialData = _equippedMaterialData;
                _itemSecondaryData = _equippedSecondaryData;
                _itemPlaneData = _equippedPlaneData;

                break;
            case ItemClass.SECONDARYWEAPON:
                MissleInfo missle = null;

                if (DefinitionsContainer.instance != null
                    && DefinitionsContainer.instance.data != null
                    && DefinitionsContainer.instance.data.misslesData != null)
                {
                    missle = DefinitionsContainer.instance.data.misslesData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                }

                if (missle != null)
                {
                    _itemSecondaryData.damage = missle.showingDmg;
                }

                _itemMaterialData = _equippedMaterialData;
                _itemPrimaryData = _equippedPrimaryData;
                _itemPlaneData = _equippedPlaneData;

                break;
            case ItemClass.COLOR:
                CamouflageInfo camouflage = null;

                if (DefinitionsContainer.instance != null
                    && DefinitionsContainer.instance.data != null
                    && DefinitionsContainer.instance.data.camouflageData != null)
                {
                    camouflage = DefinitionsContainer.instance.data.camouflageData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                }

                if (camouflage != null)
                {
                    _itemMaterialData.armorMultiplier = camouflage.armor;
                    _itemMaterialData.damageMultiplier = camouflage.damage;
                    _itemMaterialData.speedMultiplier = camouflage.speed;
                }

                _itemPrimaryData = _equippedPrimaryData;
                _itemSecondaryData = _equippedSecondaryData;
                _itemPlaneData = _equippedPlaneData;

                break;
            // Other item classes are only logged. The item-side holders keep their previous
            // contents, but the sliders are still refreshed below.
            default:
                Debug.Log("Not supported");
                break;
        }

        // Each slider gets its range first, then the item-side value and a colour that compares it
        // with the equipped value.
        SetSlidersLimits();
        UpdateArmorSlider();
        UpdateDamageSlider();
        UpdateSpeedSlider();
    }

    /// <summary>
    /// Sets sliders range from the definition limits
    /// </summary>
    private void SetSlidersLimits()
    {
        // Without limits, the sliders keep their previous ranges.
        if (DefinitionsContainer.instance == null
            || DefinitionsContainer.instance.data == null 
            || DefinitionsContainer.instance.data.limits == null)
        {
            return;
        }

        // Entry 0 supplies every minimum and entry 1 every maximum. The damage range sums cannon,
        // missile and plane damage to match the total built in UpdateDamageSlider; for example,
        // minima 10, 20 and 30 give a minimum of 60.
        List<Limits> limits = DefinitionsContainer.instance.data.limits;

        _armorSlider._slider.minValue = limits[0].hp;
        _armorSlider._slider.maxValue = limits[1].hp;

        _damageSlider._slider.minValue = limits[0].cannonDmg + limits[0].missileDmg + limits[0].planeDamage;
        _damageSlider._slider.maxValue = limits[1].cannonDmg + limits[1].missileDmg + limits[1].planeDamage;

        _speedSlider._slider.minValue = limits[0].speed;
        _speedSlider._slider.maxValue = limits[1].speed;
    }

    /// <summary>
    /// Walks each last-equipped entry and fills the equipped holder for its ItemType;
    /// SetSlidersInfo switches on ItemClass instead. A later entry of the same type overwrites an
    /// earlier one, and an entry with no matching definition leaves its holder unchanged.
    /// </summary>
    private void SetCurrentInfo()
    {
        foreach (var currentItem in LastEquip._lastEquip)
        {
            int itemLvl = GetItemLvl(currentItem._value);
            string itemId = currentItem._value;

            switch (currentItem.Type)
            {
                case ItemType.SHIP:
                    PlaneInfo planeInfo = null;

                    if (DefinitionsContainer.instance != null
                        && DefinitionsContainer.instance.data != null
                        && DefinitionsContainer.instance.data.planesData != null)
                    {
                        planeInfo = DefinitionsContainer.instance.data.planesData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                    }

                    if (planeInfo != null)
                    {
                        _equippedPlaneData.armor = planeInfo.hp;
                        _equippedPlaneData.speed = planeInfo.metricsSpeedMax;
                        _equippedPlaneData.damage = planeInfo.showingDamage;
                    }
                    break;
                case ItemType.PRIMARYGUN:
                    CannonInfo cannon = null;

                    if (DefinitionsContainer.instance != null
                        && DefinitionsContainer.instance.data != null
                        && DefinitionsContainer.instance.data.cannonsData != null)
                    {
                        cannon = DefinitionsContainer.instance.data.cannonsData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                    }

                    if (cannon != null)
                    {
                        _equippedPrimaryData.damage = cannon.showingDmg;
                    }
                    break;
                case ItemType.SECONDARYGUN:
                    MissleInfo missle = null;

                    if (DefinitionsContainer.instance != null
                        && DefinitionsContainer.instance.data != null
                        && DefinitionsContainer.instance.data.misslesData != null)
                    {
                        missle = DefinitionsContainer.instance.data.misslesData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                    }

                    if (missle != null)
                    {
                        _equippedSecondaryData.damage = missle.showingDmg;
                    }
                    break;
                case ItemType.COLOR:
                    CamouflageInfo camouflage = null;

                    if (DefinitionsContainer.instance != null
                        && DefinitionsContainer.instance.data != null
                        && DefinitionsContainer.instance.data.camouflageData != null)
                    {
                        camouflage = DefinitionsContainer.instance.data.camouflageData.Find(x => { return x.id == itemId && x.level == itemLvl; });
                    }

                    if (camouflage != null)
                    {
                        _equippedMaterialData.armorMultiplier = camouflage.armor;
                        _equippedMaterialData.damageMultiplier = camouflage.damage;
                        _equippedMaterialData.speedMultiplier = camouflage.speed;
                    }
                    break;
                default:
                    Debug.Log("Not supported");
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the level of the player's inventory copy of the id. It returns 1 when the loadout
    /// data, its inventory or the player's copy is absent.
    /// </summary>
    private int GetItemLvl(string id)
    {
        int itemLvl = 1;

        if (BB_LodoutData.instance == null || BB_LodoutData.instance.inventory == null)
        {
            return itemLvl;
        }

        InventoryItem invItem = BB_LodoutData.instance.inventory.GetPlayerItem(id);

        if (invItem != null)
        {  
            itemLvl = (int)invItem.level;
        }

        return itemLvl;
    }

    /// <summary>
    /// The material multiplier is a bonus added to 100 and then divided by 100. For example, armor
    /// 500 with a multiplier of 100 shows 500 × 2 = 1000, and a multiplier of 0 leaves the armor
    /// unchanged.
    /// </summary>
    private void UpdateArmorSlider()
    {
        float armorMultiplier = (100 + _itemMaterialData.armorMultiplier) / 100;

        _armorSlider.Value = Mathf.Round(_itemPlaneData.armor * armorMultiplier);

        // The positive test runs first, so a higher base armor shows the positive colour even when
        // the camouflage multiplier is lower. The default colour appears only when neither value
        // differs.
        if (_itemPlaneData.armor > _equippedPlaneData.armor || _itemMaterialData.armorMultiplier > _equippedMaterialData.armorMultiplier)
        {
            _armorSlider.UsePositiveColor();
        }
        else if (_itemPlaneData.armor < _equippedPlaneData.armor || _itemMaterialData.armorMultiplier < _equippedMaterialData.armorMultiplier)
        {
            _armorSlider.UseNegativeColor();
        }
        else
        {
            _armorSlider.UseDefaultColor();
        }
    }

    private void UpdateDamageSlider()
    {
        float damageMultiplier = (100 + _itemMaterialData.damageMultiplier) / 100;
        // Each side's damage is the sum of primary, secondary and plane damage. For example, item
        // 40+60+100 = 200 against equipped 30+60+100 = 190 gives the positive colour. The colour
        // compares unscaled totals, and only the displayed item value is scaled.
        float itemDamage = _itemPrimaryData.damage + _itemSecondaryData.damage + _itemPlaneData.damage;
        float currentDamage = _equippedPrimaryData.damage + _equippedSecondaryData.damage + _equippedPlaneData.damage;
        _damageSlider.Value = Mathf.Round(itemDamage * damageMultiplier);

        if (itemDamage > currentDamage || _itemMaterialData.damageMultiplier > _equippedMaterialData.damageMultiplier)
        {
            _damageSlider.UsePositiveColor();
        }
        else if (itemDamage < currentDamage || _itemMaterialData.damageMultiplier < _equippedMaterialData.damageMultiplier)
        {
            _damageSlider.UseNegativeColor();
        }
        else
        {
            _damageSlider.UseDefaultColor();
        }
    }

    private void UpdateSpeedSlider()
    {
        // Uses the same percentage-bonus scheme as armor, applied to the plane's maximum speed.
        float speedMultiplier = (100 + _itemMaterialData.speedMultiplier) / 100;

        _speedSlider.Value = Mathf.Round(_itemPlaneData.speed * speedMultiplier);

        if (_itemPlaneData.speed > _equippedPlaneData.speed || _itemMaterialData.speedMultiplier > _equippedMaterialData.speedMultiplier)
        {
            _speedSlider.UsePositiveColor();
        }
        else if (_itemPlaneData.speed < _equippedPlaneData.speed || _itemMaterialData.speedMultiplier < _equippedMaterialData.speedMultiplier)
        {
            _speedSlider.UseNegativeColor();
        }
        else
        {
            _speedSlider.UseDefaultColor();
        }
    }

    /// <summary>
    /// A caller-supplied action takes precedence over the event controller. In both cases, the
    /// screen closes right after the call returns.
    /// </summary>
    public void Buy()
    {
        if (_onBuy != null) _onBuy();
        else _ingameEventController.RequestBuyItem(_item);
        _gui.Close(gameObject);
    }

    /// <summary>
    /// Closes without buying. Init must have run so that _gui is set.
    /// </summary>
    public void Close()
    {
        _gui.Close(gameObject);
    }
}
