/*
 * Circles the object around target at a fixed distance each LateUpdate. The Horizontal axis turns
 * the yaw, and the Vertical axis changes the pitch within yMinLimit..yMaxLimit. The start angles
 * come from the object's own rotation.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{
    public Transform target;
    private float x = 0.0f;
    private float y = 0.0f;
    public float distance = 10f;
    public float xSpeed = 240f;
    public float ySpeed = 60f;
    public int yMinLimit = -20;
    public int yMaxLimit = 80;

    public void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        if (gameObject.GetComponentSafe<Rigidbody>())
            gameObject.GetComponentSafe<Rigidbody>().freezeRotation = true;
    }
    public void LateUpdate()
    {
        if (target)
        {
            // Each axis value is scaled by a fixed 0.02 per frame instead of Time.deltaTime.
            x += -1 * Input.GetAxis("Horizontal") * xSpeed * 0.02f;
            y += Input.GetAxis("Vertical") * ySpeed * 0.02f;

            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);
            Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
            transform.rotation = rotation;
            transform.position = position;

        }
    }
    /// <summary>
    /// Wraps one turn and then clamps. For example, 370 becomes 10, which lies within -20..80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
