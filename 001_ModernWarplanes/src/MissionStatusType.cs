/// <summary>
/// The two states of a mission: INPROGRESS or COMPLETED.
/// </summary>
public enum MissionStatusType
{
    INPROGRESS,
    COMPLETED
}
