/*
 * Each frame after Update, adds to the position an offset whose axes oscillate with time, and
 * optionally applies a rotation built the same way.
 */
using UnityEngine;

public class SinusMovement : MonoBehaviour
{

    public bool Rotate;

    public Vector3 Speed = Vector3.one;
    public Vector3 Force = Vector3.one;
    public Vector3 RotateForce = Vector3.one;
    void LateUpdate ()
	{
	    transform.position += new Vector3(Mathf.Sin(Time.time*Speed.x)*Force.x,
	        Mathf.Cos(Time.time*Speed.y)*Force.y,
	        Mathf.Sin(Time.time*Speed.z)*Force.z);

	    if (Rotate)
	    {
	        // The rotation uses the same phases as the position offset, scaled by RotateForce
	        // instead of Force.
	        var rot = new Vector3(Mathf.Sin(Time.time * Speed.x) * RotateForce.x,
	            Mathf.Cos(Time.time * Speed.y) * RotateForce.y,
	            Mathf.Sin(Time.time * Speed.z) * RotateForce.z);
            transform.Rotate(rot);
	    }
	}
}
