/*
 * Keeps the last equipped item id for each slot in PlayerPrefsExtended. Each LastEquipItem loads
 * its value in Awake. SaveAll copies the current loadout's ids into the slots the player owns and
 * writes every slot back. CheckAllEmpty tells whether any slot holds an id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class LastEquipItem
{
	[Header("Item save type")]
	public ItemType Type = ItemType.SHIP;

	[Header("idx")]
	public string _value;

	/// <summary>
	/// The key is this prefix plus the enum name, so Type SHIP uses "LASTEQUIP_TYPESHIP" and each
	/// slot type gets its own key.
	/// </summary>
	const string LAST_QUIP_ITEM_TYPE = "LASTEQUIP_TYPE";

	public void Load()
	{
		// With no stored key, _value keeps the value set in the inspector.
		if (PlayerPrefsExtended.HasKey(LAST_QUIP_ITEM_TYPE + Type.ToString()))
		{
			_value = PlayerPrefsExtended.GetString(LAST_QUIP_ITEM_TYPE + Type.ToString());
		}
	}

	public void Save()
	{
		PlayerPrefsExtended.SetString(LAST_QUIP_ITEM_TYPE + Type.ToString(), _value);
	}

	public void SetValue(string idx)
	{
		_value = idx;
	}
}

public class BB_LastEquipBehaviour : MonoBehaviour
{
	private BB_LodoutData _customizer;

	public List<LastEquipItem> _lastEquip;

	void Awake()
	{
		_customizer = UnityEngine.Object.FindObjectOfType<BB_LodoutData>();

		foreach (LastEquipItem item in _lastEquip)
		{
			item.Load();
		}
	}

	public void SaveAll()
	{
		foreach (LastEquipItem item in _lastEquip)
		{
			BlackBirdPlayerInventory invent = UnityEngine.Object.FindObjectOfType<BlackBirdPlayerInventory>();
			string obj = string.Empty;
			bool hasItem = false;

			// A slot whose current item is not owned keeps its previous value, so saved slots hold
			// only owned ids; types with no case here stay unchanged.
			switch (item.Type)
			{
				case ItemType.SHIP:
                    obj = this._customizer.ship.GetComponentSafe<BB_Item>().itemId;
					hasItem = invent.HaveItem(obj);

					if (hasItem)
					{
						item.SetValue(obj);
					}
					break;
				case ItemType.PRIMARYGUN:
					obj = this._customizer.primaryWeapon.GetComponentSafe<BB_Item>().itemId;
					hasItem = invent.HaveItem(obj);

					if (hasItem)
					{
						item.SetValue(obj);
					}
					
					break;
				case ItemType.SECONDARYGUN:
					obj = this._customizer.secondaryWeapon.GetComponentSafe<BB_Item>().itemId;
					hasItem = invent.HaveItem(obj);
                    
					if (hasItem)
					{
						item.SetValue(obj);
					}
					break;
				case ItemType.ABILITY:
					obj = this._customizer.ability.GetComponentSafe<BB_Item>().itemId;
					hasItem = invent.HaveItem(obj);

					if (hasItem)
					{
						item.SetValue(obj);
					}
					break;
				case ItemType.COLOR:
					obj = this._customizer.shipMaterial.GetComponentSafe<BB_Item>().itemId;
					hasItem = invent.HaveItem(obj);

					if (hasItem)
					{
						item.SetValue(obj);
					}

					break;
			}
		}

		foreach (LastEquipItem item in _lastEquip)
		{
			item.Save();
		}
	}

	public List<LastEquipItem> GetLastEquip()
	{
		return _lastEquip;
	}


	public bool CheckAllEmpty()
	{
		bool empty = true;

		List<LastEquipItem> equip = GetLastEquip();

		// Any slot with non-empty text makes the result false; an empty list counts as empty.
		foreach (LastEquipItem item in equip)
		{
			if (!string.IsNullOrEmpty(item._value))
			{
				empty = false;
			}
		}

		return empty;
	}
}
