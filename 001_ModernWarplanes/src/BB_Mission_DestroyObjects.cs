/*
 * Objective that completes once every entry in killActors is destroyed or empty, provided an Actor
 * is assigned. Its reported location is the first surviving target.
 */
using UnityEngine;

public class BB_Mission_DestroyObjects : BB_MissionObjectiveBase  {

    public GameObject[] killActors;
    
	// Use this for initialization
	void Start () {
      
	}
    
    public override void MissionUpdate() {
        if (GetActor() != null) {
            if (GetObjectiveTarget() != null) {
                return;
            }
            SetCompleted(true);
        }
    }

    public override GameObject GetObjectiveLocation() {
        return GetObjectiveTarget();
    }
    
    public GameObject GetObjectiveTarget() {
        // Returns the first remaining target in array order. It returns null when the array is
        // empty or all targets are gone.
        for (int i = 0; i < killActors.Length; i++) { 
            if (killActors[i] != null) {
                return killActors[i];
            }
        }
        return null;
    }
}
