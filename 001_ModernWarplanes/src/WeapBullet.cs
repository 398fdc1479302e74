/*
 * A reusable projectile that is configured through SetProjectileInfo, aims at a target and then
 * flies forward every frame, with optional homing, spiral wobble and a delayed drop-style start.
 * Update moves and steers it, while FixedUpdate tests the segment travelled since the previous
 * test for a hit, either by closeness to the target or by a linecast. A hit, lifetime expiry or
 * autodetonation all end in OnDestroyBullet, which applies area damage, spawns sub-projectiles,
 * releases the trail and returns the object to the bullets pool under its id. Hit effects and
 * trails come from a shared effects pool keyed by prefab name and go back to it after a timeout.
 */
using System;
using UnityEngine;
using ModernWarplanes.ObjectPool;
using JsonFx.Json;

[AddComponentMenu("Black Bird/Game/Bullet")]
public class WeapBullet : MonoBehaviour {
    /*
        Public parameters
    */
    [SerializeField]
    private string _id;
    public ProjectileFlyBehaviour FlyBehaviour;
    [Header("Launch type: forward - launch forward, drop down - missile stealth")]
    public ProjectilLaunchType LaunchType;
    [Header("Spewer effect")]
    public GameObject SpewerBullet;
    [Range(0f, 20f)]
    public int SpewerCount;
    public bool AutoCalculateSpewerDamage = true;
    [Header("TV Camera (Need link it)")]
    public WeapBulletTVCamera _tvCamera;
    public VehWeapon Weapon;
    public VehShip Vehicle;
    public Transform VehicleTransform;
    public GameObject EngineFlare;
    public GameObject Trail;
    public GameObject _BulletEndEffect;
    public GameObject _BulletWaterEndEffect;
    [Range(0f, 1000f)]
    public float RadiusDamageDistance;
    /// <summary>
    /// Index 0 is the minimum and index 1 the maximum of a Random.Range damage roll;
    /// SetProjectileInfo overwrites both for every shot, and area damage and sub-projectiles read
    /// them too.
    /// </summary>
    public float[] _bulletDamage = new float[] { 20f, 20f };
    public float _activateTime = 1.2f;
    public float _bulletSpeed = 40f;
    public float _trailDestroyDelay = 3f;
    public float _bulletSpiralRamp = 8f;
    public bool RandomRotateOnStart = true;
    public float _lauchSpear;
    public float _bulletDistanceDetonateRadius = 10f;
    public float _bulletGuidanceSpeed = 0.1f;
    public bool _bulletGuidance;
    public bool _forvardShoot;
    public bool _bulletGuidanceOnInit;
    public bool _bulletSpiral;
    public bool _bulletAutodetonate;
    public bool _bulletDetonateOnExpired;
    public bool _optimized = true;
    public VehicelTargetibles targetible;
    public Transform target;

    /*
        Private parameters
    */
    private float _bulletGuidanceMlt;
    private HeatTrap _targetTrap;
    private string weaponName;
    /// <summary>
    /// Static, so every bullet shares one mask; it is built on the first Awake and used by all
    /// raycasts and linecasts here.
    /// </summary>
    private static LayerMask? _allLayersExceptPlayerCollision;
    private GameObject _trail;
    private float _activationDelay;
    private float _gravityVelocity;
    private Vector3 _lastPosition;
    private LayerMask _playerLayerMask;
    /// <summary>
    /// Absolute expiry time on the Time.timeSinceLevelLoad clock, set when the bullet is enabled.
    /// </summary>
    private float _destroyTimestamp;
    /// <summary>
    /// Vector3.zero means no point; Update treats a zero target point as "nothing to steer at".
    /// </summary>
    private Vector3 _verticallyGuidancePoint = Vector3.zero;
    /// <summary>
    /// Seconds that a VERTICALLY bullet climbs before guidance starts.
    /// </summary>
    private float _verticallyDelay = 1f;
    /// <summary>
    /// Offset added to the target position after a heat trap retargets the bullet; ResetData zeroes
    /// it for each shot.
    /// </summary>
    private Vector3 _trapOffset = Vector3.zero;
    private bool _isActivated = true;
    [SerializeField]
    private float _timeToLive = 10f;

