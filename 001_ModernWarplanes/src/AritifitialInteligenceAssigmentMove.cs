using UnityEngine;

public class AritifitialInteligenceAssigmentMove : AritifitialInteligenceAssigment {


	float 	_distanceToTarget;
	
	//our current destiny
	Vector3 _destiny = Vector3.zero;
		

		
	//all our logic for this move happens while we are updating the assignment
	public override void UpdateAssigment()
	{
		//let our base handle any time expire and such
		base.UpdateAssigment();

		
		//update the asignment distance to the target
		_distanceToTarget = Vector3.Distance(_aritifitialInteligence.transform.position,_destiny);
		
		
		//have we arrived at our destination yet.
		if (_distanceToTarget<=_aritifitialInteligence._movementTargetReachRadius && IsCompleted==false)
		{
			IsCompleted=true;
			_aritifitialInteligence.OnAssigmentCompleted(this);
			return;
		}
		
		
	}
	
	
	//return our destination
	public Vector3 GetDestiny ()
	{
		return _destiny;
	}

	//return our distance to target
	public float GetDistanceToTarget ()
	{
		return _distanceToTarget;
	}
	
	
	
	//Set the destiny of our assigment
	public void SetDestiny (Vector3 dest)
	{
	 	// Updating at once lets an already-reached destination complete inside SetDestiny.
	 	_destiny = dest;
		
		//update our assigment now
		UpdateAssigment();
	}
	

	
}
