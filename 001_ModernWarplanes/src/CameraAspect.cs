using UnityEngine;

[ExecuteInEditMode]
public class CameraAspect : MonoBehaviour
{
    /// <summary>
    /// Fixed 827:490 ratio, about 1.688, applied only in fullscreen.
    /// </summary>
    int originalWidth = 827; // your aspect ratio's width here
    int originalHeight = 490; //  your aspect ratio's height here

    void LateUpdate()
    {
        if (Screen.fullScreen)
            SafeGetComponent.GetComponentSafe<Camera>(gameObject).aspect = (float)originalWidth / (float)originalHeight;
    }
}