    /*
        Get/set
    */
    public string id {
        get {
            return _id;
        }
    }

    public VehShip targetingVehicle {
        get;
        private set;
    }

    /// <summary>
    /// The setter calls OnActivateUpdated on every assignment, even when the value does not change,
    /// so trail, flare and parenting are reapplied each time.
    /// </summary>
    private bool IsActivated {
        get {
            return _isActivated;
        }
        set {
            _isActivated = value;
            OnActivateUpdated(_isActivated);
        }
    }

    /*
        Init
    */
    private void Awake() {
        SetupLayerMask();
        _playerLayerMask = LayerMask.GetMask("Player", "Default");
    }

    private void SetupLayerMask() {
        if (!_allLayersExceptPlayerCollision.HasValue) {
            // With -1 every bit is set, so clearing one bit leaves every layer except
            // PlayerCollision; for example, if that layer were 9, bit 512 would be removed.
            int allLayers = -1;
            int playerCollisionLayer = 1 << LayerMask.NameToLayer("PlayerCollision");
            _allLayersExceptPlayerCollision = (LayerMask)(allLayers & ~playerCollisionLayer);
        }
    }

    /// <summary>
    /// Clears per-shot state so that a pooled bullet does not keep the previous shot's target, trap
    /// offset, climb timing or drop velocity.
    /// </summary>
    private void ResetData() {
        _bulletDetonateOnExpired = false;
        IsActivated = true;
        _verticallyDelay = 1f;
        _verticallyGuidancePoint = Vector3.zero;
        _bulletGuidanceMlt = 0f;
        _gravityVelocity = 0f;
        _lastPosition = Vector3.zero;
        target = null;
        targetingVehicle = null;
        targetible = null;
        _trapOffset = Vector3.zero;
    }

    private void EnableBullet() {
        if (Trail != null && _trail == null) {
            // The trail is shown when optimisation is off for the bullet or for its owning
            // vehicle, and guided bullets always get one; it is parented so that it follows the
            // bullet.
            bool showTrail = !_optimized || (Vehicle != null && !Vehicle._Optimize);
            if (showTrail || _bulletGuidance) {
                _trail = GetEffect(Trail, transform.position, transform.rotation, false);
                if (_trail != null) {
                    _trail.transform.SetParent(transform);
                }
            }
        }

        // A DROPDOWN bullet starts inactive and falls under its owner for _activateTime before it
        // flies; other types are activated at once.
        if (LaunchType == ProjectilLaunchType.DROPDOWN) {
            PrepareActivated();
        } else {
            IsActivated = true;
        }

        // This is applied after aiming, so it adds spread: pitch and yaw fall within ±_lauchSpear
        // degrees and roll anywhere within ±180.
        if (RandomRotateOnStart) {
            transform.Rotate(UnityEngine.Random.Range(-_lauchSpear, _lauchSpear), UnityEngine.Random.Range(-_lauchSpear, _lauchSpear), UnityEngine.Random.Range(-180f, 180f));
        }

        _lastPosition = transform.position;
        // For example, at level time 30 s with _timeToLive 10, the bullet expires after 40 s.
        _destroyTimestamp = Time.timeSinceLevelLoad + _timeToLive;
    }

    /// <summary>
    /// Points the bullet at the owner's current target. For forward shots at a vehicle it aims
    /// ahead of it: at 200 units and speed 40 the flight time is 5 s, so it aims at position +
    /// velocity × 5.
    /// </summary>
    private void TryPredict() {
        if (Vehicle == null) {
            return;
        }

        GameObject vehicleTarget = Vehicle._vehicleTarget;
        if (vehicleTarget == null) {
            return;
        }

        Vector3 lookPoint = vehicleTarget.transform.position;
        VehShip aimedVehicle = vehicleTarget.GetComponent<VehShip>();
        if (_forvardShoot && aimedVehicle != null) {
            float distance = Vector3.Distance(transform.position, aimedVehicle.transform.position);
            float flyTime = distance / _bulletSpeed;
            Vector3 predictedPoint = aimedVehicle.transform.position + aimedVehicle.GetRealVelocity() * flyTime;
            lookPoint = predictedPoint;
        }
        transform.LookAt(lookPoint);
    }

