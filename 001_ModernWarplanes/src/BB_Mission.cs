/*
 * Runs a scene's mission as an ordered list of objectives. When the current objective reports
 * completion, an optional per-objective delay runs before the next one activates. Finishing the
 * last objective, or failing, brightens the screen through CameraBright. Once that passes 0.95,
 * the next mission scene or the current one is loaded.
 */
using UnityEngine;

public class BB_Mission : MonoBehaviour {

	
	public static BB_Mission instance;
	const int BB_MSTATESMAX = 10;		//max mission stages

	public int mCurrentObjective;
	public BB_MissionObjectiveBase[] BB_MissionObjectives;
	
	public bool isMissionCompleted;
	public bool isMissionFailed;
	
	public bool WinningIsNotImportant;		//if _nextMission is set - go to it
	public string _nextMission;				//what next?

	private bool _beginToExit = false;

	void Awake()
	{
		instance = this;
	}
	
	void Start () {
		StartMission ();
	}

	/// <summary>
	/// States of the delay between objectives: idle, counting, and elapsed.
	/// </summary>
	const int NONE = 0;
	const int START = 1;
	const int END = 2;
	int missionDelayTimerStatus;
	float missionDelayTime;

	void Update () {
		//complted?
		if (BB_MissionObjectives [mCurrentObjective] != null && !isMissionCompleted) {
			// TryToNext is called every frame the objective stays complete. The delay only counts
			// down during those calls.
			if (BB_MissionObjectives [mCurrentObjective].IsCompleted ()) 
				TryToNext();
		}

		// Holding C calls TryToNext each frame, and holding V marks the mission completed and
		// loads the next scene at once.
		if (Input.GetKey (KeyCode.C)) {
			TryToNext();
		}

		if (Input.GetKey (KeyCode.V)) {
			isMissionCompleted = true;
			NextMission();
		}

		if (_beginToExit) {
			if (CameraBright.instance.GetBright () > 0.95f) {
				_beginToExit = false;
				NextMission();		
			}
		}

	}

	void TryToNext()
	{
		// The first call starts the timer, and later calls count it down. For example, with a 2 s
		// timer, calls subtract deltaTime until it reaches zero. The next call marks it elapsed,
		// and the call after that advances the stage.
		if (GetTimerCompleted()) {
			NextStage ();
		} else {
			StartDelayTimer();
			UpdateDelayTimer();
		}
	}

	void NextStage()
	{
		NextObjective ();
		StartMission ();
	}

	void DisableLastQuestion()
	{
		BB_MissionObjectives [mCurrentObjective].SetActive (false);
	}

	void StartMission()
	{
		BB_MissionObjectives [mCurrentObjective].SetActive (true);
		Debug.Log ("Started Objective: " + BB_MissionObjectives [mCurrentObjective].Name ());
	}

	void NextObjective()
	{
		BB_MissionObjectives [mCurrentObjective].SetActive (false);

		// At the last index, the mission is completed instead of advancing. StartMission then runs
		// again on that same last objective.
		if (BB_MissionObjectives.Length - 1 != mCurrentObjective) {
			mCurrentObjective++;
			Debug.Log ("Next Mission Objective: " + BB_MissionObjectives.Length);
		} else {
			SetCompleted (true);
		}
		
	}

	public BB_MissionObjectiveBase GetCurrentObjective()
	{
		return BB_MissionObjectives [mCurrentObjective];
	}

	public void SetCompleted(bool state)
	{
		isMissionCompleted = state;
		if (isMissionCompleted) {
			Debug.Log ("Mission Completed!");
			ExitMission ();
		}
	}

	public void SetFailed(bool state)
	{
		isMissionFailed = state;
		if (isMissionFailed) {
			Debug.Log ("Mission Failed!");
			ExitMission ();
		}
	}

	void ExitMission()
	{
		// The scene change waits for the brightness to pass 0.95 in Update, so the exit is not
		// immediate.
		_beginToExit = true;
		CameraBright.instance.BB_SetBright (0.0f, 1.0f);
	}

	void NextMission()
	{
		// The next scene is loaded only when it is named and the mission was won, or when winning
		// is not required. Otherwise the current level reloads.
		if (_nextMission != string.Empty) {
			if (isMissionCompleted || WinningIsNotImportant) {
				Application.LoadLevel (_nextMission);
				return;
			}
		}
		
		Application.LoadLevel (Application.loadedLevelName);
	}

	public string GetObjectiveDesc()
	{
		// Returns an empty string once the mission has ended either way.
		if (!isMissionCompleted && !isMissionFailed) {
			return BB_MissionObjectives [mCurrentObjective].Desc ();
		} else {
			return string.Empty;
		}
	}

	float GetTimer()
	{
		float time = 0;
		if (BB_MissionObjectives [mCurrentObjective] != null) {
			time = BB_MissionObjectives [mCurrentObjective].GetTimer ();
			Debug.Log ("Time is!: " + time);
		}
		return time;
	}

	int GetDelayTimerStatus()
	{
		return missionDelayTimerStatus;
	}

	void StartDelayTimer()
	{
		// Only an idle timer starts. This hides the finished objective and loads its delay once,
		// so repeated calls do not restart it.
		if (GetDelayTimerStatus () == NONE) {
			DisableLastQuestion ();
			missionDelayTime = GetTimer ();
			missionDelayTimerStatus = START;
				Debug.Log ("Time Started!: " + missionDelayTime);
		}
	}

	void UpdateDelayTimer()
	{
		if (missionDelayTime > 0) {
			missionDelayTime -= Time.deltaTime;
		} else {
			missionDelayTimerStatus = END;
			Debug.Log ("Time Completed!");
		}
	}

	bool GetTimerCompleted()
	{
		if (missionDelayTimerStatus == END) {
			// Reading the elapsed state resets the timer to idle, so the next objective starts
			// with a fresh delay.
			RevertTimer ();
			Debug.Log ("Time Completed Send!");
			return true;
		} else {
			return false;
		}
	}

	void RevertTimer()
	{
		missionDelayTime = 0;
		missionDelayTimerStatus = NONE;
	}
}
