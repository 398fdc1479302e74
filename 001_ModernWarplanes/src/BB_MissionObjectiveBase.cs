/*
 * Base component for mission objectives, holding an active flag and a completed flag that gate
 * what runs each frame. While active and not completed, Update calls the overridable
 * MissionUpdate, which subclasses use to check their goal and call SetCompleted. While active,
 * OnGUI draws a marker and the name at the object's screen position. Activating notifies the
 * listed actors, and completing can schedule the object's destruction.
 */
using UnityEngine;

public abstract class BB_MissionObjectiveBase : MonoBehaviour {
	
	public string ObjectiveName;
	public string ObjectiveDesc;
    public string CinematicName;
    public GameObject Actor;

    public GameObject[] ActivateActors;

    public Texture DebugDrawTexture;

	private bool isCompleted = false;
	private bool isActive = false;
    public bool freeOnComplete = false;

	private Vector2 _targetPosition;

    public float delayTimer = 3;
    public bool isVisualizate=true;
    
	// Use this for initialization
	void Start () {
		
	}

    //it mast run casе Missions is update
    public virtual void MissionUpdate() {
        
    }


    /// <summary>
    /// Default target is this object, but only while active; null tells the caller there is no
    /// location yet.
    /// </summary>
    public virtual GameObject GetObjectiveLocation() {
        if (isActive)
            return gameObject;
        return null;
    }


    // Update is called once per frame
    void Update () {
      
      // Once SetCompleted(true) is called, the goal check stops running, even though the object
      // stays active.
      if (IsActive() && !IsCompleted()) {
          MissionUpdate();
      }
	}
	
	void OnGUI(){
		if (IsActive()) {
			DebugDraw();
		}
	}

    public GameObject GetActor() {
        return Actor;
    }
	
	public void SetActive(bool state){
		isActive = state;
        if (isActive) {
            // Every SetActive(true) call sends "Activate" again, even if the objective was already
            // active; null entries are skipped.
            foreach (GameObject actor in ActivateActors) {
                if (actor != null) actor.SendMessage("Activate");
            }
        }
	}
	
	public void SetCompleted(bool state){
		isCompleted = state;
        // Completion frees the object only when freeOnComplete is set.
        if (isCompleted && freeOnComplete) { 
            Debug.Log("SetCompleted 1!");
            Free();
        
        }
	}
	
	public bool IsActive(){
		return isActive;
	}
	
    public bool IsCompleted(){
		return isCompleted;
    }
    
    public string Name() {
        return ObjectiveName;
    }
    
    public string Desc() {
        return ObjectiveDesc;
    }

    public void DebugDraw() {

        // The colour is set before the visibility check, so it changes even when nothing is drawn.
        BB_GUI.SetCustomColor(0, 1, 0, 1);
        if (!isVisualizate) return;
        GameObject so = gameObject;
			if (so != null) {
                // A positive camera-space z means the object is in front of the camera; otherwise
                // the last stored position is reused, which is (0,0) if the object was never in
                // front.
                if (Camera.main.transform.InverseTransformPoint(so.transform.position).z > 0) {
                    Vector3 screenPoint = Camera.main.WorldToScreenPoint(so.transform.position);
                    // GUI y runs downward, so it is flipped: with screen height 600 and screen y
                    // 100, the marker is drawn at y 500.
                    _targetPosition = new Vector2(screenPoint.x, Screen.height - screenPoint.y);
                }

                BB_GUI.DrawElement(DebugDrawTexture, (int)_targetPosition.x, (int)_targetPosition.y, 1.0f);
				GUI.Label(new Rect((_targetPosition.x - 25), _targetPosition.y + 18, 100, 30), ObjectiveName);
			}
	}

    public void Free() {
        // Destruction is delayed by 5 seconds rather than immediate.
        Destroy(gameObject, 5f);
    }

    public float GetTimer() {
        return delayTimer;
    }
}
