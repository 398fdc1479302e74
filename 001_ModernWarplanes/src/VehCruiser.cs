/*
 * Spawns the assigned death effect at the object's position and rotation when Death is called;
 * with no effect set, nothing is spawned.
 */
using UnityEngine;

[AddComponentMenu("Black Bird/Game/Cruiser")]
public class VehCruiser : MonoBehaviour
{
	public GameObject _effectDeath;

	void Start ()
	{

	}
	
	void Update ()
	{
	
	}

	public void Death()
	{
		if (_effectDeath != null)
		{
			Instantiate(_effectDeath, transform.position, transform.rotation);
		}
	}
}
