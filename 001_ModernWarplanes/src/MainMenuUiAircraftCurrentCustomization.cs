/*
 * Each frame, copies the customizer's current vehicle and ship into the menu widgets: ship icon
 * and name, the first primary and first secondary weapon's name and icon, and the state of the
 * hider overlay. Awake looks up the customizer, hider and inventory once. Update copies Vehicle
 * and SelectedShip from the customizer and then calls UpdateInfo, which does nothing until both
 * are set.
 */
using JetBrains.Annotations;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUiAircraftCurrentCustomization : MonoBehaviour
{
    private MainMenuUiAircraftHidder _aircraftHidder;
    private BB_Customizer _customizer;
    public Text _shipNameText;           
    public Text _shipCurrentPrimaryWeaponNameText;
    public Text _shipCurrentPrimarySecondaryNameText;
    public Image _shipIcon;
    public Image _shipCurrentPrimaryWeaponIcon;
    public Image _shipCurrentSecondaryWeaponIcon;
    public VehShip Vehicle;    
    private BlackBirdPlayerInventory _inventory;
    private Ship _selectedShip;


    [CanBeNull]
    public Ship SelectedShip
    {
        get { return _selectedShip; }
        set { _selectedShip = value; }
    }

    /// <summary>
    /// Each lookup takes the first active instance of that type in the scene, and later frames
    /// reuse these references.
    /// </summary>
    private void Awake()
    {
        _customizer = FindObjectOfType<BB_Customizer>();
        _aircraftHidder = FindObjectOfType<MainMenuUiAircraftHidder>();
        _inventory = FindObjectOfType<BlackBirdPlayerInventory>();
    }

    private void Update()
    {
        // Without a customizer, Vehicle and SelectedShip keep their last values (Vehicle may come
        // from the inspector), so UpdateInfo still runs on them.
        if (_customizer != null)
        {
            SelectedShip = _customizer.Vehicle._ship;
            Vehicle = _customizer.Vehicle;
        }
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        // Until both exist, every widget keeps what it showed before.
        if (Vehicle == null || SelectedShip == null)
        {
            return;
        }

        _shipIcon.sprite = _selectedShip._shipIcon;
        _shipNameText.text = _selectedShip._shipDisplayName;


        VehWeapon primaryWeapon = null;
        if (Vehicle.PrimaryWeapons.Length > 0)
        {
            var item = Vehicle.GetPrimaryWeapons().First();
            if (item != null)
            {
                primaryWeapon = item.GetComponentSafe<VehWeapon>();
            }
        }
        // With no primary weapon, the name and icon are left as they were rather than cleared.
        if (primaryWeapon != null)
        {
            _shipCurrentPrimaryWeaponNameText.text = primaryWeapon.DispnayName;
            _shipCurrentPrimaryWeaponIcon.sprite = primaryWeapon.Icon;
        }

        VehWeapon secondaryWeapon = null;
        if (Vehicle.SecondaryWeapons.Length > 0)
        {
            secondaryWeapon = Vehicle.GetSecondaryWeapons().First().GetComponentSafe<VehWeapon>();
        }
        if (secondaryWeapon != null)
        {
            _shipCurrentPrimarySecondaryNameText.text = secondaryWeapon.DispnayName;
            _shipCurrentSecondaryWeaponIcon.sprite = secondaryWeapon.Icon;
        }

        // Example: an item with _hiddenEffect set that the inventory lacks gives true, so the
        // overlay and blur show; once the item is owned it gives false.
        var bbItem = Vehicle._ship.GetBbItem();
        if (bbItem != null)
        {
            _aircraftHidder.EnableHidder(bbItem._hiddenEffect && !_inventory.HaveItem(bbItem.itemId));
        }
    }
    
    public void OnCustomizationOpen()
    {
        Debug.LogError("Upgrades");
    }    
}
