/*
 * Objective that completes when the Actor comes strictly within Radius of this object. With Radius
 * 100, a distance of exactly 100 does not count.
 */
using UnityEngine;

public class BB_Mission_MoveToPoint : BB_MissionObjectiveBase {
    public int Radius = 100;
    // Use this for initialization
    void Start() {

    }

    public override void MissionUpdate() {
        if (GetActor() != null && Vector3.Distance(GetActor().transform.position, transform.position) < Radius) {
            SetCompleted(true);
            return;
        }
    }

    public override GameObject GetObjectiveLocation() {
        return gameObject;
    }
}
