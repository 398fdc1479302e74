/*
 * Each frame a living unit rebuilds its list of enemy targets within attack range, nearest first,
 * and then runs and steers by its current order. When the nearest target changes,
 * OnChangeCurrentTarget lets a subclass react, for example by ordering an attack. A new order
 * always replaces the current one, and a finished move order starts a new patrol leg under
 * PATROL_AND_ATTACK. Death comes through the OnFireableDeath message and runs only once. It shows
 * the effect, pays the reward, then calls OnDeath.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy unit. It works through one order at a time (move somewhere, attack a target): on
/// patrol it moves to random points around where it started, and it attacks the nearest enemy of
/// the game mode's targets within its range. At zero health it dies: its effect shows and its
/// kill reward is paid.
/// </summary>
public abstract class AritifitialInteligence : MonoBehaviour
{
    public bool _detectLongTimeAssigments;
    public float _movementTargetReachRadius = 20f;
    public AritifitialInteligenceMovementType _movementType;
    public AritifitialInteligenceBehaviour _behaviour;
    public NavMeshAgent NavMesh;
    public float _speed = 10f;
    public float _turnSpeed = 30f;
    public float _patrolRange = 300f;
    public float _attackRange = 800f;
    public int _team;
    public GameObject _deathEffect;
    public KillReward _rewardFromKill;

    /// <summary>
    /// Rebuilt every frame, nearest first, so index 0 is always the current target.
    /// </summary>
    protected List<VehicelTargetibles> _targetiblesList = new List<VehicelTargetibles>();
    protected bool _isDead;

    /// <summary>
    /// Targets added here are never picked again; the shown code only adds to it.
    /// </summary>
    private readonly List<Targetable> _ignoreTargets = new List<Targetable>();
    private AritifitialInteligenceAssigment _assigment;
    private Targetable _currentTarget;
    private Vector3 _home;

    public bool IsDead
    {
        get { return _isDead; }
    }

    protected virtual void Start()
    {
        // Patrol points are offsets from where the unit stands at Start.
        _home = transform.position;
        if (NavMesh == null)
        {
            NavMesh = GetComponent<NavMeshAgent>();
        }
        if (_behaviour == AritifitialInteligenceBehaviour.PATROL_AND_ATTACK)
        {
            Order_MoveToRandomRange(true);
        }
    }

    protected virtual void Update()
    {
        if (_isDead)
        {
            return;
        }
        // Searching first lets an attack order issued on a target change steer in the same frame.
        SearchTargets();
        UpdateControl();
    }

    private void SearchTargets()
    {
        _targetiblesList = GameMode.instance.Targets
            .Where(t => t != null && t.gameObject != gameObject && !_ignoreTargets.Contains(t) && IsEnemy(t))
            .Where(t => Vector3.Distance(t.transform.position, transform.position) <= _attackRange)
            .OrderBy(t => Vector3.Distance(t.transform.position, transform.position))
            .Select(t => new VehicelTargetibles { target = t })
            .ToList();
        Targetable nearest = _targetiblesList.Count > 0 ? _targetiblesList[0].target : null;
        // The callback fires only on a new non-null nearest target. When every target leaves
        // range, _currentTarget becomes null silently and the current order stays.
        if (nearest != _currentTarget)
        {
            _currentTarget = nearest;
            if (nearest != null)
            {
                OnChangeCurrentTarget(_targetiblesList[0]);
            }
        }
    }

    /// <summary>A plane of another team, or a living unit of another team.</summary>
    private bool IsEnemy(Targetable target)
    {
        Player pilot = target.GetComponent<Player>();
        if (pilot != null)
        {
            // A player counts only while his vehicle exists, is alive and is on another team.
            return pilot.Vehicle != null && !pilot.Vehicle.Vehicle_GetDeathStatus() && pilot.Plyer_GetTeam() != _team;
        }
        // Taken from the parent, so a targetable child of a unit resolves to that unit.
        AritifitialInteligence unit = target.GetComponentInParent<AritifitialInteligence>();
        return unit != null && !unit._isDead && unit._team != _team;
    }

    /// <summary>Moves by the current order: to its point, or after its target.</summary>
    protected virtual void UpdateControl()
    {
        if (_assigment == null)
        {
            return;
        }
        _assigment.UpdateAssigment();
        // Checked again because the update may end the order. NAVMESH units are moved by their
        // agent and skip steering here.
        if (_assigment == null || _movementType != AritifitialInteligenceMovementType.DEFAULT)
        {
            return;
        }
        AritifitialInteligenceAssigmentMove move = _assigment as AritifitialInteligenceAssigmentMove;
        AritifitialInteligenceAssigmentAttackTarget attack = _assigment as AritifitialInteligenceAssigmentAttackTarget;
        // Move orders steer to their point; any other order steers to the target's current
        // position.
        MoveTowards(move != null ? move.GetDestiny() : attack.GetTarget().target.transform.position);
    }

    /// <summary>Turns and moves towards the point, keeping its height.</summary>
    protected virtual void MoveTowards(Vector3 destiny)
    {
        // Flattening y means the unit turns only about the vertical: with the unit at y 50 and a
        // point at y 120, it aims at y 50.
        destiny.y = transform.position.y;
        // Skipped when already there, since LookRotation of a zero vector has no direction.
        if (destiny != transform.position)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(destiny - transform.position), _turnSpeed * Time.deltaTime);
        }
        transform.position = Vector3.MoveTowards(transform.position, destiny, _speed * Time.deltaTime);
    }

    protected virtual void OnChangeCurrentTarget(VehicelTargetibles target)
    {
    }

    public virtual void OnAssigmentCompleted(AritifitialInteligenceAssigment assigment)
    {
        // Only the current order is cleared, so a stale order finishing cannot drop a newer one.
        if (assigment == _assigment)
        {
            _assigment = null;
        }
        if (assigment is AritifitialInteligenceAssigmentMove && _behaviour == AritifitialInteligenceBehaviour.PATROL_AND_ATTACK)
        {
            Order_MoveToRandomRange(true);
        }
    }

    public AritifitialInteligenceAssigment GetCurrentAssigment()
    {
        return _assigment;
    }

    /// <summary>Moves to a random point of the patrol range; on the surface it keeps its height.</summary>
    public void Order_MoveToRandomRange(bool onSurface)
    {
        // With _patrolRange 300, the point lies up to 300 across. When not on the surface, its
        // height offset is within ±60 (0.2 × 300).
        Vector2 offset = Random.insideUnitCircle * _patrolRange;
        Vector3 destiny = _home + new Vector3(offset.x, onSurface ? 0f : Random.Range(-_patrolRange, _patrolRange) * 0.2f, offset.y);
        var move = new AritifitialInteligenceAssigmentMove { _aritifitialInteligence = this };
        move.Initialize();
        _assigment = move;
        // The move order still records the point, so its completion can be judged for NAVMESH
        // units too.
        if (NavMesh != null && _movementType == AritifitialInteligenceMovementType.NAVMESH)
        {
            NavMesh.SetDestination(destiny);
        }
        move.SetDestiny(destiny);
    }

    public void Order_AttackTarget(VehicelTargetibles target)
    {
        var attack = new AritifitialInteligenceAssigmentAttackTarget { _aritifitialInteligence = this };
        attack.Initialize();
        _assigment = attack;
        attack.SetTarget(target);
    }

    public void AddInIgroneTargetList(Targetable target)
    {
        _ignoreTargets.Add(target);
    }

    public virtual void SetFireMultiplier(float mult)
    {
    }

    public virtual void SetHpMultiplier(float mult)
    {
        FireableObjects fireable = gameObject.GetComponentSafe<FireableObjects>();
        // A multiplier of 1.5 turns 1000 into a 1500 maximum with full health. It writes the field
        // directly, so the health callbacks are not called.
        fireable._healthMax *= mult;
        fireable._health = fireable._healthMax;
    }

    /// <summary>Health at zero: the unit dies by the weapon named.</summary>
    void OnFireableDeath(string weaponName)
    {
        Death(weaponName);
    }

    protected virtual void Death(string weaponName)
    {
        // Guards against a second death message paying the reward twice.
        if (_isDead)
        {
            return;
        }
        _isDead = true;
        if (_deathEffect != null)
        {
            Instantiate(_deathEffect, transform.position, transform.rotation);
        }
        if (_rewardFromKill != null && GameMode.instance.GlobalPlayer != null)
        {
            // The reward gets the distance to the local player as text; no reward is paid before
            // he spawns.
            _rewardFromKill.AddReward(weaponName, gameObject, Vector3.Distance(transform.position, GameMode.instance.GlobalPlayer.transform.position).ToString());
        }
        OnDeath();
    }

    protected virtual void OnDeath()
    {
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
