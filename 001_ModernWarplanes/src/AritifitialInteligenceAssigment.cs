using UnityEngine;

[System.Serializable]
public class AritifitialInteligenceAssigment 
{

	/// <summary>
	/// An assignment older than this many seconds counts as stuck, when the owner has
	/// stuck-detection enabled.
	/// </summary>
	public const float AI_ASSIGMENTS_TIME_EXPIRED_MAX = 10;  //seconds before assigment will consider time expired
	
	//this AssigMent reference
	public AritifitialInteligence _aritifitialInteligence; 	//our Reference to any class that inherits from AritifitialInteligence
	public float _timeStamp = 0;							//the timestamp for wht this assigment is Completed (we actually use this now for detecting stuck assigments)

	//Settings
	bool  _isCompleted;

	
	protected bool IsCompleted
	{
		get {   return  _isCompleted;  }
		set {     _isCompleted=value;  }
	}
	
	public void Initialize ()
	{
		_timeStamp = Time.time;
	}
	
	// a bit of unneeded meander, but will do for the tests
	void UpdateTimeStamp ()
	{
		if (!_aritifitialInteligence._detectLongTimeAssigments) return;	//This is not a stuck enemy.
		// Zero means Initialize was never called, so no expiry is checked.
		if (_timeStamp==0f) return;		//no time as not started
		
		//is our stamp from quite some Time ago ?
		if (Time.time-_timeStamp > AI_ASSIGMENTS_TIME_EXPIRED_MAX)
		{
			// Fires on every update once expired, not only once; overrides must tolerate repeats.
			OnTimeExpired();
		}
	}
	
	protected virtual void OnTimeExpired ()
	{
		
	}

	
	
	//Updates the assigment
	public virtual void UpdateAssigment ()
	{
		// Subclasses call this first so expiry is checked before their own completion logic.
		UpdateTimeStamp();
	}
	
	public bool GetCompleted ()
	{
		return IsCompleted;
	}
	
}
