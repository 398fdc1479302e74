/*
 * Shows the main-menu stats panel for the plane build being customized, as six sliders: speed,
 * armor and firepower for the plane, and resist, cooldown and charges for the ability. Change
 * events from the customizer, the ship, the item selector and the slider menu arrive at handlers
 * that look up the item's definition at the player's owned level. Each handler stores the values
 * as "selected" and, when the id is in the last-equip list, also as "current". The slider updaters
 * then show the selected value and colour the slider by comparing selected with current. Awake
 * sizes the sliders from the definition limits, and the shop category picks which slider group is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUiAircraftCharacteristics : MonoBehaviour
{
    #region Structs

    /// <summary>
    /// Percentage bonuses from a camouflage item, applied as (100 + value) / 100, so 20 scales a
    /// stat by 1.2 and -10 scales it by 0.9.
    /// </summary>
    public struct MaterialData
    {
        #region Variables

        public float armorMultiplier;
        public float damageMultiplier;
        public float speedMultiplier;

        #endregion
    }

    /// <summary>
    /// Base stats of one plane definition; damage is the plane's own share, which
    /// UpdateDamageSlider adds to both weapon damages.
    /// </summary>
    public struct PlaneData
    {
        #region Variables

        public float armor;
        public float damage;
        public float speed;

        #endregion
    }

    /// <summary>
    /// Ability stats; resist is kept as a fraction and only turned into a percentage when shown.
    /// </summary>
    public struct TrapData
    {
        #region Variables

        public float resist;
        public float cooldown;
        public float charges;

        #endregion
    }

    public struct WeaponData
    {
        #region Variables

        public float damage;

        #endregion
    }

    #endregion

    #region Variables

    [SerializeField]
    private Text _shipNameText;
    [SerializeField]
    private Image _shipIcon;
    [Space, SerializeField]
    private UiSlider _speedSlider;
    [SerializeField]
    private UiSlider _armorSlider;
    [SerializeField]
    private UiSlider _firepowerSlider;
    [Space, SerializeField]
    private UiSlider _resistSlider;
    [SerializeField]
    private UiSlider _cooldownSlider;
    [SerializeField]
    private UiSlider _chargesSlider;

    private VehShip _selectedShip;

    /// <summary>
    /// Each stat group comes as a current/selected pair. Selected is overwritten on every
    /// successful lookup, while current is written only for ids found in the last-equip list. Both
    /// start at zero as struct defaults, so until an item in the last-equip list is seen, any
    /// positive selected value colours its slider as an improvement.
    /// </summary>
    private MainMenuUiAircraftCharacteristics.PlaneData _currentPlaneData = new MainMenuUiAircraftCharacteristics.PlaneData();
    private MainMenuUiAircraftCharacteristics.PlaneData _selectedPlaneData = new MainMenuUiAircraftCharacteristics.PlaneData();

    private MainMenuUiAircraftCharacteristics.WeaponData _currentPrimaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.WeaponData _selectedPrimaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.WeaponData _currentSecondaryData = new MainMenuUiAircraftCharacteristics.WeaponData();
    private MainMenuUiAircraftCharacteristics.WeaponData _selectedSecondaryData = new MainMenuUiAircraftCharacteristics.WeaponData();

    private MainMenuUiAircraftCharacteristics.MaterialData _currentMaterialData = new MainMenuUiAircraftCharacteristics.MaterialData();
    private MainMenuUiAircraftCharacteristics.MaterialData _selectedMaterialData = new MainMenuUiAircraftCharacteristics.MaterialData();

    private MainMenuUiAircraftCharacteristics.TrapData _currentTrapData = new MainMenuUiAircraftCharacteristics.TrapData();
    private MainMenuUiAircraftCharacteristics.TrapData _selectedTrapData = new MainMenuUiAircraftCharacteristics.TrapData();

    private BB_LastEquipBehaviour _lastEquip;
    private MainMenuUiItemSelector _itemSelector;
    private MainMenuUiAircraftSliderMenu _sliderMenu;

    #endregion

    #region Properties

    /// <summary>
    /// Lazily finds the first VehShip in the scene and caches it. When none exists it returns null
    /// and searches again on the next access; the three properties below use the same pattern.
    /// </summary>
    private VehShip selectedShip
    {
        get
        {
            if (_selectedShip == null)
            {
                _selectedShip = FindObjectOfType<VehShip>();
            }
            return _selectedShip;
        }
    }

    private BB_LastEquipBehaviour lastEquip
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

    private MainMenuUiItemSelector itemSelector
    {
        get
        {
            if (_itemSelector == null)
            {
                _itemSelector = FindObjectOfType<MainMenuUiItemSelector>();
            }
            return _itemSelector;
        }
    }

    private MainMenuUiAircraftSliderMenu sliderMenu
    {
        get
        {
            if (_sliderMenu == null)
            {
                _sliderMenu = FindObjectOfType<MainMenuUiAircraftSliderMenu>();
            }
            return _sliderMenu;
        }
    }

    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// Fills the cache directly, so OnEnable, which runs after Awake, already has the slider menu
    /// for its subscription.
    /// </summary>
    private void Awake()
    {
        if (_sliderMenu == null)
        {
            _sliderMenu = FindObjectOfType<MainMenuUiAircraftSliderMenu>();
        }

        // Slider maxima come from the limits entry at index 1. If the container or its data is
        // missing, or that entry is null, the sliders keep the maxima set on the components.
        if (ModernWarplanes.Definitions.DefinitionsContainer.instance != null 
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data != null)
        {
            if (ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1] != null)
            {
                _speedSlider._slider.maxValue = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].speed;
                _armorSlider._slider.maxValue = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].hp;

                // The firepower maximum has to cover the summed damage that UpdateDamageSlider
                // shows, so it adds both weapon limits and this fixed 150.
                float cTurretDmg = 150;
                _firepowerSlider._slider.maxValue = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].missileDmg
                    + ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].cannonDmg
                    + cTurretDmg;

                // Scaled by 100 because UpdateResistSlider shows resist as a percentage, for
                // example a 0.4 limit gives a maximum of 40.
                _resistSlider._slider.maxValue = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].damageResist * 100;
                _cooldownSlider._slider.maxValue = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].trapCooldown; ;
                _chargesSlider._slider.maxValue = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.limits[1].charges;
            }
        }

        // These two settings run whether or not the limits were found, so they hold on every
        // enable.
        _cooldownSlider.isInverse = true;
        _chargesSlider.round = 0;
    }

    /// <summary>
    /// Events of the customizer singleton are always subscribed, which requires
    /// BB_Customizer.instance to exist by now. The ship, selector and slider menu are subscribed
    /// only if the lazy lookups find them.
    /// </summary>
    private void OnEnable()
    {
        BB_Customizer.instance.onPlaneChanged += OnPlaneChanged;
        BB_Customizer.instance.onPrimaryChanged += OnPrimaryChanged;
        BB_Customizer.instance.onSecondaryChanged += OnSecondaryChanged;
        BB_Customizer.instance.onMaterialChanged += OnMaterialChanged;
        BB_Customizer.instance.onAbilityChanged += OnAbilityChanged;

        if (selectedShip != null)
        {
            selectedShip.onItemChanged += OnItemChanged;
        }

        if (itemSelector != null)
        {
            itemSelector.onItemUnlocked += OnItemChanged;
        }

        if(sliderMenu != null)
        {
            sliderMenu.onSortCategoryChanged += OnShopChange;
        }
    }

    /// <summary>
    /// Mirrors OnEnable so no handler stays attached while the panel is disabled. Removing a
    /// handler that was never added does nothing, so a source found only now is harmless.
    /// </summary>
    private void OnDisable()
    {
        BB_Customizer.instance.onPlaneChanged -= OnPlaneChanged;
        BB_Customizer.instance.onPrimaryChanged -= OnPrimaryChanged;
        BB_Customizer.instance.onSecondaryChanged -= OnSecondaryChanged;
        BB_Customizer.instance.onMaterialChanged -= OnMaterialChanged;
        BB_Customizer.instance.onAbilityChanged -= OnAbilityChanged;

        if (selectedShip != null)
        {
            selectedShip.onItemChanged -= OnItemChanged;
        }

        if (itemSelector != null)
        {
            itemSelector.onItemUnlocked -= OnItemChanged;
        }

        if (sliderMenu != null)
        {
            sliderMenu.onSortCategoryChanged -= OnShopChange;
        }
    }

    #endregion

    #region Event handler

    /// <summary>
    /// The ability category shows the trap sliders; every other category falls back to the plane
    /// sliders.
    /// </summary>
    private void OnShopChange(ItemClass itemClass)
    {
        if(itemClass == ItemClass.ABILITY)
        {
            ActivateTrapSliders();
        }
        else
        {
            ActivatePlaneSliders();
        }
    }

    /// <summary>
    /// Routes a generic item change to the matching typed handler, so ship and selector events
    /// share the customizer's code path. Item classes not listed here are ignored.
    /// </summary>
    private void OnItemChanged(ItemClass itemClass, string id)
    {
        if (itemClass == ItemClass.SHIP)
        {
            OnPlaneChanged(id);
        }
        else if (itemClass == ItemClass.PRIMARYWEAPON)
        {
            OnPrimaryChanged(id);
        }
        else if (itemClass == ItemClass.SECONDARYWEAPON)
        {
            OnSecondaryChanged(id);
        }
        else if (itemClass == ItemClass.COLOR)
        {
            OnMaterialChanged(id);
        }
        else if (itemClass == ItemClass.ABILITY)
        {
            OnAbilityChanged(id);
        }
    }

    /// <summary>
    /// Looks up the plane definition whose id and level both match, using the level the player
    /// owns. If no definition matches, stored data and sliders stay unchanged.
    /// </summary>
    private void OnPlaneChanged(string id)
    {
        int level = GetItemLvl(id);
        ModernWarplanes.Definitions.PlaneInfo plane = null;
        if (ModernWarplanes.Definitions.DefinitionsContainer.instance != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data.planesData != null)
        {
            plane = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.planesData
                .Find(x => x.id == id && x.level == level);
        }

        // The id counts as current when any last-equip entry has it as its _value. This reads
        // lastEquip without a null check, so a BB_LastEquipBehaviour must be in the scene.
        bool inLast = lastEquip._lastEquip.Find(x => x._value == id) != null;
        if (plane != null)
        {
            if(inLast)
            {
                _currentPlaneData.armor = plane.hp;
                _currentPlaneData.damage = plane.showingDamage;
                _currentPlaneData.speed = plane.metricsSpeedMax;
            }
            _selectedPlaneData.armor = plane.hp;
            _selectedPlaneData.damage = plane.showingDamage;
            _selectedPlaneData.speed = plane.metricsSpeedMax;

            // A plane change touches all three plane sliders, since the plane supplies armor,
            // speed and part of the firepower sum.
            UpdateArmorSlider();
            UpdateDamageSlider();
            UpdateSpeedSlider();
        }
    }

    /// <summary>
    /// Same lookup as OnPlaneChanged against the cannon data; the primary weapon feeds only the
    /// firepower sum.
    /// </summary>
    private void OnPrimaryChanged(string id)
    {
        int level = GetItemLvl(id);
        ModernWarplanes.Definitions.CannonInfo cannon = null;
        if (ModernWarplanes.Definitions.DefinitionsContainer.instance != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data.cannonsData != null)
        {
            cannon = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.cannonsData
                .Find(x => x.id == id && x.level == level);
        }

        bool inLast = lastEquip._lastEquip.Find(x => x._value == id) != null;
        if (cannon != null)
        {
            if(inLast)
            {
                _currentPrimaryData.damage = cannon.showingDmg;
            }
            _selectedPrimaryData.damage = cannon.showingDmg;

            UpdateDamageSlider();
        }
    }

    /// <summary>
    /// Same lookup against the missile data; the secondary weapon's damage is the second term of
    /// the firepower sum.
    /// </summary>
    private void OnSecondaryChanged(string id)
    {
        int level = GetItemLvl(id);
        ModernWarplanes.Definitions.MissleInfo missle = null;
        if (ModernWarplanes.Definitions.DefinitionsContainer.instance != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data.misslesData != null)
        {
            missle = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.misslesData
                .Find(x => x.id == id && x.level == level);
        }

        bool inLast = lastEquip._lastEquip.Find(x => x._value == id) != null;
        if (missle != null)
        {
            if(inLast)
            {
                _currentSecondaryData.damage = missle.showingDmg;
            }
            _selectedSecondaryData.damage = missle.showingDmg;

            UpdateDamageSlider();
        }
    }

    /// <summary>
    /// A camouflage changes the multipliers used by all three plane sliders, so all three are
    /// refreshed even though the base stats stay the same.
    /// </summary>
    private void OnMaterialChanged(string id)
    {
        int level = GetItemLvl(id);
        ModernWarplanes.Definitions.CamouflageInfo camouflage = null;
        if (ModernWarplanes.Definitions.DefinitionsContainer.instance != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data.camouflageData != null)
        {
            camouflage = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.camouflageData
                .Find(x => x.id == id && x.level == level);
        }

        bool inLast = lastEquip._lastEquip.Find(x => x._value == id) != null;
        if (camouflage != null)
        {
            if(inLast)
            {
                _currentMaterialData.armorMultiplier = camouflage.armor;
                _currentMaterialData.damageMultiplier = camouflage.damage;
                _currentMaterialData.speedMultiplier = camouflage.speed;
            }
            _selectedMaterialData.armorMultiplier = camouflage.armor;
            _selectedMaterialData.damageMultiplier = camouflage.damage;
            _selectedMaterialData.speedMultiplier = camouflage.speed;

            UpdateArmorSlider();
            UpdateDamageSlider();
            UpdateSpeedSlider();
        }
    }

    /// <summary>
    /// Ability values feed only the trap sliders. They are refreshed whether or not those sliders
    /// are currently visible.
    /// </summary>
    private void OnAbilityChanged(string id)
    {
        int level = GetItemLvl(id);
        ModernWarplanes.Definitions.TrapInfo ability = null;
        if (ModernWarplanes.Definitions.DefinitionsContainer.instance != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data != null
            && ModernWarplanes.Definitions.DefinitionsContainer.instance.data.trapsData != null)
        {
            ability = ModernWarplanes.Definitions.DefinitionsContainer.instance.data.trapsData
                .Find(x => x.id == id && x.level == level);
        }

        bool inLast = lastEquip._lastEquip.Find(x => x._value == id) != null;
        if (ability != null)
        {
            if(inLast)
            {
                _currentTrapData.resist = ability.damageResist;
                _currentTrapData.cooldown = ability.cooldown;
                _currentTrapData.charges = ability.charges;
            }
            _selectedTrapData.resist = ability.damageResist;
            _selectedTrapData.cooldown = ability.cooldown;
            _selectedTrapData.charges = ability.charges;

            UpdateResistSlider();
            UpdateCooldownSlider();
            UpdateChargesSlider();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns 1 when the loadout data or inventory is missing, or when the player does not own the
    /// item. Otherwise it returns the owned item's level cast to int. This level must equal a
    /// definition's level for the handlers above to find it.
    /// </summary>
    private int GetItemLvl(string id)
    {
        if (BB_LodoutData.instance == null || BB_LodoutData.instance.inventory == null)
        {
            return 1;
        }

        int lvl = 1;

        InventoryItem item = BB_LodoutData.instance.inventory.GetPlayerItem(id);
        if (item != null)
        {
            lvl = (int)item.level;
        }

        return lvl;
    }

    #region UiSlider

    private void UpdateArmorSlider()
    {
        // Example: armor 500 with a multiplier of 20 gives 500 * 1.2 = 600 on the slider.
        float material = (100 + _selectedMaterialData.armorMultiplier) / 100;
        _armorSlider.Value = Mathf.Round(_selectedPlaneData.armor * material);

        // The colour compares base stats and multipliers separately instead of the scaled totals.
        UpdateSliderColor(_armorSlider, _selectedPlaneData.armor, _currentPlaneData.armor, _selectedMaterialData.armorMultiplier, _currentMaterialData.armorMultiplier);
    }

    private void UpdateDamageSlider()
    {
        float material = (100 + _selectedMaterialData.damageMultiplier) / 100;
        // Firepower is the sum of primary, secondary and plane damage. For example, 40 + 60 + 100
        // = 200, and with a damage multiplier of 10 the slider shows round(200 * 1.1) = 220.
        float selected = _selectedPrimaryData.damage + _selectedSecondaryData.damage + _selectedPlaneData.damage;
        float current = _currentPrimaryData.damage + _currentSecondaryData.damage + _currentPlaneData.damage;
        _firepowerSlider.Value = Mathf.Round(selected * material);

        UpdateSliderColor(_firepowerSlider, selected, current, _selectedMaterialData.damageMultiplier, _currentMaterialData.damageMultiplier);
    }

    private void UpdateSpeedSlider()
    {
        float material = (100 + _selectedMaterialData.speedMultiplier) / 100;
        _speedSlider.Value = Mathf.Round(_selectedPlaneData.speed * material);

        UpdateSliderColor(_speedSlider, _selectedPlaneData.speed, _currentPlaneData.speed, _selectedMaterialData.speedMultiplier, _currentMaterialData.speedMultiplier);
    }

    private void UpdateResistSlider()
    {
        // The fraction is shown as a percentage, so 0.25 displays as 25. This matches the maximum
        // set in Awake, and the percent flag is set again on each update.
        _resistSlider.Value = _selectedTrapData.resist * 100;
        _resistSlider.useProcent = true;

        UpdateSliderColor(_resistSlider, _selectedTrapData.resist, _currentTrapData.resist);
    }

    private void UpdateCooldownSlider()
    {
        // The raw cooldown is shown. The colour still treats a larger selected value as the
        // positive case, the same as for every other stat.
        _cooldownSlider.Value = _selectedTrapData.cooldown;

        UpdateSliderColor(_cooldownSlider, _selectedTrapData.cooldown, _currentTrapData.cooldown);
    }

    private void UpdateChargesSlider()
    {
        // Charges go to the slider unchanged; Awake set this slider's round to 0.
        _chargesSlider.Value = _selectedTrapData.charges;

        UpdateSliderColor(_chargesSlider, _selectedTrapData.charges, _currentTrapData.charges);
    }


    /// <summary>
    /// Three-way comparison: a higher selected value uses the positive colour, a lower one the
    /// negative colour, and an equal one the default colour.
    /// </summary>
    private void UpdateSliderColor(UiSlider slider, float selected, float current)
    {
        if(selected > current)
        {
            slider.UsePositiveColor();
        }
        else if(selected < current)
        {
            slider.UseNegativeColor();
        }
        else
        {
            slider.UseDefaultColor();
        }
    }

    /// <summary>
    /// A rise in either component wins over a drop in the other. Example: base 500 against a
    /// current 600, with a multiplier of 20 against 0, gives the positive colour even though both
    /// totals come to 600.
    /// </summary>
    private void UpdateSliderColor(UiSlider slider, float selected, float current, float selectedB, float currentB)
    {
        if (selected > current || selectedB > currentB)
        {
            slider.UsePositiveColor();
        }
        else if (selected < current || selectedB < currentB)
        {
            slider.UseNegativeColor();
        }
        else
        {
            slider.UseDefaultColor();
        }
    }

    #endregion


    /// <summary>
    /// Shows armor, firepower and speed and hides the three trap sliders, skipping any slider not
    /// assigned in the inspector. SetActive is called only when the state differs in the hierarchy.
    /// </summary>
    private void ActivatePlaneSliders()
    {
        if (_armorSlider != null)
        {
            if(!_armorSlider.gameObject.activeInHierarchy)
            {
                _armorSlider.gameObject.SetActive(true);
            }
        }

        if (_firepowerSlider != null)
        {
            if (!_firepowerSlider.gameObject.activeInHierarchy)
            {
                _firepowerSlider.gameObject.SetActive(true);
            }
        }

        if (_speedSlider != null)
        {
            if (!_speedSlider.gameObject.activeInHierarchy)
            {
                _speedSlider.gameObject.SetActive(true);
            }
        }


        if (_resistSlider != null)
        {
            if (_resistSlider.gameObject.activeInHierarchy)
            {
                _resistSlider.gameObject.SetActive(false);
            }
        }

        if (_cooldownSlider != null)
        {
            if (_cooldownSlider.gameObject.activeInHierarchy)
            {
                _cooldownSlider.gameObject.SetActive(false);
            }
        }

        if (_chargesSlider != null)
        {
            if (_chargesSlider.gameObject.activeInHierarchy)
            {
                _chargesSlider.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirror of ActivatePlaneSliders: hides the three plane sliders and shows resist, cooldown and
    /// charges, again skipping unassigned sliders.
    /// </summary>
    private void ActivateTrapSliders()
    {
        if (_armorSlider != null)
        {
            if (_armorSlider.gameObject.activeInHierarchy)
            {
                _armorSlider.gameObject.SetActive(false);
            }
        }

        if (_firepowerSlider != null)
        {
            if (_firepowerSlider.gameObject.activeInHierarchy)
            {
                _firepowerSlider.gameObject.SetActive(false);
            }
        }

        if (_speedSlider != null)
        {
            if (_speedSlider.gameObject.activeInHierarchy)
            {
                _speedSlider.gameObject.SetActive(false);
            }
        }

        if (_resistSlider != null)
        {
            if (!_resistSlider.gameObject.activeInHierarchy)
            {
                _resistSlider.gameObject.SetActive(true);
            }
        }

        if (_cooldownSlider != null)
        {
            if (!_cooldownSlider.gameObject.activeInHierarchy)
            {
                _cooldownSlider.gameObject.SetActive(true);
            }
        }

        if (_chargesSlider != null)
        {
            if (!_chargesSlider.gameObject.activeInHierarchy)
            {
                _chargesSlider.gameObject.SetActive(true);
            }
        }
    }

    #endregion
}