    private void PrepareActivated() {
        _activationDelay = _activateTime;
        IsActivated = false;
    }

    /// <summary>
    /// While inactive, the bullet is parented to the owning vehicle, so the local-space fall in
    /// UpdateNotActivated moves with the owner; on activation it is unparented to fly in world
    /// space.
    /// </summary>
    private void OnActivateUpdated(bool activated) {
        if (_trail != null) {
            _trail.gameObject.SetActive(activated);
        }
        if (EngineFlare != null) {
            EngineFlare.gameObject.SetActive(activated);
        }
        if (Vehicle != null) {
            transform.SetParent(activated ? null : Vehicle.transform);
        }
    }

    /// <summary>
    /// The climb time is a third of the straight-line flight time: a target 300 units away at speed
    /// 40 takes 7.5 s, which gives a 2.5 s climb. With no vehicle target, a forward raycast
    /// supplies the guidance point, and if nothing is hit the delay stays at 1 s from ResetData.
    /// </summary>
    private void CalculateDistanceForVerticallyWeapon() {
        if (FlyBehaviour != ProjectileFlyBehaviour.VERTICALLY) {
            return;
        }

        Vector3 targetPoint = Vector3.zero;
        if (targetingVehicle != null) {
            targetPoint = targetingVehicle.transform.position;
        } else {
            RaycastHit hit;
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            if (Physics.Raycast(transform.position, forward, out hit, int.MaxValue, _allLayersExceptPlayerCollision.Value) && hit.collider != null) {
                _verticallyGuidancePoint = hit.point;
                targetPoint = _verticallyGuidancePoint;
            }
        }

        if (targetPoint != Vector3.zero) {
            float distance = Vector3.Distance(targetPoint, transform.position);
            if (_bulletSpeed > 0f) {
                _verticallyDelay = distance / _bulletSpeed / 3f;
            }
        }
    }

    /*
        Update
    */
    private void UpdateNotActivated() {
        // The fall accelerates at 2.4 units/s², so after one second it is sinking at 2.4 units/s
        // in the parent's local space.
        _gravityVelocity += 2.4f * Time.deltaTime;
        transform.localPosition += new Vector3(0f, -_gravityVelocity, 0f) * Time.deltaTime;
    }

