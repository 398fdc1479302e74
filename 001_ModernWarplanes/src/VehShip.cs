using System;
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using ModernWarplanes.Definitions;
using UnityEngine;

/// <summary>
/// The player's plane. It carries a model of every part it can take, each named after its item:
/// changing a part shows the models named after the new item, hides the ones it replaces, and
/// tells the listeners. In battle the local player's plane flies by its controls (set by the
/// on-screen sticks or a gamepad): it turns to its orientation and speeds to its afterburner
/// stage, aims at the nearest target on the screen and fires its guns, missiles and flares; near a
/// mothership it may land there to be repaired; at zero health its flight ends.
/// Other players' copies follow the network.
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
    public bool _isNetPlayer;

    [Header("Controls")]
    public float _controlOrientX;
    public float _controlOrientY;
    public int _controlMoveForward = 1;
    public bool _controlFirePrimary;
    public bool _controlFireSecodary;
    public bool _controlAbilityUse;
    public int _controlRollStates;

    [Header("Flight")]
    public Vector3 _orient;
    public float _forwardSpeed = 60f;
    public float _forsageSpeed = 40f;
    public float _acceleration = 20f;
    public float _turnSpeed = 60f;
    public float _pitchSpeed = 45f;
    public float _pitchLimit = 60f;
    public float _landingTime = 3f;

    public bool _enableWeapons = true;
    public bool _Optimize;
    public bool _vehicleSearchCollider = true;
    public GameObject _vehicleTarget;
    public GameObject EffectImpact;
    public GameObject Aero;
    public FireableObjects _fireable;
    public Player Pilot;
    public AlertDetector _alertDetector;

    /// <summary>The targets on the screen; the one aimed at is locked.</summary>
    public List<VehicelTargetibles> VehicleTargets = new List<VehicelTargetibles>();

    /// <summary>Over a mothership at cruise speed: the landing button shows.</summary>
    public bool _landingDetected;
    public bool _landingPresed;

    /// <summary>Over a mothership with the afterburner on: the player is told to slow down.</summary>
    public bool LandingInForsageDetected { get; private set; }

    private int _forsageStage;
    private bool _special;
    private float _speed;
    private Mothership _landingOn;
    private Transform _deck;
    private float _landedTime;
    private bool _landingTimeBlock;
    private bool _landingBlock;
    private InputHandler _input;
    private bool _inputSteering;
    private int _controlForsageStage;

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
        GameObject[] models = Mount(_ship != null ? new[] { _ship.gameObject } : new GameObject[0], item.name);
        _ship = models.Length > 0 ? models[0].GetComponentSafe<Ship>() : null;
        ItemChanged(ItemClass.SHIP, item);
    }

    public void Vehicle_ChangePrimaryWeapon(GameObject item)
    {
        PrimaryWeapons = Mount(PrimaryWeapons, item.name);
        ItemChanged(ItemClass.PRIMARYWEAPON, item);
    }

    public void Vehicle_ChangeSecondaryWeapon(GameObject item)
    {
        SecondaryWeapons = Mount(SecondaryWeapons, item.name);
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

    private GameObject[] Mount(GameObject[] mounted, string itemName)
    {
        foreach (GameObject old in mounted)
        {
            if (old != null)
            {
                old.SetActive(false);
            }
        }
        GameObject[] models = GetComponentsInChildren<Transform>(true).Where(t => t != transform && t.name == itemName).Select(t => t.gameObject).ToArray();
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

    void Awake()
    {
        _fireable = gameObject.GetComponentSafe<FireableObjects>();
        Pilot = gameObject.GetComponentSafe<Player>();
        _alertDetector = gameObject.GetComponentSafe<AlertDetector>();
        _orient = transform.eulerAngles;
        _speed = _forwardSpeed;
    }

    void Start()
    {
        PhotonView view = GetComponent<PhotonView>();
        if (view != null && view.instantiationData != null)
        {
            TakeLoadout(MessagePackSerializer.Deserialize<VehShipInstantiationData>((byte[])view.instantiationData[0]));
        }
        if (_isGlobalPlayer)
        {
            _input = FindObjectOfType<InputHandler>();
            if (_input != null)
            {
                _input.SetupVehicle(this);
            }
            if (Hud.instance != null)
            {
                Hud.instance.Vehicle = this;
            }
            CameraAnimationControl landingCamera = FindObjectOfType<CameraAnimationControl>();
            if (landingCamera != null)
            {
                landingCamera.Initialization(CameraControl.instance, this, landingCamera._animator);
            }
        }
    }

    void Update()
    {
        if (!_isGlobalPlayer || Vehicle_GetDeathStatus())
        {
            return;
        }
        // The on-screen stick steers while held and once more when let go; in between, a gamepad
        // (PlayerJoystick) drives the controls. The afterburner is at the on-screen stage, or higher
        // while a gamepad asks for it.
        if (_input != null && (_input.Movement != Vector2.zero || _inputSteering))
        {
            _inputSteering = _input.Movement != Vector2.zero;
            _controlOrientX = _input.Movement.x;
            _controlOrientY = _input.Movement.y;
        }
        if (_input != null)
        {
            _forsageStage = Mathf.Max(_input.ForsageStage, _controlForsageStage);
        }
        FlyByControls();
    }

    /// <summary>Lands, flies and fires as the controls say: each frame for the local player, or by an AI pilot.</summary>
    public void FlyByControls()
    {
        if (_landingOn != null)
        {
            Land();
            return;
        }
        CheckLanding();
        Fly(Time.deltaTime);
        AimAndFire();
    }

    /// <summary>
    /// Aims at the nearest target on the screen; the guns fire while held, a missile once a press,
    /// and the ability releases the flares.
    /// </summary>
    private void AimAndFire()
    {
        List<Targetable> onScreen = GameMode.instance.Targets
            .Where(t => t != null && t.gameObject != gameObject && t.IsFitsInCamera)
            .OrderBy(t => Vector3.Distance(t.transform.position, transform.position))
            .ToList();
        VehicleTargets = onScreen.Select(t => VehicleTargets.Find(v => v.target == t) ?? new VehicelTargetibles { target = t }).ToList();
        VehicleTargets.ForEach(v => v.Locked = v.target == onScreen[0]);
        _vehicleTarget = onScreen.Count > 0 ? onScreen[0].gameObject : null;
        if (_controlFirePrimary && _enableWeapons)
        {
            FireWeapons(PrimaryWeapons);
        }
        if (_controlFireSecodary && _enableWeapons)
        {
            _controlFireSecodary = false;
            GameModeBase mode = FindObjectOfType<GameModeBase>();
            if (FireWeapons(SecondaryWeapons) && mode != null)
            {
                mode.OnPlayerLaunchMissile();
            }
        }
        if (_controlAbilityUse)
        {
            _controlAbilityUse = false;
            HeatTrap trap = gameObject.GetComponentSafe<HeatTrap>();
            if (trap != null)
            {
                trap.Release();
            }
        }
    }

    private bool FireWeapons(GameObject[] weapons)
    {
        bool fired = false;
        foreach (GameObject model in weapons)
        {
            VehWeapon weapon = model.GetComponentSafe<VehWeapon>();
            if (weapon != null && weapon.WeaponBullet != null)
            {
                weapon.Vehicle = this;
                fired |= weapon.Fire(null);
            }
        }
        return fired;
    }

    /// <summary>
    /// A spawned plane shows the models its loadout names; its health is the plane's at its level.
    /// </summary>
    private void TakeLoadout(VehShipInstantiationData data)
    {
        GameObject[] models = Mount(_ship != null ? new[] { _ship.gameObject } : new GameObject[0], data.plane.name);
        _ship = models.Length > 0 ? models[0].GetComponentSafe<Ship>() : null;
        if (_ship != null)
        {
            _ship.level = data.plane.level;
        }
        PrimaryWeapons = Mount(PrimaryWeapons, data.primary.name);
        SecondaryWeapons = Mount(SecondaryWeapons, data.secondary.name);
        MaterialItem = data.planeMaterial;
        TrapItem = data.trap;
        PlaneInfo plane = DefinitionsContainer.instance.data.planesData.Find(x => x.id == data.plane.itemId && x.level == data.plane.level);
        if (plane != null && _fireable != null)
        {
            _fireable._healthMax = _fireable._health = plane.hp;
        }
    }

    private void Fly(float dt)
    {
        _orient.y += _controlOrientX * _turnSpeed * dt;
        _orient.x = Mathf.Clamp(Mathf.DeltaAngle(0f, _orient.x) - _controlOrientY * _pitchSpeed * dt, -_pitchLimit, _pitchLimit);
        _orient.z = -_controlOrientX * 30f;
        transform.rotation = Quaternion.Euler(_orient);
        _speed = Mathf.MoveTowards(_speed, _forwardSpeed + _forsageStage * _forsageSpeed, _acceleration * dt);
        transform.position += transform.forward * _speed * dt;
    }

    private void CheckLanding()
    {
        Mothership near = Mothership.motherships.Find(m => m.InLandingRange(transform.position));
        _landingDetected = near != null && _forsageStage == 0 && !_landingBlock;
        LandingInForsageDetected = near != null && _forsageStage != 0;
        if (_landingPresed)
        {
            _landingPresed = false;
            if (_landingDetected)
            {
                _landingOn = near;
                near.SetParkingShip(this);
                _deck = near.LandingPoint;
                _landedTime = -1f;
                CameraAnimationControl landingCamera = FindObjectOfType<CameraAnimationControl>();
                if (landingCamera != null && CameraAnimarionRoot != null)
                {
                    landingCamera.OnLandingStart();
                }
            }
        }
    }

    /// <summary>
    /// Flies onto the deck, stays there until repaired, then takes off the way the ship faces.
    /// </summary>
    private void Land()
    {
        Transform deck = _deck;
        if (_landedTime < 0f)
        {
            transform.position = Vector3.MoveTowards(transform.position, deck.position, _speed * Time.deltaTime);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, deck.rotation, 90f * Time.deltaTime);
            if (transform.position == deck.position)
            {
                _landedTime = Time.time;
                _speed = 0f;
                _fireable.Repair((int)_fireable.GetHealthMax());
            }
            return;
        }
        if (_landingTimeBlock ? _forsageStage == 0 : Time.time - _landedTime < _landingTime)
        {
            return;
        }
        _orient = deck.eulerAngles;
        _landingOn.SetParkingShip(null);
        _landingOn = null;
        _landingDetected = false;
        CameraAnimationControl landingCamera = FindObjectOfType<CameraAnimationControl>();
        if (landingCamera != null && CameraAnimarionRoot != null)
        {
            landingCamera.OnLandingEnd();
        }
    }

    /// <summary>True from the landing's start until the plane takes off again.</summary>
    public bool GetLanding()
    {
        return GetLandingProcess();
    }

    public bool GetLandingProcess()
    {
        return _landingOn != null;
    }

    /// <summary>True while the plane stands on the deck.</summary>
    public bool GetLandingComplete()
    {
        return _landingOn != null && _landedTime >= 0f;
    }

    /// <summary>While blocked, a landed plane stays on deck until the afterburner is opened.</summary>
    public void SetLandingTimeBlock(bool block)
    {
        _landingTimeBlock = block;
    }

    /// <summary>The plane may land again.</summary>
    public void UnlockLandingBlock()
    {
        _landingBlock = false;
    }

    /// <summary>
    /// Puts the plane on the mothership's deck at once; blocked, it stays there until the afterburner
    /// is opened, and after take-off it may not land until unlocked.
    /// </summary>
    public void FastLandingToMothership(Mothership mothership, Transform point, bool block)
    {
        _landingOn = mothership;
        mothership.SetParkingShip(this);
        _deck = point;
        transform.position = point.position;
        transform.rotation = point.rotation;
        _landedTime = Time.time;
        _speed = 0f;
        _landingTimeBlock = block;
        _landingBlock = block;
    }

    public void Vehicle_Control_Forsage(int stage)
    {
        _forsageStage = _controlForsageStage = stage;
    }

    public bool GetSpecialStatus()
    {
        return _special;
    }

    public void Vehicle_ToogleSpecial_MP(bool state)
    {
        _special = state;
    }

    public bool IsFiring()
    {
        return _controlFirePrimary && _enableWeapons;
    }

    public bool Vehicle_GetDeathStatus()
    {
        return _fireable != null && _fireable._health <= 0f;
    }

    public Vector3 GetRealVelocity()
    {
        return transform.forward * _speed;
    }

    public bool IsAIPlayer()
    {
        return gameObject.GetComponentSafe<AircraftAritifitialInteligence>() != null;
    }

    /// <summary>A hit of the player's lights the target's marker up.</summary>
    public void HitHighlight(GameObject target, float damage)
    {
        VehicelTargetibles hit = VehicleTargets.Find(v => v.target != null && v.target.gameObject == target);
        if (hit != null)
        {
            hit.Highlight();
        }
        if (Hud.instance != null)
        {
            Hud.instance.HitTarget();
        }
    }

    /// <summary>A plane shot down gets no HUD marker.</summary>
    public bool CanDrawHud()
    {
        return !Vehicle_GetDeathStatus();
    }

    public float GetSpeed()
    {
        return _speed;
    }

    /// <summary>A plane lands at cruise speed.</summary>
    public float GetLandingSpeedOptimal()
    {
        return _forwardSpeed;
    }

    public bool GetLandinBlock()
    {
        return _landingBlock;
    }

    /// <summary>Damage from a unit that is not on the network.</summary>
    public void DamageMeOffline(float damage, string weaponName)
    {
        _fireable.AddDamage(null, new FireableObjects.DamageOptions { dmg = damage, weaponName = weaponName });
    }

    /// <summary>The player killed a unit: its reward is paid and the game mode told.</summary>
    public void OfflineKill(KillReward reward, string weaponName, GameObject sender, string distance)
    {
        if (RewardTracker.instance != null)
        {
            RewardTracker.instance.EarnReward(reward._rewardName);
        }
        GameModeBase mode = FindObjectOfType<GameModeBase>();
        if (mode != null)
        {
            mode.OnKIllObject();
            mode.OnPlayerDestroyTarget();
        }
    }

    /// <summary>Damages the target (this plane too) by the weapon named.</summary>
    public void NetworkDamageHim(GameObject target, float damage, string weaponName)
    {
        FireableObjects fireable = target.GetComponentSafe<FireableObjects>();
        if (fireable != null)
        {
            fireable.AddDamage(gameObject, new FireableObjects.DamageOptions { dmg = damage, weaponName = weaponName });
        }
    }

    /// <summary>
    /// The flight ends; the local player watches the others through the spectator cameras.
    /// </summary>
    void OnFireableDeath(string weaponName)
    {
        _speed = 0f;
        _controlFirePrimary = _controlFireSecodary = false;
        ObserverBehaviour observer = FindObjectOfType<ObserverBehaviour>();
        if (_isGlobalPlayer && observer != null)
        {
            observer.StartObserver();
        }
    }

    /// <summary>The follow camera follows this plane.</summary>
    public void EnableCameraControl()
    {
        CameraControl follow = CameraControl.instance;
        if (follow == null)
        {
            return;
        }
        follow.Vehicle = this;
        cameraControl = follow;
        follow.AssignToObject(transform);
    }
}
