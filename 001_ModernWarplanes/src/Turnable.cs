/*
 * Rotates the transform by vec degrees each frame, frame-rate dependent.
 */
using UnityEngine;

public class Turnable : MonoBehaviour
{
    public Vector3 vec;
    void Update () 
    {
        transform.Rotate (vec);
    }
}
