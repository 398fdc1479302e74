using UnityEngine;

public class AritifitialInteligenceAssigmentAttackTarget : AritifitialInteligenceAssigment 
{

	public VehicelTargetibles _target;		//our targett

	float 	_distanceToTarget;		//the distance from us (the enemy) to the target
	
	public void SetTarget (VehicelTargetibles target)
	{
		_target = target;

		UpdateAssigment();
	}
	
	public VehicelTargetibles GetTarget ()
	{
		return _target;
	}
	
	public override void UpdateAssigment ()
	{
		//let our base handle any time expire and such
		base.UpdateAssigment();
		
		bool complete =false;

		//see if we have a valid target.
		if (_target!=null && _target.target !=null)
		{
			//Update the distance to our target from our current location
			_distanceToTarget = Vector3.Distance(_aritifitialInteligence.transform.position,_target.target.transform.position);	 
		}
		else
		{
			// A missing target or target object ends the attack.
			complete = true;
		}
	
		
		
		//Report back that we are done..
		if ( complete)
		{
			if (IsCompleted==false)
			{
				IsCompleted=true;
				_aritifitialInteligence.OnAssigmentCompleted(this);
			}
		}
		
		
	}
	
	public float GetDistanceToTarget ()
	{
		return _distanceToTarget;
	}
	
	protected override void OnTimeExpired ()
	{
		base.OnTimeExpired();
		
		// Expiry marks completion without calling OnAssigmentCompleted, so the owner is not
		// notified.
		IsCompleted=true;
		
	}
	
}
