/*
 * Base for scripted missions. Start polls GameMode each frame until a global player exists, stores
 * its VehShip and calls the OnPlayerStarted hook. Only afterwards does it mark the player ready,
 * so subclass hooks run before PlayerIsReady turns true. The class also owns the task list shown
 * in UiPlayerTaskList and a single-shot MissionCompleted that leaves the battle.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class MissionBase : MonoBehaviour {

    protected VehShip _playerVehShip;
    protected bool _playerIsReady    = false;

    protected bool _missionCompleted = false;

    public UiPlayerTaskList   _uiTaskList;
    [Header("Use fuel for this mission?")]
    public bool               _missionUseFuel = true;
    [Header("Task list")]
    public List<MissionTask>  _missionTaskList = new List<MissionTask>();


    /// <summary>
    /// Looks the UI up in the scene when it is not assigned and caches it; the result can still be
    /// null.
    /// </summary>
    public UiPlayerTaskList taskList
    {
        get
        {
            if (_uiTaskList == null)
                _uiTaskList = FindObjectOfType<UiPlayerTaskList>();
            return _uiTaskList;
        }
    }
    protected virtual void Awake()
    {
        if (taskList != null)
            taskList.gameObject.SetActive(true);
    }
    // Use this for initialization
    protected virtual void Start () {
        StartCoroutine(SearchPlayer());
	}
    IEnumerator SearchPlayer()
    {
        GameMode gmode = GameMode.instance;

        if (gmode != null)
            while (gmode.GlobalPlayer == null)
            {
                yield return null;
            }

        _playerVehShip = gmode.GlobalPlayer.GetComponentSafe<VehShip>();
        OnPlayerStarted(_playerVehShip);
        _playerIsReady = true;

    }
    // Update is called once per frame
    protected virtual void Update () {
        // F1 ends the mission from the keyboard.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            MissionCompleted();
        }
    }
    protected virtual void MissionCompleted()
    {
        // The flag makes completion run once; later calls return before any LeaveBattleBehaviour
        // lookup.
        if(_missionCompleted)
            return;
        _missionCompleted = true;
        var leaveBehaviour = FindObjectOfType<LeaveBattleBehaviour>();
        if(leaveBehaviour != null)
        {
            leaveBehaviour.LeaveGame();
        }
        else
        {
            Debug.LogError("No leave behaviour!");
        }
    }
    protected virtual void OnPlayerStarted(VehShip playerShip)
    {
    }
    public bool PlayerIsReady()
    {
        return _playerIsReady;
    }
    public MissionTask AddTask(string taskName, string taskDesc)
    {
        // The task keeps the UI reference, so later status changes refresh it.
        MissionTask task = new MissionTask(taskList, taskName, taskDesc, MissionStatusType.INPROGRESS);
        _missionTaskList.Add(task);

        taskList.UpdateTaskList();

        return task;
    }
    public void ChangeTaskStatus(MissionTask task, MissionStatusType type)
    {
        // Goes through the property setter, which notifies the task's UI.
        task.MissionStatus = type;
    }

}
