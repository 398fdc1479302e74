using System;
using UnityEngine;
using JsonFx;

public enum ItemClass
{
    SHIP,
    PRIMARYWEAPON,
    SECONDARYWEAPON,
    ABILITY,
    COLOR
}
//эти параметры делают более уникальной модель в зависимости от class-а итема (1 - стандарт, 2 - имба, 3 - уникально-имба)

public enum ItemUniqueType
{
    STANDARD,
    SE,
    COLLECTION
}

// Базовый класс итема в закрытом мире.
// Моделька + компоненты по желанию (иконка классов и т.п).
[AddComponentMenu("Black Bird/Game/BB_Item")]
public class BB_Item : MonoBehaviour
{
    public ItemClass _itemClass;
	public String _displayName;

    [Header("Uniques tupe")]
    public ItemUniqueType _unique;

    [Header("Icon")]
    public Sprite _icon;

    public bool _hiddenEffect;

    public String _class = "Class";

    public NationType _nation = NationType.AMERICAN;

    [Header("Text")]
    public String _name = "ItemName";
    public String _description = "<Item Description>";

    // Эти параметры отвечают за полное соответствие объекту базы данных
    // ID  объекта в базе
    public String _dBidx = "idx";
    // Строка параметров, из которых состоит объект для продажи
    public String _dBsmx = "smx";

    public string packageId
    {
        get
        {
            // The store package id is the billing prefix followed by the database index.
            return BillingManager.instance.userPurchasePrefix + _dBidx;
        }
    }

    /// <summary>
    /// The item id is the database index _dBidx, which is what inventory and the saved loadout use.
    /// </summary>
    public string itemId
    {
        get
        {
            return _dBidx;
        }
    }

    public String GetItemName()
    {
        return this._name;
    }

    public Sprite GetIcon()
    {
        Sprite icon = this._icon;

        // A paint item takes its icon from ItemShipCamouflage, so a paint object needs that
        // component.
        if (this._itemClass == ItemClass.COLOR)
        {
            icon = this.gameObject.GetComponentSafe<ItemShipCamouflage>().CamoIcon;
        }

        return icon;
    }

    public String GetDBsmx()
    {
        return this._dBsmx;
    }

    public String GetClass()
    {
        return this._class;
    }

	public String GetDisplayName()
	{
		return this._displayName;
	}
}
