/*
 * Drives a wing-fold animation layer: setting Folding stores the flag and at once sets animator
 * layer 6 weight to 1 or 0, and the main menu starts folded.
 */
using UnityEngine;

public class AircraftFoldingWings : MonoBehaviour {

    //References
    [Header("Animations")]
    public Animator AnimController;

    //Observers
    bool _folding = false;

    public bool Folding {
        get { return _folding; }
        set {
            _folding = value;
            OnFoldingStateChanged(_folding);
        }
    }

    void Start() {

        if (Utilities.IsMainMenu()) {
            Folding = true;
        }

    }

    void OnFoldingStateChanged(bool value) {

        // Without an animator the flag still changes but nothing animates.
        if (AnimController == null) { return; }

        AnimController.SetLayerWeight(6, value ? 1 : 0);

    }

}
