/*
 * Drives a camera rig. On Awake it becomes the static instance, adds a CameraTranslate and a
 * CameraShaker to its own object and reads the main camera's field of view. Each frame, Update
 * eases the FOV toward a clamped target, copies it to the child cameras and lowers two contrast
 * values toward their floors. Other code retargets the rig by swapping the follow and look
 * transforms, then calls CameraTranslateUpdate, which passes to CameraTranslate unless
 * _blockTranslate is set. The shaker added here looks this component up on the same object in its
 * own Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base camera controller.
/// </summary>
[AddComponentMenu("Black Bird/Camera/CameraControl")]
public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last CameraControl to wake owns it.
    /// </summary>
    public static CameraControl instance;

    /// <summary>
    /// Copied into CameraTranslate in Awake and returned by GetCameraTranslateSmoothess;
    /// AssignToObject, ChangeBackToFrontal and ChangeCustom change CameraTranslate's value without
    /// touching this field.
    /// </summary>
    public float _TranslateSmoothness = 10f;

    public VehShip Vehicle;

    public GameObject ObjectPrefab;
    public Transform CameraObject;
    /// <summary>
    /// Refilled in Awake with every active Camera on this object and its children, and FOvUpdate
    /// writes the eased FOV to each of them.
    /// </summary>
    [SerializeField]
    private Camera[] _cameraBuffers;

    public Transform TranslateTargetObject;
    public Transform FrontalVeiwObject;
    public List<GameObject> MoveEffects;

    /// <summary>
    /// Looked up on first use by StateOrbitCamera and then kept.
    /// </summary>
    private bl_CameraOrbit _blCameraOrbit;

    /// <summary>
    ///  values for control for FOV.
    /// </summary>
    public float[] _cameraFOVClamp = new float[] { 17.5f, 40f };
    /// <summary>
    /// FOV of the main camera at Awake; nothing in this class moves back to it on its own.
    /// </summary>
    public float cameraFOVDefault;

    /// <summary>
    /// The camera FOV.
    /// </summary>
    public float _cameraFOVDest;
    /// <summary>
    /// Current eased FOV. FOvAdd bumps it directly, so a kick from a shake drifts back toward
    /// _cameraFOVDest.
    /// </summary>
    public float _cameraFOV;
    /// <summary>
    /// SmoothDamp velocity, kept between frames so the easing stays continuous.
    /// </summary>
    public float _cameraFOV_ref;

    /// <summary>
    /// The contrast lim.
    /// </summary>
    public float _contrastLimMin = 0.8f;
    /// <summary>
    /// ContrastUpdate lowers each current value by 0.05 per frame until it reaches its floor. For
    /// example, 1.0 with floor 0.8 takes about four frames and then snaps to 0.8.
    /// </summary>
    public float _contrastLimMinCurrent = 0.8f;
    public float _contrastLimMin2 = 0.8f;
    public float _contrastLimMinCurrent2 = 0.8f;

    /// <summary>
    /// The camera translate condition.
    /// </summary>
    [SerializeField]
    private CameraTranslate _cameraTranslate;

    /// <summary>
    /// The camera shake condition.
    /// </summary>
    [SerializeField]
    private CameraShaker _cameraShaker;

    /// <summary>
    /// Sets the cinimatic camera.
    /// </summary>
    public bool _cinimatic
    {
        // Write-only. It forwards to the CameraTranslate component.
        set { _cameraTranslate.Cinematic = value; }
    }

    /// <summary>
    /// Gets the camera shaker.
    /// </summary>
    public CameraShaker CameraShaker
    {
        get { return _cameraShaker; }
    }

    /// <summary>
    /// If true will call pulse every 0.2 seconds.
    /// </summary>
    public bool RepeatImpulse;

    /// <summary>
    /// The static System.Type object of CameraTranslate type.
    /// </summary>
    public static System.Type CameraTranslateType = typeof(CameraTranslate);
    /// <summary>
    /// The static System.Type object of CameraShaker type.
    /// </summary>
    public static System.Type CameraShakerType = typeof(CameraShaker);

    /// <summary>
    /// Read only by CameraTranslateUpdate.
    /// </summary>
    [HideInInspector]
    public bool _blockTranslate;
   
    /// <summary>
    /// Sets the instance, adds the translate and shake components and reads the start FOV.
    /// </summary>
    public virtual void Awake()
    {
        instance = this;
        // The Type fields are static, so changing them alters what every later Awake adds.
        _cameraTranslate = gameObject.AddComponent(CameraTranslateType) as CameraTranslate;
        _cameraShaker = gameObject.AddComponent(CameraShakerType) as CameraShaker;

        _cameraTranslate.TranslateSmoothness = _TranslateSmoothness;

        // Needs a camera tagged MainCamera. All three values start equal, so the first SmoothDamp
        // begins at rest.
        cameraFOVDefault =  _cameraFOVDest = _cameraFOV = Camera.main.fieldOfView;
        _cameraBuffers = this.GetComponentsInChildren<Camera>();
    }



    private void Start()
    {
        if (ObjectPrefab != null)
        {
            // When ObjectPrefab is set, its VehShip replaces any Vehicle assigned in the
            // Inspector.
            Vehicle = ObjectPrefab.GetComponentSafe<VehShip>();
        }

        if (Vehicle != null)
        {
            Vehicle.cameraControl = this;
        }

        if (RepeatImpulse)
        {
            // Scheduled once in Start, so changing RepeatImpulse afterwards neither starts nor
            // stops the pulses.
            InvokeRepeating("RepeatImpulseUpdate", 0.2f, 0.2f);
        }
    }

    /// <summary>
    /// The pulse of RepeatImpulse: a short, light shake.
    /// </summary>
    private void RepeatImpulseUpdate()
    {
        _cameraShaker.Shake(CameraShaker.ShakePower.low, CameraShaker.ShakeTime.low);
    }

    public void AssignLook(Transform nTarget = null)
    {
        FrontalVeiwObject = nTarget;
    }

    public void AssignToObject(Transform nTarget = null, bool repos = true, float Smoothness = 10f)
    {
        // A null target keeps the current follow target. When repos is true, the rig jumps to the
        // target at once. The smoothness is set in every case.
        if (nTarget != null) TranslateTargetObject = nTarget;

        if (TranslateTargetObject != null && repos)
        {
            CameraObject.position = TranslateTargetObject.transform.position;
            CameraObject.rotation = TranslateTargetObject.transform.rotation;
        }

        _cameraTranslate.TranslateSmoothness = Smoothness;

    }

    public void ChangeBackToFrontal(float smooth = 30f)
    {
        // Swaps the follow and look targets, so two calls restore the original pair.
        Transform store = FrontalVeiwObject;
        FrontalVeiwObject = TranslateTargetObject;
        TranslateTargetObject = store;

        _cameraTranslate.TranslateSmoothness = smooth;
    }

    public void ChangeCustom(Transform translate, Transform look)
    {
        _cameraTranslate.TranslateSmoothness = 1f;
        FrontalVeiwObject = look;
        TranslateTargetObject = translate;
        // translate must not be null. The rotation is snapped before one immediate translate step.
        CameraObject.rotation = translate.rotation;

        CameraTranslateUpdate();
    }

    private void Update()
    {
        FOvUpdate();
        ContrastUpdate();
    }

    public void StateOrbitCamera(Transform target, bool state = true)
    {
        if(_blCameraOrbit == null)
        {
            // While no orbit component is found, every call warns and returns without changing
            // anything.
            _blCameraOrbit = gameObject.GetComponentSafe<bl_CameraOrbit>();
        }

        if(_blCameraOrbit == null)
        {
            Debug.LogWarning("Cant start camera orbit because its null");
            return;
        }

        _blCameraOrbit.Target = target;
        _blCameraOrbit.enabled = state;
    }

    public void CameraTranslateUpdate()
    {
        if (_blockTranslate) return;

        _cameraTranslate.TranslateUpdate();
    }

    public void FOvSet(float fov)
    {
        _cameraFOVDest = fov;
    }

    public void FOvAdd(float fov)
    {
        _cameraFOV += fov;
    }

    private void FOvUpdate()
    {
        // Only the destination is clamped. With the defaults, a destination of 60 eases toward 40
        // over about 0.3 s, and FOvAdd can still push the current value past 40 for a while.
        _cameraFOV = Mathf.SmoothDamp(_cameraFOV, Mathf.Clamp(_cameraFOVDest, _cameraFOVClamp[0], _cameraFOVClamp[1]), ref _cameraFOV_ref, 0.3f);

        if (_cameraBuffers.Length > 0)
        {
            for (int i = 0; i < _cameraBuffers.Length; i++)
            {
                _cameraBuffers[i].fieldOfView = _cameraFOV;
            }
        }
    }

    public void SetTransSmAdd(float x)
    {
        _cameraTranslate.TranslateSmoothnessAdd = x;
    }

    public void SetContrastStr(float time)
    {
        // Despite the parameter name, the value becomes the current contrast level, which then
        // decays toward _contrastLimMin.
        _contrastLimMinCurrent = time;
    }

    public void SetContrastStr2(float time)
    {
        _contrastLimMinCurrent2 = time;
    }

    public void ContrastUpdate()
    {
        if (_contrastLimMinCurrent > _contrastLimMin)
        {
            _contrastLimMinCurrent -= 0.05f;
        }
        else
        {
            _contrastLimMinCurrent = _contrastLimMin;
        }

        if (_contrastLimMinCurrent2 > _contrastLimMin2)
        {
            _contrastLimMinCurrent2 -= 0.05f;
        }
        else
        {
            _contrastLimMinCurrent2 = _contrastLimMin2;
        }
    }

    public void SetEnableTranslate(bool state)
    {
        _cameraTranslate.EnableTranslate = state;
    }

    public float GetCameraTranslateSmoothess()
    {
        // Returns the Inspector value, not CameraTranslate's current smoothness.
        return _TranslateSmoothness;
    }

    public void StateMoveEffects(bool state)
    {
        // Null entries are skipped, but MoveEffects itself must be set.
        foreach(GameObject eff in MoveEffects)
        {
            if(eff != null)
            {
                eff.gameObject.SetActive(state);
            }
        }
    }
}
