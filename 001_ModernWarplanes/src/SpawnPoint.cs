using UnityEngine;

/// <summary>
/// A place where something spawns, in the air or on the water.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    public SpawnPointType Type = SpawnPointType.AIR;

    /// <summary>
    /// Puts the object here, facing the point's way.
    /// </summary>
    public void AttachObject(Transform target)
    {
        target.position = transform.position;
        target.rotation = transform.rotation;
    }
}
