/// <summary>
/// DEFAULT steers the transform; NAVMESH sends patrol points to the agent.
/// </summary>
public enum AritifitialInteligenceMovementType
{
    DEFAULT,
    NAVMESH
}
