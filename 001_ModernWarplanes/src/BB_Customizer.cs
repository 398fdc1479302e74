using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;


[AddComponentMenu("Black Bird/Game/BB_Customizer")]
public class BB_Customizer : MonoBehaviour
{
	// Синглтон и такого рода мутотень.
	public static BB_Customizer instance;

	/// <summary>
	/// Called when [plane changed].
	/// </summary>
	public Action<string> onPlaneChanged;
	/// <summary>
	/// Called when [primary changed].
	/// </summary>
	public Action<string> onPrimaryChanged;
	/// <summary>
	/// Called when [secondary changed].
	/// </summary>
	public Action<string> onSecondaryChanged;
	/// <summary>
	/// Called when [material changed].
	/// </summary>
	public Action<string> onMaterialChanged;
	/// <summary>
	/// Called when [ability changed].
	/// </summary>
	public Action<string> onAbilityChanged;

	/// <summary>
	/// Defines where we are at the moment: in the hangar or in other environment (fleet management, clan, whatever).
	/// </summary>
	public bool isHangar = true;

	/// <summary>
	/// The last equip behaviour
	/// </summary>
	private BB_LastEquipBehaviour _lastEquipBehaviour;

	/// <summary>
	/// Messagebox
	/// </summary>
	private MainMenuUiMessageBox _messageBox;

	/// <summary>
	/// Links to the player vehicle at the hangar.
	/// </summary>
	public VehShip Vehicle;

	/// <summary>
	/// Звуки
	/// </summary>
	public AudioClip _ChangePrimarySound;
	public AudioClip _ChangeSecondarySound;
	public AudioClip _ColorPrimarySound;

	/// <summary>
	/// Default aircraft transform.
	/// </summary>
	private Vector3 _defaultAircraftPosition = Vector3.zero;
    private Vector3 _defaultAircraftRotation = Vector3.zero;

    public string lastItemBuyIdx;

    /// <summary>
    /// Flag of whether the vehicle loading finished or not.
    /// </summary>
    private bool vehicleLoaded = false;

    /// <summary>
    /// Player inventory
    /// </summary>
    private BlackBirdPlayerInventory _inventory;

	/// <summary>
	/// Описание
	/// </summary>
	#region Descriptions

	private Camera _mainCamera;
	private Camera mainCamera
	{
		get
		{
			if (_mainCamera == null)
			{
				this._mainCamera = Camera.main;
			}
			return _mainCamera;
		}
	}

	private bool updateFleets = false;

	#endregion


	private void Awake()
	{
		instance = this;

		// Resetting aircraft position to default.
		if (Vehicle != null)
		{
            this._defaultAircraftPosition = Vehicle.transform.position;
            this._defaultAircraftRotation = Vehicle.transform.rotation.ToEuler();
		}

		this._lastEquipBehaviour = this.gameObject.GetComponentSafe<BB_LastEquipBehaviour>();

		this._messageBox = UnityEngine.Object.FindObjectOfType<MainMenuUiMessageBox>();
		this._inventory = UnityEngine.Object.FindObjectOfType<BlackBirdPlayerInventory>();
	}

	/// <summary>
	/// Нормально инициализируем
	/// </summary>
	void Start()
	{
		// Kostyl
		if (BB_PlayerInfo.instance != null && BB_PlayerInfo.instance._needToresetProfile)
		{
			if (PhpVersionTest.I != null)
			{
				PhpVersionTest.I.GetProfile(string.Empty, true);
			}
			BB_PlayerInfo.instance._needToresetProfile = false;
		}

		if (isHangar)
		{
			LoadLastEquip();
		}
    }

	#region Equipment Processing


