/*
 * Turns a turret toward the nearest target in a list its owner supplies, and fires its weapon when
 * it is lined up. Each frame Update picks the closest live target and turns the whole transform
 * toward it at a capped rate. The turret counts as on target within 10 degrees. UpdateFire then
 * checks death, weapon, target, alignment and fire range before calling Fire.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A unit's gun turret: it turns to the nearest of the targets its unit gives it, raises its gun
/// and fires its weapon once it is on target and the target is in range.
/// </summary>
public class TurretAritifitialInteligence : MonoBehaviour
{
    public VehWeapon _weapon;
    public Transform _turretGun;
    public float turretRotationSpeed = 90f;
    public VehicelTargetibles _target;

    protected Quaternion qTurret;
    protected Quaternion qGun;
    protected bool _turretOnTarget;

    private List<VehicelTargetibles> _targets = new List<VehicelTargetibles>();
    private bool _isDead;

    void Start()
    {
        SetupWeapon();
    }

    protected virtual void SetupWeapon()
    {
        if (_weapon != null)
        {
            InitializeWeapon(_weapon);
        }
    }

    public void InitializeWeapon(VehWeapon weapon)
    {
        _weapon = weapon;
    }

    public void SetCurrentTargets(List<VehicelTargetibles> targets)
    {
        // Stores the caller's list itself, not a copy, so later changes to that list show up here.
        _targets = targets;
    }

    public VehicelTargetibles GetPrimaryTarget()
    {
        // Null entries and entries without a target are skipped, and ties in distance keep list
        // order; an empty list gives null.
        return _targets
            .Where(t => t != null && t.target != null)
            .OrderBy(t => Vector3.Distance(t.target.transform.position, transform.position))
            .FirstOrDefault();
    }

    protected virtual void Update()
    {
        _target = GetPrimaryTarget();
        if (_target != null)
        {
            qTurret = Quaternion.LookRotation(_target.target.transform.position - transform.position);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, qTurret, turretRotationSpeed * Time.deltaTime);
            // With no target this flag keeps its last value, but UpdateFire also returns early on
            // a null target.
            _turretOnTarget = Quaternion.Angle(transform.rotation, qTurret) <= 10f;
        }
        UpdateFire();
    }

    public void UpdateFire()
    {
        if (_isDead || _weapon == null || _target == null || _target.target == null || !_turretOnTarget)
        {
            return;
        }
        if (Vector3.Distance(_target.target.transform.position, transform.position) <= _weapon.GetFireRange())
        {
            _weapon.Fire(_target);
        }
    }

    /// <summary>
    /// Only stops firing; Update still turns the turret.
    /// </summary>
    public void Death()
    {
        _isDead = true;
    }
}
