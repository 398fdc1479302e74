/*
 * Keeps the player's equipped loadout across scenes as a single persistent object. It holds the
 * ship, two weapons, the ability and the colour as prefab references, looks up catalogue prefabs
 * by id or name, and checks that every equipped item is owned before a battle. Each slot is
 * written through a private setter that raises onEquipChanged with that slot's ItemClass, so
 * listeners hear about every Save call.
 */
using UnityEngine;
using System;

public class BB_LodoutData : MonoBehaviour {

	public static BB_LodoutData instance { get; private set; }

	public GameObject[] Items;

	private BlackBirdPlayerInventory _inventory;
	/// <summary>
	/// Found lazily on first use and cached. It stays null if no BlackBirdPlayerInventory exists,
	/// and ownership checks then fail.
	/// </summary>
	public BlackBirdPlayerInventory inventory {
		get {
			if (_inventory == null) {
				_inventory = FindObjectOfType<BlackBirdPlayerInventory> ();
			}
			return _inventory;
		}
	}


	[HeaderAttribute("Camouflages")]
	public Camouflage DefaultCamouflage;


	public Action<ItemClass> onEquipChanged { get; set;}
	public Action onEquipLoaded;

	public string sceneName { get; private set; }

	/// <summary>
	/// FormerlySerializedAs keeps values saved under the old field names when the scene or prefab
	/// loads.
	/// </summary>
	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("Ship")]
	private GameObject _ship;
	public GameObject ship {
		get { return _ship; }
		private set { 
			// The event fires even when the same object is stored again, or when the value is
			// null.
			_ship = value;
			if (onEquipChanged != null) {
				onEquipChanged (ItemClass.SHIP);
			}
		}
	}

	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("PrimaryWeapon")]
	private GameObject _primaryWeapon;
	public GameObject primaryWeapon { 
		get { return _primaryWeapon; }
		private set {
			_primaryWeapon = value;
			if (onEquipChanged != null) {
				onEquipChanged (ItemClass.PRIMARYWEAPON);
			}
		}
	}

	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("SecondaryWeapon")]
	private GameObject _secondaryWeapon;
	public GameObject secondaryWeapon { 
		get { return _secondaryWeapon; }
		private set {
			_secondaryWeapon = value;
			if (onEquipChanged != null) {
				onEquipChanged (ItemClass.SECONDARYWEAPON);
			}
		}
	}

	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("Ability")]
	private GameObject _ability;
	public GameObject ability { 
		get { return _ability; }
		private set {
			_ability = value;
			if (onEquipChanged != null) {
				onEquipChanged (ItemClass.ABILITY);
			}
		}
	}

	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("ShipMaterial")]
	private GameObject _shipMaterial;
	public GameObject shipMaterial { 
		get { return _shipMaterial; }
		private set {
			_shipMaterial = value;
			if (onEquipChanged != null) {
				onEquipChanged (ItemClass.COLOR);
			}
		}
	}

	public void SaveShip(GameObject w)
	{
		ship = w;
	}

	public void SavePrimaryWeapon(GameObject w)
	{
		primaryWeapon = w;
	}

	public void SaveSecondaryWeapon(GameObject w)
	{
		secondaryWeapon = w;
	}

	public void SaveMaterial(GameObject w)
	{
		shipMaterial = w;
	}
	
	public void SaveAbility(GameObject w)
	{
		ability = w;
	}

	public GameObject GetItemById(string id)
	{
		if (string.IsNullOrEmpty (id))
			return null;

		// Linear scan of Items. Every entry must carry a BB_Item, and the first match wins if ids
		// repeat.
		foreach (GameObject t in Items) 
		{
			if(t.GetComponent<BB_Item>().itemId == id)	
				return t;
		}
		
		return null;
	}

	public GameObject GetItemByName(string id)
	{
		if (string.IsNullOrEmpty (id))
			return null;
		
		foreach (GameObject t in Items) 
		{
			if(t.GetComponent<BB_Item>()._name == id)	
				return t;
		}
		
		return null;
	}

	public GameObject GetEquippedItemByClass(ItemClass itemClass)
	{
		switch(itemClass)
		{
		case ItemClass.SHIP:
			return ship;
		case ItemClass.PRIMARYWEAPON:
			return primaryWeapon;
		case ItemClass.SECONDARYWEAPON:
			return secondaryWeapon;
		case ItemClass.COLOR:
			return shipMaterial;
		case ItemClass.ABILITY:
			return ability;
		}
		// Any ItemClass without a slot here returns null.
		return null;
	}

	void Awake()
	{
		// A copy arriving with a later scene load destroys itself, so the first instance and its
		// loadout survive.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		Utilities.Collec ();
		// Records the newly active scene's name after every scene load.
		sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	}

	private bool ChekForAllowed(GameObject item)
	{
		BB_Item it = item.GetComponent<BB_Item> ();
		// Looks up ownership by the item's itemId in the inventory.
		if(inventory.HaveItem(it.itemId)) {
			return true;
		} 
		
		return false;
	}

	public bool CanStartBattle()
	{
		bool canStart = true;
		// Empty slots pass. Any filled slot whose item is not owned blocks the start, and the
		// checks keep running after the first failure.
		if (ship != null && !ChekForAllowed(ship))
			canStart = false;
		if (primaryWeapon != null && !ChekForAllowed (primaryWeapon))
			canStart = false;
		if (secondaryWeapon != null && !ChekForAllowed (secondaryWeapon))
			canStart = false;
		if (ability != null && !ChekForAllowed (ability))
			canStart = false;
		if (shipMaterial != null && !ChekForAllowed (shipMaterial))
			canStart = false;
		return canStart;
	}
}
