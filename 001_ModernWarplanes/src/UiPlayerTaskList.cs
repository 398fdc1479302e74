using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission's task list: a line a task, its name and description, marked when completed.
/// </summary>
public class UiPlayerTaskList : MonoBehaviour
{
    public Text _tasksText;

    public void UpdateTaskList()
    {
        MissionBase mission = FindObjectOfType<MissionBase>();
        _tasksText.text = string.Join("\n", mission._missionTaskList.Select(task =>
            (task.MissionStatus == MissionStatusType.COMPLETED ? "[x] " : "[ ] ") + task.GetLocalizedName() + ": " + task.GetLocalizedDescription()).ToArray());
    }

    public void OnMissionTaskStatusChanged(MissionTask task)
    {
        UpdateTaskList();
    }
}
