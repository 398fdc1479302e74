/*
 * Keeps one analytics component alive across scene loads and, after each level load, builds a
 * LoadLevel event carrying the loaded level's name. Awake lets only the first instance register;
 * any later copy destroys its own GameObject. Start throws when the analytics id is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AnalyticsBehaviour : MonoBehaviour
{
	public const string ANALYTICS_KILL_EVENT		= "Kill";
	public const string ANALYTICS_DEATH_EVENT		= "Death";
	public const string ANALYTICS_LOAD_LEVEL_EVENT	= "LoadLevel";
	public const string ANALYTICS_LEVEL_NAME_EVENT	= "LevelName";
	public const string ANALYTICS_CLICK_BUTTON_EVENT = "ClickButton";
	public const string ANALYTICS_BUTTON_NAME_EVENT	= "Name";

	public static AnalyticsBehaviour Instance;

	[Header("Enter analytics id here")]
	public ObscuredString _analyticsId = "YOUR_ANALYTICS_ID";

	void Awake(){
		if (Instance != null) {
			Destroy (this.gameObject);
			return;
		} else
			Instance = this;

		// Only the first instance reaches here, so it alone persists across scene changes.
		DontDestroyOnLoad (this.gameObject);
	}

	// Use this for initialization
	void Start () 
	{
		// Converting the obscured value to a plain string lets string.IsNullOrEmpty check it.
		string aid = _analyticsId;
		if (string.IsNullOrEmpty (aid)) {
			throw new System.NullReferenceException ("Please enter proejct id for analytics");
		}
	}

	public void AddEvent(string eventName, IDictionary<string, object> paramsDictionary = null)
	{	
	}

	void OnLevelWasLoaded(int level){
		Dictionary<string, object> paramsDict = new Dictionary<string, object>();
		paramsDict.Add (ANALYTICS_LEVEL_NAME_EVENT, Application.loadedLevelName);
		AddEvent (ANALYTICS_LOAD_LEVEL_EVENT, paramsDict);
	}
}
