/*
 * Orbits the object around target. Holding the right mouse button sets the turn rates xf and yf,
 * and those rates then fade. With the button up, the yaw drifts by localForce_x each frame. The
 * scroll wheel zooms within distanceMin..distanceMax, and a linecast pulls the camera in when
 * something lies between it and the target.
 */
using UnityEngine;


[AddComponentMenu("Black Bird/Camera/Camera Orbit")]
public class CameraOrbitMouse : MonoBehaviour
{
    public Transform target;
    private float xf = 0.0f, ref_xf = 0.0f, x = 0.0f;
    private float yf = 0.0f, ref_yf = 0.0f, y = 0.0f;
    public float distance = 5.0f;
    public float xSpeed = 120.0f, ySpeed = 120.0f;
    public float yMinLimit = -20f, yMaxLimit = 80f;
    public float distanceMin = .5f, distanceMax = 15f;
    public float localForce_x = 0.02F;

    private void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        if (gameObject.GetComponentSafe<Rigidbody>())
            gameObject.GetComponentSafe<Rigidbody>().freezeRotation = true;
    }

    private void LateUpdate()
    {
        if (target)
        {
            if (Input.GetMouseButton(1))
            {
                // The mouse delta is multiplied by distance, so the same drag turns faster when
                // zoomed out.
                xf = Mathf.SmoothDamp(xf, Input.GetAxis("Mouse X") * distance, ref ref_xf, Time.deltaTime * 10);
                yf = Mathf.SmoothDamp(yf, -Input.GetAxis("Mouse Y") * distance, ref ref_yf, Time.deltaTime * 10);
            }
            else
            {
                x -= localForce_x;
            }

            x += xf;
            // The rate keeps 96% of itself each frame. For example, 1 degree per frame falls to
            // about 0.66 after ten frames.
            xf *= 0.96F;
            y += yf;
            yf *= 0.96F;
            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);
            distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
            RaycastHit hit;

            // Casts from the target to last frame's camera position, and a hit distance becomes
            // the new zoom.
            if (Physics.Linecast(target.position, transform.position, out hit))
            {
                distance = hit.distance;
            }

            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
