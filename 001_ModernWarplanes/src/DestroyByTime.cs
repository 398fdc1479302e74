using UnityEngine;

/// <summary>
/// Destroys its object after a time; a pooled effect has it disabled.
/// </summary>
public class DestroyByTime : MonoBehaviour
{
    public float _time = 2f;

    void Start()
    {
        Destroy(gameObject, _time);
    }
}
