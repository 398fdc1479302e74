/*
 * Ground unit AI built on the shared AI base class. Each frame, after the base update and only
 * while alive, it passes the shared target list to every assigned turret and switches engine
 * particles on or off by whether the unit is moving. UpdateControl turns the current assignment
 * into NavMesh destinations. A change of target issues an attack order, and death kills the
 * turrets before the object is destroyed.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GroundUnitArtifitialIntelegence : AritifitialInteligence {
    [Header("Turret list, need to be signed")]
    public List<TurretAritifitialInteligence> _turretList = new List<TurretAritifitialInteligence>();

	public ArtifitialIntelegenceTeam _teamHolder;

	[Header("Engine particles")]
	public List<ParticleSystem> _engineParticleSystems;

	protected override void Start () {
		base.Start();
		Setup();
    }
    /// <summary>
    /// Adds each non-null turret's Targetable to the ignore list, so this unit's own turrets are
    /// left out of its targeting.
    /// </summary>
    void Setup() {
        foreach( TurretAritifitialInteligence turret in _turretList) {
            if(turret != null) {
				AddInIgroneTargetList(turret.GetComponentSafe<Targetable>());
			}
        }
    }
	
	protected override void Update () {
		base.Update();

		// The base update still runs for dead units, but turrets and engine effects stop being
		// driven.
		if (_isDead) 
			return;

		UpdateTurrets();
		UpdateEngine();
	}

	void UpdateEngine() {
		if (_engineParticleSystems == null || _engineParticleSystems.Count == 0) return;

		// DEFAULT movement always counts as moving. NAVMESH counts only when the agent is enabled
		// and its speed is above zero. Any other movement type stays false, which stops the
		// particles.
		bool movementIsActive = false;

		switch (this._movementType)
		{
			case AritifitialInteligenceMovementType.DEFAULT:
				movementIsActive = true;
			break;
			case AritifitialInteligenceMovementType.NAVMESH:
				movementIsActive = !_isDead && NavMesh.enabled && NavMesh.velocity.magnitude > 0;
			break;
		}

		foreach (var item in _engineParticleSystems)
		{
			// Only transitions are issued. A paused system is neither playing nor stopped, so it
			// is left as it is.
			if (item.isPlaying && movementIsActive == false)
			{
				item.Stop();
			}
			else if (item.isStopped && movementIsActive)
			{
				item.Play();
			}
		}
	}

    protected override void UpdateControl() {
        base.UpdateControl();

        if(_isDead) {
            return;
        }

        AritifitialInteligenceAssigment current = GetCurrentAssigment();

        if(current == null) {
            return;
        }
		Debug.LogError(current);
        // Exact type comparison, so subclasses of these assignment types fall through and are
        // ignored.
        if(current.GetType() == typeof(AritifitialInteligenceAssigmentMove)) {
            AritifitialInteligenceAssigmentMove  assigment = ((AritifitialInteligenceAssigmentMove) current);
            NavMesh.SetDestination(assigment.GetDestiny());
        } else if( current.GetType() == typeof(AritifitialInteligenceAssigmentAttackTarget)) {
			Debug.LogError("YES");
            AritifitialInteligenceAssigmentAttackTarget assigment = ((AritifitialInteligenceAssigmentAttackTarget) current);
            VehicelTargetibles target = assigment.GetTarget();
            if(target != null) {
                if(target.target != null) {
                    Vector3 enemyPosition = target.target.transform.position;
                    // Drives toward the target's x and z but keeps this unit's own height.
                    NavMesh.SetDestination(new Vector3( enemyPosition.x , transform.position.y , enemyPosition.z));
					Debug.LogError("SET DESTINY " + target.target.name);
				}
            }
        }
    }

    void UpdateTurrets() {
        if(_turretList.Count == 0) {
            return;
        }
        // With no targets, turrets are not updated this frame rather than being given an empty
        // list.
        if(_targetiblesList.Count == 0) {
            return;
        }
        foreach(TurretAritifitialInteligence turret in _turretList) {
            if(turret != null) {
                turret.SetCurrentTargets(_targetiblesList);
            }
        }
    }

    public override void OnAssigmentCompleted(AritifitialInteligenceAssigment assigment)
    {
        base.OnAssigmentCompleted(assigment);
        // Only a finished attack, in PATROL_AND_ATTACK behaviour, sends the unit back to a random
        // move order.
        if (assigment.GetType() == typeof(AritifitialInteligenceAssigmentAttackTarget))
        {
            switch (_behaviour)
            {
                case AritifitialInteligenceBehaviour.PATROL_AND_ATTACK:
                    {
                        Order_MoveToRandomRange(true);
                    }

                    break;
            }

        }
    }

    /// <summary>
    /// Empty override, so fire multipliers have no effect on ground units.
    /// </summary>
    public override void SetFireMultiplier(float mult)
    {
    }

	protected override void OnChangeCurrentTarget(VehicelTargetibles target) {
		base.OnChangeCurrentTarget(target);
		Order_AttackTarget(target);
	}

	protected override void OnDeath() {
		base.OnDeath();
		// Null entries in the turret list are skipped.
		foreach (TurretAritifitialInteligence turretAritifitialInteligence in _turretList.Where(turretAritifitialInteligence => turretAritifitialInteligence != null))
		{
			turretAritifitialInteligence.Death();
		}
		DestroyObject();
	}

	public NavMeshAgent GetNavmeshAgent(){
    	return NavMesh;
	}
}
