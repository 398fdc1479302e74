using UnityEngine;

[AddComponentMenu("Black Bird/Systems/BB_Preloader")]
public class BB_Preloader : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// The preload scene hands over to MainMenu on its first frame.
		Application.LoadLevel ("MainMenu");
	}
}
