/*
 * Counts _delaytime down each frame and destroys the object at zero; GetProcent returns remaining
 * time as a fraction of the start.
 */
using UnityEngine;

[AddComponentMenu("Black Bird/Helper/Destructor")]
public class TimeOutDestroy : MonoBehaviour
{
	public float _delaytime;
	private float _delayTimeMax;

	void Start ()
	{
		_delayTimeMax = _delaytime;
	}

	void Update()
	{
		_delaytime -= Time.deltaTime;
		if(_delaytime <= 0.0f)
		{
			Destroy(gameObject);
		}
	}

	public float GetTimer()
	{
		return _delaytime;
	}

	public float GetProcent()
	{
		return _delaytime/_delayTimeMax;
	}
}
