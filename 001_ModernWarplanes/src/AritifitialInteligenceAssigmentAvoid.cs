using UnityEngine;

public class AritifitialInteligenceAssigmentAvoid : AritifitialInteligenceAssigment 
{

	/// <summary>
	/// Hides the base timestamp, so base expiry still uses the value set by Initialize.
	/// </summary>
	float _timeStamp = 0;
	float _time 	 = 3;


	public void Start ()
	{
		_timeStamp = Time.time;
	}
	
	public override void UpdateAssigment ()
	{
		//let our base handle any time expire and such
		base.UpdateAssigment();
		
		// Completes after 3 seconds from Start.
		if (Time.time-_timeStamp>_time && !IsCompleted)
		{
			IsCompleted=true;
			_aritifitialInteligence.OnAssigmentCompleted(this);
		}

	}
	
	
}
