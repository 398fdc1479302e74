using UnityEngine;

/// <summary>
/// Wreckage: its pieces fly apart when pushed.
/// </summary>
public class Chunk : MonoBehaviour
{
    public void Push(Vector3 force, Vector3 torque)
    {
        foreach (Rigidbody piece in GetComponentsInChildren<Rigidbody>())
        {
            piece.AddForce(force);
            piece.AddTorque(torque);
        }
    }
}
