/*
 * Serializable record of one mission task: a name key, a description key and a status. The status
 * setter reports every change to the owning UiPlayerTaskList when one is attached, including the
 * first change made by the constructor. Display text is looked up in I2 Localization with the
 * stored keys.
 */
using System;

[System.Serializable]
public class MissionTask
{
    public string _missionName;
    public string _missionTaskName;
    MissionStatusType _missionStatus;

    UiPlayerTaskList _taskUi;


    public MissionTask(UiPlayerTaskList taskUi,  string missionName, string missionTaskName, MissionStatusType defaultStatus = MissionStatusType.INPROGRESS)
    {
        _taskUi = taskUi;
        _missionName = missionName;
        _missionTaskName = missionTaskName;
        // Assigned through the property so the UI hears of the task at creation too.
        MissionStatus = defaultStatus;
    }

    public MissionStatusType MissionStatus
    {
        get
        {
            return _missionStatus;
        }

        set
        {
            _missionStatus = value;
            OnMissionStatusChanged(_missionStatus);
        }
    }

    void OnMissionStatusChanged(MissionStatusType newStatus)
    {
        if(_taskUi != null)
        {
            _taskUi.OnMissionTaskStatusChanged(this);
        }
    }
    /// <summary>
    /// The stored name and description are localization keys; these methods return the translated
    /// text.
    /// </summary>
    public string GetLocalizedName()
    {
        return I2.Loc.ScriptLocalization.Get(_missionName, false, 0);
    }
    public string GetLocalizedDescription()
    {
        return I2.Loc.ScriptLocalization.Get(_missionTaskName, false, 0);
    }
}
