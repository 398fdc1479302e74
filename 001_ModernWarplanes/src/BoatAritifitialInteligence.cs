/*
 * Drives a boat on top of the shared AritifitialInteligence base. Start runs the base setup, then
 * adds the boat's own turrets to its ignore list. Each frame while alive, it passes its target
 * list to every turret and switches the engine particles on or off by movement. A new current
 * target becomes an attack order, and when an attack assignment completes the boat is ordered to a
 * random range. Death stops navigation, spawns an effect, removes the Targetable, pays the kill
 * reward, then runs OnDeath, which kills the turrets and starts the death animation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// Guarantees the Targetable that Setup caches in _myTargetable.
/// </summary>
[RequireComponent(typeof(Targetable))]
public class BoatAritifitialInteligence : AritifitialInteligence
{
    [Header("Animations")]
    public Animator _BoatAnimator;

    [Header("Turret list, need to be signed")]
    public List<TurretAritifitialInteligence> _turretList = new List<TurretAritifitialInteligence>();

    [Header("Engine particles")]
    public List<ParticleSystem> _engineParticleSystems;

    private Targetable _myTargetable;

    protected override void Start()
    {
        base.Start();
        Setup();
    }

    private void Setup()
    {
        foreach (var turret in _turretList)
        {
            if (turret != null)
            {
                AddInIgroneTargetList(SafeGetComponent.GetComponentSafe<Targetable>(turret));
            }
        }

        _myTargetable = SafeGetComponent.GetComponentSafe<Targetable>(gameObject);
    }

    protected override void Update()
    {
        base.Update();

        if (_isDead) return;

        UpdateTurrets();
        UpdateEngine();
    }

    private void UpdateEngine()
    {
        if (_engineParticleSystems.Count == 0) return;

        bool activeState = false;

        // DEFAULT movement keeps the engines always on. NAVMESH keeps them on only while the agent
        // is enabled and moving. Any other type leaves the flag false, which stops them.
        switch (_movementType)
        {
            case AritifitialInteligenceMovementType.DEFAULT:
                {
                    activeState = true;
                }
                break;


            case AritifitialInteligenceMovementType.NAVMESH:
                {
                    activeState = (_isDead == false && NavMesh.enabled && NavMesh.velocity.magnitude > 0);
                }
                break;
        }


        foreach (var particle in _engineParticleSystems)
        {
            // Only changes of state call Stop or Play, so a running effect is not restarted every
            // frame.
            if (particle.isPlaying && activeState == false)
            {
                particle.Stop();
            }
            else if (particle.isStopped && activeState)
            {
                particle.Play();
            }
		}
    }

    public override void OnAssigmentCompleted(AritifitialInteligenceAssigment assigment)
    {
        base.OnAssigmentCompleted(assigment);

        // Exact type match, so a subclass of the attack assignment does not trigger the move.
        if (assigment.GetType() == typeof(AritifitialInteligenceAssigmentAttackTarget))
        {
            Order_MoveToRandomRange(true);
            return;
        }
    }

    public override void SetFireMultiplier(float mult)
    {
        foreach (var varTurret in _turretList.Where(turret => turret != null))
        {
            var damageBase = varTurret._weapon._bulletDamage;

            for (int i = 0; i < damageBase.Length; i++)
            {
                // Scales the damage values in place and compounds: calling with 2 twice turns a
                // damage of 10 into 40. Empty slots are skipped; a turret with no weapon throws here.
                damageBase[i] *= mult;
            }

            varTurret._weapon._bulletDamage = damageBase;
        }
    }

    protected override void UpdateControl()
    {
        base.UpdateControl();

        if (_isDead) return;


        var curAssiment = GetCurrentAssigment();
        if (curAssiment == null)
            return;
    }

    private void UpdateTurrets()
    {
        if (_turretList.Count == 0) return;
        // With no targets the turrets are not updated and keep the last list they were given.
        if (_targetiblesList.Count == 0) return;

        foreach (var varTurrate in _turretList)
        {
            if (varTurrate != null)
            {
                varTurrate.SetCurrentTargets(_targetiblesList);
            }
        }
    }

    protected override void OnChangeCurrentTarget(VehicelTargetibles target)
    {
        base.OnChangeCurrentTarget(target);

        Order_AttackTarget(target);
    }

    protected override void Death(string weaponName)
    {
        // Guard so repeated damage after death runs the teardown only once.
        if (_isDead) return;
        _isDead = true;

        if (NavMesh != null)
            NavMesh.enabled = false;

        if (_deathEffect != null)
        {
            // The effect spawns at the first child's position, so the boat needs at least one
            // child.
            Instantiate(_deathEffect.gameObject,
                transform.GetChild(0).position,
                transform.rotation);
        }

        var targetibleComp = SafeGetComponent.GetComponentSafe<Targetable>(gameObject);
        if (targetibleComp != null)
        {
            Destroy(targetibleComp);
        }

        if (_rewardFromKill != null)
        {
            // The reward receives the player distance as a string; a boat 250.5 units away passes
            // "250.5".
            var player = GameMode.FindObjectOfType<GameMode>().GlobalPlayer;
            _rewardFromKill.AddReward(weaponName, gameObject, Vector3.Distance(transform.position, player.transform.position).ToString());
        }

        OnDeath();
    }

    protected override void OnDeath()
    {
        base.OnDeath();

        foreach (var turret in _turretList.Where(turretAritifitialInteligence => turretAritifitialInteligence != null))
        {
            turret.Death();
        }

        if (_BoatAnimator != null)
        {
            _BoatAnimator.SetBool("Death", true);
        }

        DestroyObject();

        // When reached from Death, the Targetable destroyed there lives until the end of the
        // frame, so this check still passes and the HUD info is hidden.
        if (_myTargetable != null)
        {
            _myTargetable.ForceHideHudInfo();
        }

        return;
    }
}
