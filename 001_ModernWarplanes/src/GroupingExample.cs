/*
 * Inspector-grouped set of four audio clips, nested in a serializable class.
 */
using UnityEngine;

public class GroupingExample : MonoBehaviour {

    public Sounds sounds;

	[System.Serializable]
	public class Sounds {
		public AudioClip sound1;
		public AudioClip sound2;
		public AudioClip sound3;
		public AudioClip sound4;
	}
}