	/// <summary>
	/// Extract nuber of needed field from eqlist string
	/// </summary>
	/// <param name="eqlist"> string "a,b,c,d,e,". Example: GetEq("a,b,c,d,e,",1); Returns "b"
	/// <param name="num"> Number of a,b,c,d,e fields.
	/// <param name="separator"> Separator symbol must to be like in string eqlist.
	/// <returns>
	/// <type>
	/// System.String
	/// </type>
	/// </returns>
	/// </param>
	/// </param>
	private string GetEq(string eqlist, int num, string separator = ",")
	{
		// Walks the list counting separators; when the separator that closes field num is reached,
		// it steps back to the previous separator to measure the field.
		int count = 0;
		int symbols = 0;

		string res = string.Empty;

		if (eqlist.Length > 0)
		{
			for (int i = 0; i < eqlist.Length; i++)
			{
				if (eqlist[i].ToString() == separator)
				{
					if (count == num)
					{
						// The backward scan stops at index 1, so a field starting at index 0 loses
						// its first character; stored strings begin with a separator, so field 0
						// is always empty.
						for (int j = i - 1; j > 0; j--)
						{
							if (eqlist[j].ToString() == separator)
								break;
							symbols++;
						}

						// Example: GetEq(",s1,p2,x3,m4,a5,", 2) closes field 2 at index 6, counts
						// 2 symbols back and returns "p2".
						res = eqlist.Substring(i - symbols, symbols);
						break;
					}
					else
						count++;
				}
			}
		}

		// Returns an empty string when eqlist is empty or has fewer than num+1 separators.
		return res;
	}

	//Тут надо юзать другой список, только для фри шмоток!
	private void LoadFirsGameQuip()
	{
		for (int i = 0; i < _inventory._alwaysHaveItems.Count; i++)
		{
			UseItemByDBX(_inventory._alwaysHaveItems[i].ToString(), string.Empty, false);
		}
	}

	/// <summary>
	/// Разворачиваемся в ранг в том, в котором остановились
	/// </summary>
	public void LoadLastEquip()
	{
		switch (GlobalSettings.DatabaseMode)
		{
			case DatabaseMode.ONLINE:
				{
					if (BB_PlayerInfo.instance == null)
					{
						LoadFirsGameQuip();
						return;
                    }

                    string eqlist = BB_PlayerInfo.instance.GetLastEquip();

                    if (string.IsNullOrEmpty(eqlist))
					{
						LoadFirsGameQuip();
                        return;
					}

					// The online string starts with a separator, so fields 1 to 5 are ship,
					// primary, secondary, paint and ability, in the order SaveLastEquip writes
					// them.
					UseItemByDBX("noDbx", GetEq(eqlist, 1), false);
					UseItemByDBX("noDbx", GetEq(eqlist, 2), false);
					UseItemByDBX("noDbx", GetEq(eqlist, 3), false);
					UseItemByDBX("noDbx", GetEq(eqlist, 4), false);
					UseItemByDBX("noDbx", GetEq(eqlist, 5), false);
				}
				break;
			default:
				// Offline mode restores from PlayerPrefs through BB_LastEquipBehaviour; if nothing
				// was ever stored, the always-owned items are equipped and saved as the first
				// loadout.
				bool isEmpty = this._lastEquipBehaviour.CheckAllEmpty();

				if (isEmpty)
				{
					LoadFirsGameQuip();
					this._lastEquipBehaviour.SaveAll();
				}
				else
				{
					List<LastEquipItem> equip = this._lastEquipBehaviour.GetLastEquip();
					foreach (LastEquipItem item in equip)
					{
						string itemId = item._value;
						if (string.IsNullOrEmpty(itemId))
						{
							// A stored slot left empty while others are filled is treated as
							// corrupt data and stops the load.
							throw new NullReferenceException("Equip is null: " + item.Type);
						}

						UseItemByDBX(itemId, string.Empty, false, false, false);
					}
				}
				break;
        }

		Debug.Log("Customizer equip loaded");
		// Listeners are told only after every slot has been applied, on both the online and
		// offline paths.
		if (BB_LodoutData.instance != null && BB_LodoutData.instance.onEquipLoaded != null)
		{
			BB_LodoutData.instance.onEquipLoaded();
		}
    }

	/// <summary>
	/// GetItemDBsmxFromGO
	/// </summary>
	/// <returns>The item DBsmx from G.</returns>
	/// <param name="item">Item.</param>
	private string GetItemDBsmxFromGO(GameObject item)
	{
        return item.GetComponentSafe<BB_Item>().GetDBsmx();
    }

