/// <summary>
/// A target as the AI and the weapons hold it.
/// </summary>
[System.Serializable]
public class VehicelTargetibles
{
    public Targetable target;
}
