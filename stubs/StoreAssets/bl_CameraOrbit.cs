// Stand-in for the store asset bl_CameraOrbit (an orbiting camera): keeps its target; moves nothing.
using UnityEngine;

public class bl_CameraOrbit : MonoBehaviour
{
    public Transform Target;
}