	/// <summary>
	/// Сохраняет состояние кастомизации в БД
	/// </summary>
	public void SaveLastEquip()
	{
        if (GlobalSettings.DatabaseMode == DatabaseMode.OFFLINE)
        {
            if (this._lastEquipBehaviour != null)
            {
				this._lastEquipBehaviour.SaveAll();
            }
			return;
        }

		string separator = ",";
		string smxEquip = string.Empty;

		// Builds ",ship,primary,secondary,paint,ability," with a leading and trailing separator;
		// GetEq depends on both, and on this slot order.
		smxEquip = separator + GetItemDBsmxFromGO(BB_LodoutData.instance.ship) + separator
					+ GetItemDBsmxFromGO(BB_LodoutData.instance.primaryWeapon) + separator
					+ GetItemDBsmxFromGO(BB_LodoutData.instance.secondaryWeapon) + separator
					+ GetItemDBsmxFromGO(BB_LodoutData.instance.shipMaterial) + separator
					+ GetItemDBsmxFromGO(BB_LodoutData.instance.ability) + separator;

		BB_PlayerInfo.instance.SetLastEquip(smxEquip);

		PhpVersionTest.I.SetSMX(smxEquip);

		// Kostyl
        if (GlobalSettings.DatabaseMode == DatabaseMode.ONLINE)
        {
			Kostyl.profile_from_json.smx = smxEquip;
        }
    }



	/// <summary>
	/// Меняет самолет
	/// </summary>
	/// <param name="itemIdx">Item idx.</param>
	public bool ChangeShip(string c)
	{
		return ChangeShipLogic(c);
	}