    /// <summary>
    /// Once the activation delay runs out, the bullet activates and keeps flying in that same frame
    /// rather than waiting a frame.
    /// </summary>
    private void Update() {
        if (!IsActivated) {
            UpdateNotActivated();
            _activationDelay -= Time.deltaTime;
            if (_activationDelay > 0f) {
                return;
            }
            IsActivated = true;
        }

        if (IsActivated && _destroyTimestamp < Time.timeSinceLevelLoad) {
            DestroyByLifetime();
            return;
        }

        // The default steer point is the vertical guidance point, which stays zero unless the
        // forward raycast found one.
        Vector3 targetPoint = _verticallyGuidancePoint;
        if (_bulletGuidance) {
            // _bulletGuidanceMlt starts at 0 and rises by 3 per second up to about 3, so turning
            // starts gentle; the step uses last frame's value, e.g. 0.02 s × 0.1 × 3 gives a 0.006
            // Slerp fraction.
            float guidanceStep = Time.deltaTime * _bulletGuidanceSpeed * _bulletGuidanceMlt;
            bool canGuide = true;
            if (FlyBehaviour == ProjectileFlyBehaviour.VERTICALLY && _verticallyDelay > 0f) {
                canGuide = false;
                _verticallyDelay -= Time.deltaTime;
                // During the climb the bullet pitches up at 25 degrees per second and does not
                // steer.
                transform.Rotate(-Vector3.right * Time.deltaTime * 25f);
            }

            if (canGuide) {
                if (target != null) {
                    targetPoint = target.position + _trapOffset;
                }

                // A zero point means there is nothing to home on; autodetonating bullets end here
                // instead of flying straight.
                if (targetPoint == Vector3.zero) {
                    if (_bulletAutodetonate) {
                        OnDestroyBullet();
                    }
                } else {
                    if (_bulletGuidanceMlt < 3f) {
                        _bulletGuidanceMlt += Time.deltaTime * 3f;
                    }
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetPoint - transform.position), guidanceStep);
                }
            }
        }

        if (_bulletSpiral) {
            UpdateSpiral(targetPoint);
        }
        UpdatePosition();
    }

    /// <summary>
    /// Hit tests run only while active, so a dropped bullet still hanging under its owner cannot
    /// hit anything.
    /// </summary>
    private void FixedUpdate() {
        if (IsActivated) {
            CheckBulletHit();
        }
    }

    private void UpdateSpiral(Vector3 targetPoint) {
        float distance = Vector3.Distance(transform.position, targetPoint);
        float maxDistance = 500f;
        // Lerp clamps its t to 0–1, so the factor is distance/500 capped at 1: at 250 units it is
        // 0.5, and the wobble shrinks as the bullet closes in.
        float factor = Mathf.Lerp(0f, maxDistance, distance / maxDistance) / maxDistance;
        // The sine on up and cosine on right trace a circle; with ramp 8 the peak drift is 60/8 =
        // 7.5 units per second.
        transform.position += transform.up * (Mathf.Sin(Time.time) / _bulletSpiralRamp * 60f * Time.deltaTime) * factor;
        transform.position += transform.right * (Mathf.Cos(Time.time) / _bulletSpiralRamp * 60f * Time.deltaTime) * factor;
    }

    private void UpdatePosition() {
        transform.position += transform.forward * _bulletSpeed * Time.deltaTime;
    }

    /// <summary>
    /// The proximity test catches a target that passed near the travelled segment, within
    /// _bulletDistanceDetonateRadius, even when the linecast misses its collider; only the local
    /// player's or guided bullets use it.
    /// </summary>
    private void CheckBulletHit() {
        if (Vehicle != null) {
            if (Vehicle._isGlobalPlayer || _bulletGuidance) {
                if (target != null) {
                    float distanceToTarget = LineToPointDistance(_lastPosition, transform.position, target.position + _trapOffset);
                    if (distanceToTarget < _bulletDistanceDetonateRadius) {
                        FireableObjects targetFireable = SafeGetComponent.GetComponentSafe<FireableObjects>(target);
                        CheckHit(targetFireable, target.gameObject);
                        return;
                    }
                }
            }
        }

        RaycastHit hit;
        if (Physics.Linecast(_lastPosition, transform.position, out hit, _allLayersExceptPlayerCollision.Value)) {
            // Colliders under the owner's root are skipped, so a bullet never hits the vehicle
            // that fired it and keeps flying.
            Transform ownerRoot = null;
            if (Vehicle != null) {
                ownerRoot = Vehicle.transform.root;
            } else if (VehicleTransform != null) {
                ownerRoot = VehicleTransform.transform.root;
            }

            // At speed 40 and fixedDeltaTime 0.02 this is 0.8 units, but if Update moved the
            // bullet 2 units since the last check, the limit becomes 2.
            float stepDistance = Mathf.Max(_bulletSpeed * Time.fixedDeltaTime, Vector3.Distance(_lastPosition, transform.position));
            // Only hits within one physics step of the current position, or within the segment
            // travelled since the last check when a slow frame made it longer, count.
            if (Vector3.Distance(transform.position, hit.point) < stepDistance) {
                if (ownerRoot == null || hit.collider.transform.root != ownerRoot) {
                    FireableObjects hitFireable = SafeGetComponent.GetComponentSafe<FireableObjects>(hit.collider.gameObject);
                    CheckHit(hitFireable, hit.collider.gameObject);
                }
            }
        }
        // The next check's segment starts here, which covers the whole path between physics steps.
        _lastPosition = transform.position;
    }

    /// <summary>
    /// The trail is detached so it fades in place and is returned to the effects pool under the
    /// prefab name after _trailDestroyDelay; clearing _trail lets EnableBullet create a new one
    /// when the bullet is reused.
    /// </summary>
    private void DestroyTrail() {
        if (_trail != null) {
            _trail.transform.parent = null;
            if (Trail != null) {
                AddPoolByTimeout(_trail, Trail.name, _trailDestroyDelay);
            } else {
                Destroy(_trail, _trailDestroyDelay);
            }
            _trail = null;
        }
    }

    /*
        Geometry helpers
    */
    public static Vector3 NearestPointOnFiniteLine(Vector3 start, Vector3 end, Vector3 pnt) {
        // Projects pnt onto the segment and clamps the projection to its length: with start
        // (0,0,0), end (10,0,0) and point (15,3,0) the projection 15 clamps to 10, giving
        // (10,0,0). If start equals end, Normalize yields zero and start is returned.
        Vector3 line = end - start;
        float length = line.magnitude;
        line.Normalize();
        Vector3 toPoint = pnt - start;
        float projection = Vector3.Dot(toPoint, line);
        projection = Mathf.Clamp(projection, 0f, length);
        return start + line * projection;
    }

    /// <summary>
    /// Continuing the example, the distance from (10,0,0) to (15,3,0) is √34 ≈ 5.83.
    /// </summary>
    public static float LineToPointDistance(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
        Vector3 nearestPoint = NearestPointOnFiniteLine(lineStart, lineEnd, point);
        return Vector3.Distance(nearestPoint, point);
    }

    /// <summary>
    /// Area damage applies only to the local player's bullets with a positive radius.
    /// </summary>
    private void CheckRadiusDamage() {
        if (!(RadiusDamageDistance > 0f) || Vehicle == null || !Vehicle._isGlobalPlayer) {
            return;
        }

        Player[] players = FindObjectsOfType(typeof(Player)) as Player[];
        if (players == null) {
            return;
        }

        foreach (Player player in players) {
            if (player == null || player.gameObject == gameObject) {
                continue;
            }

            VehShip playerVehicle = player.Vehicle;
            if (playerVehicle == null || playerVehicle.Vehicle_GetDeathStatus()) {
                continue;
            }

            float distance = Vector3.Distance(transform.position, player.transform.position);
            if (distance > RadiusDamageDistance) {
                continue;
            }

            PhotonView photonView = Extensions.GetPhotonView(player.gameObject);
            if (photonView != null) {
                PhotonPlayer owner = PhotonPlayer.Find(photonView.ownerId);
                if (owner != null && owner.CustomProperties != null && owner.CustomProperties.ContainsKey("team")) {
                    // Players whose Photon owner's "team" matches the shooter's team are skipped;
                    // a non-integer team value counts as 0.
                    int team = owner.CustomProperties["team"] is int ? (int)owner.CustomProperties["team"] : 0;
                    if (team == Vehicle.Pilot.Plyer_GetTeam()) {
                        continue;
                    }
                }
            }

            RaycastHit hit;
            // A player behind another collider gets no area damage.
            if (Physics.Raycast(new Ray(transform.position, player.transform.position - transform.position), out hit, int.MaxValue, _allLayersExceptPlayerCollision.Value) && hit.collider.gameObject != player.gameObject) {
                continue;
            }

            // Falloff is linear: with radius 100 at distance 25 the factor is 0.75, so a roll of
            // 20 deals 15.
            float damage = Mathf.Abs(1f - 1f / RadiusDamageDistance * distance) * UnityEngine.Random.Range(_bulletDamage[0], _bulletDamage[1]);
            Vehicle.NetworkDamageHim(player.gameObject, damage, weaponName);
            Vehicle.HitHighlight(player.gameObject, damage);
        }
    }

    /*
        Setup projectile
    */
    public void SetProjectileInfo(VehShip _Vehicle, VehWeapon _Weapon = null, VehicelTargetibles targetible = null, float dmg1 = 0f, float dmg2 = 0f, string weaponN = "", bool guidanceOnInit = true) {
        // Sets the owner before the shared setup, because that setup reads Vehicle for targeting
        // and guidance; the TV camera is switched on only for the local player.
        Vehicle = _Vehicle;
        SetProjectileInfo(_Weapon, targetible, dmg1, dmg2, weaponN, guidanceOnInit);
        if (_tvCamera != null && _Vehicle != null && _Vehicle._isGlobalPlayer) {
            _tvCamera.Initialize();
        }
    }

    /// <summary>
    /// With no owning vehicle, targeting relies on targetible alone and self-hit filtering uses
    /// this transform's root; no TV camera is used.
    /// </summary>
    public void SetProjectileInfo(Transform _VehicleTransform, VehWeapon _Weapon = null, VehicelTargetibles targetible = null, float dmg1 = 0f, float dmg2 = 0f, string weaponN = "", bool guidanceOnInit = true) {
        Vehicle = null;
        VehicleTransform = _VehicleTransform;
        SetProjectileInfo(_Weapon, targetible, dmg1, dmg2, weaponN, guidanceOnInit);
    }

    /// <summary>
    /// Order matters: ResetData clears the last shot, the target has to be resolved before trap and
    /// alert registration, and aiming runs before EnableBullet adds spread and starts the lifetime
    /// clock.
    /// </summary>
    private void SetProjectileInfo(VehWeapon _Weapon = null, VehicelTargetibles targetible = null, float dmg1 = 0f, float dmg2 = 0f, string weaponN = "", bool guidanceOnInit = true) {
        ResetData();
        Weapon = _Weapon;
        weaponName = weaponN;

        Targetable targetable = null;
        if (targetible != null) {
            this.targetible = targetible;
            targetable = targetible.target;
        }

        // If no explicit target is given, the owner's current target is used when it has a
        // Targetable.
        if (Vehicle != null && targetable == null) {
            GameObject vehicleTarget = Vehicle._vehicleTarget;
            targetable = vehicleTarget != null ? vehicleTarget.GetComponent<Targetable>() : null;
        }

        if (targetable != null) {
            target = targetable.transform;
        }

        if (target != null) {
            targetingVehicle = target.GetComponent<VehShip>();
        }

        _bulletDamage[0] = dmg1;
        _bulletDamage[1] = dmg2;

        // guidanceOnInit is stored only for the local player; otherwise the previous value stays.
        if (Vehicle != null && Vehicle._isGlobalPlayer) {
            _bulletGuidanceOnInit = guidanceOnInit;
        }

        // Only guided bullets aimed at a vehicle register with its HeatTrap and alert detector;
        // OnDestroyBullet undoes both.
        if (targetingVehicle != null && _bulletGuidance) {
            _targetTrap = targetingVehicle.GetComponent<HeatTrap>();
            if (_targetTrap != null) {
                _targetTrap.RegisterBullet(this);
            }
            if (targetingVehicle._alertDetector != null) {
                targetingVehicle._alertDetector.AddAlert(this);
            }
        }

        TryPredict();
        CalculateDistanceForVerticallyWeapon();
        EnableBullet();
    }

    /// <summary>
    /// Keeps the same target transform but aims at a random point within trap.maxDistance of it;
    /// both steering and the proximity test add this offset.
    /// </summary>
    public void RetargetToTrap(HeatTrap trap) {
        if (trap == null) {
            return;
        }
        _trapOffset = trap.maxDistance * UnityEngine.Random.insideUnitSphere;
    }

    /// <summary>
    /// For example, 10 s of lifetime at speed 40 gives a range of 400 units.
    /// </summary>
    public float Projectile_GetFireRange() {
        return _timeToLive * _bulletSpeed;
    }

    /*
        Destroy
    */
    private void DestroyByLifetime() {
        // ResetData clears _bulletDetonateOnExpired for every shot, so the end effect shows only
        // if the flag is set again after setup.
        if (_bulletDetonateOnExpired && _BulletEndEffect != null) {
            GetEffect(_BulletEndEffect, transform.position, transform.rotation, true);
        }
        OnDestroyBullet();
    }

    /// <summary>
    /// Area damage and sub-projectiles run first, while the bullet still has its position and
    /// damage; deactivating it then stops Update and FixedUpdate until it is taken from the pool
    /// again.
    /// </summary>
    private void OnDestroyBullet() {
        CheckRadiusDamage();
        UseSpewer();
        DestroyTrail();

        if (targetingVehicle != null && targetingVehicle._alertDetector != null) {
            targetingVehicle._alertDetector.RemoveAlert(this);
        }

        if (_tvCamera != null && Vehicle != null && Vehicle._isGlobalPlayer) {
            _tvCamera.Hide();
        }

        if (_targetTrap != null) {
            _targetTrap.UnregisterBullet(this);
        }

        // Stored under this bullet's id, which is the key UseSpewer uses to fetch reusable
        // bullets.
        ObjectsPoolsManager.instance.bullets.Add(id, this);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Spawns SpewerCount sub-bullets at this position, reusing pooled ones when the prefab has an
    /// id and instantiating otherwise. Each is set up with guidanceOnInit false, and a Weapon is
    /// required because its item name is passed on.
    /// </summary>
    private void UseSpewer() {
        if (SpewerBullet == null || SpewerCount <= 0 || Weapon == null) {
            return;
        }

        WeapBullet spewerPrefab = SpewerBullet.GetComponent<WeapBullet>();
        if (spewerPrefab == null) {
            return;
        }

        for (int i = 0; i < SpewerCount; i++) {
            WeapBullet bullet = null;
            if (!string.IsNullOrEmpty(spewerPrefab.id)) {
                ObjectsPoolsManager poolsManager = ObjectsPoolsManager.instance;
                Pool<WeapBullet> bulletsPool = poolsManager != null ? poolsManager.bullets : null;
                if (bulletsPool != null) {
                    bullet = ObjectsPoolsManager.instance.bullets.Get(spewerPrefab.id);
                }
            }

            if (bullet == null) {
                bullet = Instantiate<WeapBullet>(spewerPrefab, transform.position, transform.rotation);
            } else {
                bullet.transform.position = transform.position;
                bullet.transform.rotation = transform.rotation;
                bullet.gameObject.SetActive(true);
            }

            if (bullet == null) {
                continue;
            }

            BB_Item weaponItem = SafeGetComponent.GetComponentSafe<BB_Item>(Weapon);
            // With auto damage the parent's range is split: 20–40 over 4 sub-bullets gives each
            // 5–10.
            float minDamage = AutoCalculateSpewerDamage ? _bulletDamage[0] / SpewerCount : bullet._bulletDamage[0];
            float maxDamage = AutoCalculateSpewerDamage ? _bulletDamage[1] / SpewerCount : bullet._bulletDamage[1];
            if (Vehicle != null) {
                bullet.SetProjectileInfo(Vehicle, Weapon, targetible, minDamage, maxDamage, weaponItem.GetItemName(), false);
            } else {
                bullet.SetProjectileInfo(VehicleTransform, Weapon, targetible, minDamage, maxDamage, weaponItem.GetItemName(), false);
            }
        }
    }

    /*
        Hit
    */
    private void CheckHit(FireableObjects hittedFireable, GameObject hittedGO) {
        // Damage needs a FireableObjects component, but any hit GameObject still shows an effect
        // and ends the bullet.
        if (hittedFireable != null) {
            AddDamage(hittedFireable, hittedGO);
        }
        if (hittedGO != null) {
            ShowHitEffect(hittedGO);
            OnDestroyBullet();
        }
    }

    /// <summary>
    /// Bullets owned by a remote network player deal no damage here; bullets with no owner, owned
    /// by the local player or owned by a vehicle that is not a network player roll damage and apply
    /// it.
    /// </summary>
    private void AddDamage(FireableObjects hittedFireable, GameObject hittedGO) {
        if (Vehicle == null || Vehicle._isGlobalPlayer || !Vehicle._isNetPlayer) {
            float damage = UnityEngine.Random.Range(_bulletDamage[0], _bulletDamage[1]);
            // Networked targets are damaged in one of three ways: an ownerless bullet uses the
            // target's own call only when the target is local or not a network player, an AI owner
            // uses offline damage, and any other owner uses networked damage plus a hit highlight.
            if (SafeGetComponent.GetComponentSafe<PhotonView>(hittedGO) != null) {
                if (Vehicle == null) {
                    VehShip hitVehicle = SafeGetComponent.GetComponentSafe<VehShip>(hittedGO);
                    if (hitVehicle != null) {
                        if (hitVehicle._isGlobalPlayer || !hitVehicle._isNetPlayer) {
                            hitVehicle.NetworkDamageHim(hittedGO, damage, weaponName);
                        }
                    }
                } else if (Vehicle.IsAIPlayer()) {
                    VehShip hitVehicle = SafeGetComponent.GetComponentSafe<VehShip>(hittedGO);
                    if (hitVehicle != null) {
                        hitVehicle.DamageMeOffline(damage, weaponName);
                    }
                } else {
                    Vehicle.NetworkDamageHim(hittedGO, damage, weaponName);
                    Vehicle.HitHighlight(hittedGO, damage);
                }
            } else {
                // Non-networked targets receive the damage as an "AddDamage" message carrying the
                // roll and weapon name.
                FireableObjects.DamageOptions options = new FireableObjects.DamageOptions() { dmg = damage, weaponName = weaponName };
                hittedFireable.SendMessage("AddDamage", options);
            }
        }
    }

    /// <summary>
    /// Water hits show the water effect facing up, which is -90° about X. Only a null object gives
    /// an empty tag, so untagged objects still get the normal end effect.
    /// </summary>
    private void ShowHitEffect(GameObject hittedGO) {
        string hitTag = hittedGO != null ? hittedGO.tag : string.Empty;
        if (hitTag == "Water") {
            GetEffect(_BulletWaterEndEffect, transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)), true);
        } else if (!string.IsNullOrEmpty(hitTag)) {
            GetEffect(_BulletEndEffect, transform.position, transform.rotation, true);
        }
    }

    /*
        Effects pool
    */
    public GameObject GetEffect(GameObject prefab, Vector3 position, Quaternion rotation, bool destroyByTimeout = false) {
        // Looks up a pooled instance by prefab name and instantiates one only when the pool has
        // none. A reused instance is moved and reactivated, and a flagged effect returns to the
        // pool after 2 s.
        if (prefab == null) {
            return null;
        }

        GameObject effect = ObjectsPoolsManager.instance.effects.Get(prefab.name);
        if (effect == null) {
            effect = Instantiate<GameObject>(prefab, position, rotation);

            // Self-destruct behaviour is turned off on new instances so that they survive to be
            // pooled rather than destroyed.
            TimeOutDestroy timeOutDestroy = SafeGetComponent.GetComponentSafe<TimeOutDestroy>(effect);
            if (timeOutDestroy != null) {
                timeOutDestroy.enabled = false;
            }

            DestroyByTime destroyByTime = SafeGetComponent.GetComponentSafe<DestroyByTime>(effect);
            if (destroyByTime != null) {
                destroyByTime.enabled = false;
            }

            TrailRenderer trailRenderer = SafeGetComponent.GetComponentSafe<TrailRenderer>(effect);
            if (trailRenderer != null) {
                trailRenderer.autodestruct = false;
            }
        } else {
            effect.transform.position = position;
            effect.transform.rotation = rotation;
            effect.gameObject.SetActive(true);
        }

        if (destroyByTimeout) {
            AddPoolByTimeout(effect, prefab.name, 2f);
        }
        return effect;
    }

    /// <summary>
    /// Reuses any TimeOutPool already on the object, so it is added at most once, then rearms it
    /// with the new timeout and pool key.
    /// </summary>
    public void AddPoolByTimeout(GameObject obj, string key, float timeout) {
        TimeOutPool timeOutPool = SafeGetComponent.GetComponentSafe<TimeOutPool>(obj);
        if (timeOutPool == null) {
            timeOutPool = obj.AddComponent<TimeOutPool>();
        }
        if (timeOutPool != null) {
            timeOutPool.Initialize(timeout, key);
        }
    }
}
