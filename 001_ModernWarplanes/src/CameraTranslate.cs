using UnityEngine;

/// <summary>
/// Moves the follow camera: eases its object toward the target CameraControl follows, turns it
/// toward the look target (or the target's heading), then applies the shake. A cinematic camera
/// turns at half speed.
/// </summary>
public class CameraTranslate : MonoBehaviour
{
    public bool Cinematic;
    public float TranslateSmoothness = 10f;
    public float TranslateSmoothnessAdd;
    public bool EnableTranslate = true;

    private CameraControl _cameraControl;

    void Awake()
    {
        _cameraControl = gameObject.GetComponentSafe<CameraControl>();
    }

    public void TranslateUpdate()
    {
        Transform target = _cameraControl.TranslateTargetObject;
        if (!EnableTranslate || target == null)
        {
            return;
        }
        Transform cameraObject = _cameraControl.CameraObject;
        float blend = Mathf.Clamp01(Time.deltaTime * (TranslateSmoothness + TranslateSmoothnessAdd));
        cameraObject.position = Vector3.Lerp(cameraObject.position, target.position, blend);
        Transform look = _cameraControl.FrontalVeiwObject;
        Quaternion heading = look != null ? Quaternion.LookRotation(look.position - cameraObject.position) : target.rotation;
        cameraObject.rotation = Quaternion.Slerp(cameraObject.rotation, heading, Cinematic ? blend * 0.5f : blend);
        _cameraControl.CameraShaker.UpdateShake();
    }
}