	/// <summary>
	/// Применение корабля, на вход подаётся имя меша (без приставки Ship_), необходимого отобразить.
	/// </summary>
	/// <param name="c">имя ожидаемого меша</param>
	/// <returns>возвращает true, если изменение корабля прошло успешно</returns>
	public bool ChangeShipLogic(string c, bool useFx = true, bool skipBuyed = false, bool save = true)
	{
        GameObject item = null;
        if (BB_LodoutData.instance != null && BB_LodoutData.instance.Items != null)
        {
            // Ship lookup matches on the BB_Item component name and, unlike the other slots, does
            // not skip items that are already active.
            item = BB_LodoutData.instance.Items.ToList().Find((GameObject x) =>
			{
				if (x == null)
					return false;
				var component = x.GetComponentSafe<BB_Item>();
				if (component == null)
					return false;

				return component.name == c;
			});
        }

        if (item != null)
		{
            if (Vehicle != null)
			{
                Vehicle.Vehicle_ChangeShip(item, c);
			}

			BB_LodoutData.instance.SaveShip(item);
            if (useFx && this._ChangePrimarySound != null)
			{
				BB_AudioSys.instance.Play(this._ChangePrimarySound, this.mainCamera.transform, 0.5f);
			}


			if (save)
			{
				SaveLastEquip();
			}

            // The paint is applied again after the ship swap because the new model is shown
            // without the chosen material.
            Utilities.Collec();

            //Grab variables for materials change
            string matName = null;
            if (BB_LodoutData.instance != null && BB_LodoutData.instance.shipMaterial != null)
            {
	            var nItem = BB_LodoutData.instance.shipMaterial.GetComponentSafe<BB_Item>();
	            if (nItem != null)
	            {
		            matName = nItem.name;
	            }
            }

            if (!string.IsNullOrEmpty(matName))
            {
                // useFx is false so the colour sound does not play over the ship sound.
                ChangeColorLogic(matName, false, skipBuyed, save);
            }
			if (onPlaneChanged != null)
			{
                string itemId = null;
                if (item != null)
                {
					var nItem = item.GetComponentSafe<BB_Item>();
                    if (nItem != null)
                    {
                        itemId = nItem.itemId;
                    }
                }
                onPlaneChanged(itemId);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Меняет основное оружие
	/// </summary>
	/// <param name="itemIdx">Item idx.</param>
	public bool ChangePrimary(string c)
	{
		return ChangePrimaryLogic(c);
	}

	/// <summary>
	/// Применение основного оружия, на вход подаётся имя меша (без приставки Ship_), необходимого отобразить.
	/// </summary>
	/// <param name="c">имя ожидаемого меша</param>
	/// <returns>возвращает true, если изменение прошло успешно</returns>
	public bool ChangePrimaryLogic(string c, bool useFx = true, bool skipBuyed = false, bool save = true)
	{
        foreach (GameObject item in BB_LodoutData.instance.Items)
		{
            BB_Item component = item.GetComponentSafe<BB_Item>();
            // Only inactive item objects are matched, so a weapon that is already mounted is not
            // applied a second time.
            if (component != null && component.GetClass() == "PrimaryWeapon" && !component.gameObject.activeInHierarchy && item.name == c)
			{
                if (Vehicle != null)
				{
                    Vehicle.Vehicle_ChangePrimaryWeapon(item);
				}

                BB_LodoutData.instance.SavePrimaryWeapon(item);
				if (useFx && this._ChangePrimarySound != null)
				{
					BB_AudioSys.instance.Play(this._ChangePrimarySound, this.mainCamera.transform, 0.5f);
				}

				if (save)
				{
					SaveLastEquip();
				}

				if (onPrimaryChanged != null)
				{
					onPrimaryChanged(component.itemId);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Меняет вторичное оружие
	/// </summary>
	/// <param name="itemIdx">Item idx.</param>
	public bool ChangeSecondary(string c)
	{
		return ChangeSecondaryLogic(c);
	}

	/// <summary>
	/// Применение вторичного оружия, на вход подаётся имя меша (без приставки Ship_), необходимого отобразить.
	/// </summary>
	/// <param name="c">имя ожидаемого меша</param>
	/// <returns>возвращает true, если изменение прошло успешно</returns>
	public bool ChangeSecondaryLogic(string c, bool useFx = true, bool skipBuyed = false, bool save = true)
	{
        foreach (GameObject item in BB_LodoutData.instance.Items)
		{
			BB_Item component = item.GetComponentSafe<BB_Item>();
			if (component != null && component.GetClass() == "SecondaryWeapon" && !component.gameObject.activeInHierarchy && component.name == c)
			{
				if (Vehicle != null)
				{
					Vehicle.Vehicle_ChangeSecondaryWeapon(item);
				}
				BB_LodoutData.instance.SaveSecondaryWeapon(item);

				if (useFx && _ChangeSecondarySound != null)
				{
					BB_AudioSys.instance.Play(_ChangeSecondarySound, this.mainCamera.transform, 0.5f);
				}

				if (save)
				{
					SaveLastEquip();
				}

				if (onSecondaryChanged != null)
				{
					onSecondaryChanged(component.itemId);
				}
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Меняет цвет
    /// </summary>
    /// <param name="itemIdx">Item idx.</param>
    public bool ChangeColor(string c)
	{
		return ChangeColorLogic(c);
	}

	/// <summary>
	/// Применение покраса, на вход подаётся имя меша (без приставки Ship_), необходимого отобразить.
	/// </summary>
	/// <param name="c">имя ожидаемого меша</param>
	/// <returns>возвращает true, если изменение прошло успешно</returns>
	public bool ChangeColorLogic(string c, bool useFx = true, bool skipBuyed = false, bool save = true)
	{
        foreach (GameObject item in BB_LodoutData.instance.Items)
		{
			BB_Item itemComponent = item.GetComponentSafe<BB_Item>();
            if (itemComponent != null && itemComponent.GetClass() == "Color" && !itemComponent.gameObject.activeInHierarchy && item.name == c)
			{
				VehShip.ItemInfo info = new VehShip.ItemInfo(item.name, itemComponent.itemId);
				if (Vehicle != null)
				{
					// Both material calls are needed: one passes the item name and id, the other
					// the item object.
					Vehicle.Vehicle_ChangeMaterial_MP(info);
                    Vehicle.Vehicle_ChangeMaterial(item);
				}
                BB_LodoutData.instance.SaveMaterial(item);

				if (useFx && _ColorPrimarySound != null)
				{
					BB_AudioSys.instance.Play(_ColorPrimarySound, this.mainCamera.transform, 0.6f);
				}

				if (save)
				{
					SaveLastEquip();
				}

                Utilities.Collec();

				if (onMaterialChanged != null)
				{
					onMaterialChanged(itemComponent.itemId);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Меняет способность
	/// </summary>
	/// <param name="itemIdx">Item idx.</param>
	public bool ChangeAbility(string c)
	{
		return ChangeAbilityLogic(c);
	}

	/// <summary>
	/// Применение способности, на вход подаётся имя меша (без приставки Ship_), необходимого отобразить.
	/// </summary>
	/// <param name="c">имя ожидаемого меша</param>
	/// <returns>возвращает true, если изменение прошло успешно</returns>
	public bool ChangeAbilityLogic(string c, bool useFx = true, bool skipBuyed = false, bool save = true)
	{
        foreach (GameObject item in BB_LodoutData.instance.Items)
		{
            BB_Item eCategory = item.GetComponentSafe<BB_Item>();
			if (eCategory != null && eCategory.GetClass() == "Ability" && !eCategory.gameObject.activeInHierarchy && item.name == c)
			{
				if (Vehicle != null)
				{
					Vehicle.Vehicle_ChangeTrap(new VehShip.ItemInfo(item.name, eCategory.itemId));
				}

                BB_LodoutData.instance.SaveAbility(item);

				if (save)
				{
					SaveLastEquip();
				}

				if (onAbilityChanged != null)
				{
					onAbilityChanged(eCategory.itemId);
				}
				return true;
			}
		}
		return false;
	}

    public GameObject GetItemFromClass(string name)
    {
        GameObject[] items = BB_LodoutData.instance.Items;
        for (int i = 0; i < items.Length; i++)
        {
			var go = items[i];
			var item = go.GetComponentSafe<BB_Item>();
			if (item != null && go.name == name)
            {
		        return go;
            }
        }
        return null;
    }

	/// <summary>
	/// Occures when item buy.
	/// Just passing thins to database manager
	/// </summary>
    public void ItemBuy(string itemIdx = "item_h_m201", int price = 0, int priceGold = 0, int cnt = 1)
	{
        lastItemBuyIdx = itemIdx;
		PhpVersionTest.I.BuyItem(itemIdx, price, priceGold, cnt);
	}

	public void OnFleetCreated()
	{
		updateFleets = true;
		PhpVersionTest.I.GetProfile(string.Empty, true);
	}

	/// <summary>
	/// Occures when item parsed
	/// </summary>
	public void OnBuyItem()
	{
		Debug.Log("OnBuyItem: ");
		PhpVersionTest.I.GetProfile(string.Empty, true);
	}

	/// <summary>
	/// Returns the default aircraft transform
	/// </summary>
	/// <returns></returns>
	public Vector3 GetDefaultAircraftPosition()
	{
		return this._defaultAircraftPosition;
	}

	public Vector3 GetDefaultAircraftRotation()
	{
		return this._defaultAircraftRotation;
	}

	public void OnItemParsed()
	{
		if (updateFleets)
		{
            BB_FleetSystem.instance.SendMessage("OnFleetCreated");
			updateFleets = false;
		}

		// lastItemBuyIdx is set by ItemBuy or SetLastItemDbx and then cleared, so the bought item
		// is equipped once after the profile is parsed again.
		if (lastItemBuyIdx != string.Empty)
		{
			UseItemByDBX(lastItemBuyIdx, "", true);

			lastItemBuyIdx = string.Empty;
			Debug.Log("TES REPARSED");
		}

		BB_PlayerInfo.instance.CheckOperation();
	}

	public void SetLastItemDbx(string idx)
	{
		lastItemBuyIdx = idx;
	}

	/// <summary>
	/// Uses the item by DB ID (Database ID). Simply sends a message with equip ID,
	/// or converts database smx string to an ID, as well.
	/// </summary>
	/// <param name="idx">Database ID.</param>
	public void UseItemByDBX(string idx, string smx = "", bool useCamera = true, bool skipBuyed = false, bool save = true)
	{
        foreach (GameObject item in BB_LodoutData.instance.Items)
		{
			BB_Item component = item.GetComponentSafe<BB_Item>();
			// Matches either the database id or the smx string; callers pass "noDbx" or an empty
			// string for whichever key is not used.
			if (component != null && (component.itemId == idx || component.GetDBsmx() == smx))
			{
				// The loop stops at the first matching inactive item; a match that is already
				// active is skipped and the search continues.
				if (!component.gameObject.activeInHierarchy)
				{
					switch (component.GetClass())
					{
						case "Ship":
                            ChangeShipLogic(item.name, useCamera, skipBuyed, save);
                            break;
						case "PrimaryWeapon":
                            ChangePrimaryLogic(item.name, useCamera, skipBuyed, save);
							break;
						case "SecondaryWeapon":
                            ChangeSecondaryLogic(item.name, useCamera, skipBuyed, save);
							break;
						case "Color":
                            ChangeColorLogic(item.name, useCamera, skipBuyed, save);
							break;
						case "Ability":
                            ChangeAbilityLogic(item.name, useCamera, skipBuyed, save);
							break;
					}
					break;
				}
			}
		}
	}


	#region Check items inventory

	public bool CheckPlayerInventory()
	{
		// CanStartBattle returns false when an equipped item is not owned; the player is asked to
		// confirm before it is replaced.
		var haveNullItems = BB_LodoutData.instance.CanStartBattle();

		if (!haveNullItems)
		{
			if (_messageBox != null)
			{
				_messageBox.ShowMessageBox(I2.Loc.ScriptLocalization.Get("WARNING"),
					I2.Loc.ScriptLocalization.Get("Error with player items"), MainMenuUiMessageBoxType.MessageChoose,
					OnAcceptRemoveAllUnhaveItems);
			}

			return false;
		}


		return true;
	}

	private void OnAcceptRemoveAllUnhaveItems()
	{
		// Equipment is swapped before PlayGame, so the battle starts with owned gear.
		ChangeToBestEquipment();

		var panel = UnityEngine.Object.FindObjectOfType<MainMenuUiPlayerPanelBehaviour>();

		if (panel != null)
		{
			panel.PlayGame();
		}
	}

	public void ChangeToBestEquipment()
	{
		List<InventoryItem> allRangeItems = this._inventory.GetAllPlayerItems();
		BB_LodoutData customizer = BB_LodoutData.instance;

		//Собираем все итемы в игре
		List<BB_Item> allItems = new List<BB_Item>();

		foreach (InventoryItem item in allRangeItems)
		{
			if (string.IsNullOrEmpty(item._id))
			{
				continue;
			}

			GameObject gItem = customizer.GetItemById(item._id);

			if (gItem != null)
			{
				var component = gItem.GetComponentSafe<BB_Item>();
				if (component != null)
				{
					allItems.Add(component);
				}
			}
		}

		// Throws when none of the player's items exist in the loadout data, since no slot could
		// then be filled.
		if (allItems.Count == 0)
		{
            throw new NullReferenceException("Mo items matches ships");
		}

		//теперь проверяем какие категории не совпадают и ставим из первого из списка (наше оно или нет)
		UseBestItemFromListByCategory(allItems, ItemClass.SHIP);
		UseBestItemFromListByCategory(allItems, ItemClass.PRIMARYWEAPON);
		UseBestItemFromListByCategory(allItems, ItemClass.SECONDARYWEAPON);
		UseBestItemFromListByCategory(allItems, ItemClass.ABILITY);
		UseBestItemFromListByCategory(allItems, ItemClass.COLOR);
	}

	private void UseBestItemFromListByCategory(List<BB_Item> _allItems, ItemClass category = ItemClass.SHIP)
	{
		var s = UnityEngine.Object.FindObjectOfType<MainMenuUiAircraftSliderMenu>();
		BB_LodoutData dobj = BB_LodoutData.instance;
		GameObject selectedItem = null;

		switch (category)
		{
			case ItemClass.SHIP:
				selectedItem = dobj.ship;
				break;
			case ItemClass.PRIMARYWEAPON:
				selectedItem = dobj.primaryWeapon;
				break;
			case ItemClass.SECONDARYWEAPON:
				selectedItem = dobj.secondaryWeapon;
				break;
			case ItemClass.ABILITY:
				selectedItem = dobj.ability;
				break;
			case ItemClass.COLOR:
				selectedItem = dobj.shipMaterial;
				break;
		}

		if (selectedItem == null)
		{
			throw new NullReferenceException("No selected item");
		}

		// A slot is changed only when its current item is not owned.
		if (!this._inventory.HaveItem(selectedItem.GetComponentSafe<BB_Item>().itemId))
		{
			//Сначала выбираем все объекты по категории
			var hasElements = from go in _allItems where go._itemClass == category select go;
			var sorted = hasElements.ToList();

			//Теперь сортируем по стоимости (то бишь щше)
			bool switchShip = false;
			// Sorts in ascending order of cost, so the last is the most expensive owned item of
			// that category; when the player owns none, the slot is left as it is.
			sorted = sorted.OrderBy(go => go.GetComponentSafe<CurrencyOffer>().GetCostMagnitude()).ToList();
			var item = sorted.LastOrDefault();
			if (item == null)
			{
				return;
			}

			// When the aircraft slider is showing this category, the choice goes through the
			// slider so its selection matches the model.
			if (s != null && s.SortCategory == category)
			{
				s.SelectScrollViewitem(s.GetScrollViewWithItem(item));
				switchShip = true;
			}

			if (!switchShip)
			{
				UseItemByDBX(item.GetComponentSafe<BB_Item>().itemId);
			}
		}
	}

	#endregion

	#endregion
}
