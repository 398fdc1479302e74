/*
 * Every spawnTime seconds while _activated, instantiates spawnObjectPref at a random point in a
 * cube of ±randomizepos around this transform, using its rotation.
 */
using UnityEngine;

[AddComponentMenu( "Black Bird/FX/Random Spawner" )]
public class Random_PointSpawner : MonoBehaviour {

	public GameObject spawnObjectPref;
	
	public bool _activated = true;
	public float spawnTime = 5f;
	public float randomizepos = 25f;
	private float spawnTimeCur;
	
	void Update() {
		if( !_activated )
			return;
				
		spawnTimeCur += Time.deltaTime;
		if( spawnTimeCur >= spawnTime ) {
			Vector3 pos = transform.position;
			pos.x += Random.Range(-randomizepos,randomizepos);
			pos.y += Random.Range(-randomizepos,randomizepos);
			pos.z += Random.Range(-randomizepos,randomizepos);
			Instantiate( spawnObjectPref,pos,transform.rotation );
			// Reset to zero, so any time beyond spawnTime is dropped.
			spawnTimeCur = 0f;
		}
	}
}
