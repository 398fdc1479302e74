using UnityEngine;

/// <summary>
/// The side a unit fights for.
/// </summary>
public class ArtifitialIntelegenceTeam : MonoBehaviour
{
    public int _team = 1;

    public int GetTeam()
    {
        return _team;
    }
}
