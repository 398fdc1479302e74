/// <summary>
/// Patrols random points around home and attacks enemies in range.
/// </summary>
public enum AritifitialInteligenceBehaviour
{
    PATROL_AND_ATTACK
}
