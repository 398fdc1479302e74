/// <summary>
/// Two launch types a projectile can have: FORWARD or DROPDOWN.
/// </summary>
public enum ProjectilLaunchType
{
    FORWARD,
    DROPDOWN
}
