using UnityEngine;

/*
 * CameraShaker singleton class wich requires a CameraControl component in the current gameobject.
 * Attach to object wich CameraControl component that like hull or deck.
*/
public class CameraShaker : MonoBehaviour
{
    /// Levels of shaking power
    public enum ShakePower { none, low, medium, high, max }

    /// Levels of shaking time
    public enum ShakeTime { none, low, medium, high, max }

    /// Levels of FOV power
    public enum FovPower { none, low, medium, high, max }

    /// CameraShaker singleton
    public static CameraShaker instance;

    /// The CameraControl reference
    private CameraControl _cameraControl;
    /// The coroutine update 
    private Coroutine _updateCoroutine;

    /// The shaking power in real time
    private float _shakingPower;
    /// The shaking time in real time
    private float _shakingTime;
    /// The maximum shaking power
    [SerializeField]
    private float _maxPower = 1f;
    /// The maximum shaking time
    [SerializeField]
    private float _maxTime = 1f;
    /// The maximum FOV change
    [SerializeField]
    private float _maxFov = 2f;

    /// The shaking time given by the last shake
    private float _lastSettedTime = float.MaxValue;

    /// <summary>
    /// Gets the max power.
    /// </summary>
    /// <value>The max power.</value>
    public float maxPower
    {
        get { return _maxPower; }
    }

    /// <summary>
    /// Gets the max time.
    /// </summary>
    /// <value>The max time.</value>
    public float maxTime
    {
        get { return _maxTime; }
    }

    /// <summary>
    /// Gets the max fov.
    /// </summary>
    /// <value>The max fov.</value>
    public float maxFov
    {
        get { return _maxFov; }
    }

    /// <summary>
    /// Shake the camera with the given levels: power, time and FOV.
    /// </summary>
    /// <param name="powerCategory">Power category.</param>
    /// <param name="timeCategory">Time category.</param>
    /// <param name="fovCategory">FOV category.</param>
    public void Shake(ShakePower powerCategory = ShakePower.medium, ShakeTime timeCategory = ShakeTime.medium, FovPower fovCategory = FovPower.none)
    {
        // Each category is a fraction of its maximum: max 1, high 0.75, medium 0.5, low 0.25, none
        // 0. With _maxPower 1, medium gives 0.5.
        float calculatedPower = 0;
        switch (powerCategory)
        {
            case ShakePower.max:
                calculatedPower = _maxPower;
                break;
            case ShakePower.high:
                calculatedPower = _maxPower * 0.75f;
                break;
            case ShakePower.medium:
                calculatedPower = _maxPower * 0.5f;
                break;
            case ShakePower.low:
                calculatedPower = _maxPower * 0.25f;
                break;
            case ShakePower.none:
                calculatedPower = 0f;
                break;
            default:
                calculatedPower = _maxPower * 0.5f;
                break;
        }

        float calculatedTime = 0;
        switch (timeCategory)
        {
            case ShakeTime.max:
                calculatedTime = _maxTime;
                break;
            case ShakeTime.high:
                calculatedTime = _maxTime * 0.75f;
                break;
            case ShakeTime.medium:
                calculatedTime = _maxTime * 0.5f;
                break;
            case ShakeTime.low:
                calculatedTime = _maxTime * 0.25f;
                break;
            case ShakeTime.none:
                calculatedTime = 0f;
                break;
            default:
                calculatedTime = _maxTime * 0.5f;
                break;
        }

        float calculatedFov = 0f;
        switch (fovCategory)
        {
            case FovPower.max:
                calculatedFov = _maxFov;
                break;
            case FovPower.high:
                calculatedFov = _maxFov * 0.75f;
                break;
            case FovPower.medium:
                calculatedFov = _maxFov * 0.5f;
                break;
            case FovPower.low:
                calculatedFov = _maxFov * 0.25f;
                break;
            case FovPower.none:
                calculatedFov = 0f;
                break;
            default:
                calculatedFov = _maxFov * 0.5f;
                break;
        }

        Shake(calculatedPower, calculatedTime, calculatedFov);
    }

    /// <summary>
    /// Shake the camera with the given level: power, time and FOV.
    /// </summary>
    /// <param name="power">Power.</param>
    /// <param name="time">Time.</param>
    /// <param name="fov">FOV</param>
    public void Shake(float power, float time, float fov = 0f)
    {
        // A weaker shake keeps the remaining time of a stronger running one; an equal or stronger
        // shake resets the time. Power only ever rises here.
        _shakingTime = power >= _shakingPower ? time : _shakingTime;
        // UpdateShake measures the fade against this time.
        _lastSettedTime = _shakingTime;
        _shakingPower = Mathf.Max(power, _shakingPower);

        if (fov > 0f)
        {
            // FOV is applied as a kick to the current FOV, which CameraControl then eases back.
            _cameraControl.FOvAdd(fov);
        }
    }

    /// <summary>
    /// Updates the shake.
    /// </summary>
    public void UpdateShake()
    {
        // Time only counts down in LateUpdate. The shake is applied only when UpdateShake is
        // called.
        _shakingTime = Mathf.Clamp(_shakingTime, 0, _maxTime);
        // The result feeds back as the next upper bound, so each call scales power by the
        // smoothstep of the remaining time ratio. Power falls faster than the ratio and reaches 0
        // when time runs out. At ratio 0.5, power halves on that call.
        // A shake set with no time has nothing left to fade: its ratio is 0.
        _shakingPower = Mathf.Clamp(Mathf.SmoothStep(0f, _shakingPower, _lastSettedTime > 0f ? _shakingTime / _lastSettedTime : 0f), 0f, _maxPower);
        if (_shakingPower > 0f)
        {
            // Adds a random rotation of up to _shakingPower degrees per axis on each call.
            _cameraControl.CameraObject.transform.Rotate(Random.insideUnitSphere * _shakingPower);
        }
    }

    /// <summary>
    /// The Awake handler.
    /// </summary>
    private void Awake()
    {
        // Needs a CameraControl on the same object; CameraControl.Awake adds this component there.
        _cameraControl = gameObject.GetComponentSafe<CameraControl>();
        instance = this;
        // Disabled when either maximum is zero. LateUpdate then stops counting down, though Shake
        // can still be called.
        this.enabled = _maxPower > 0f && _maxTime > 0f;
    }

    /// <summary>
    /// The LateUpdate handler.
    /// </summary>
    private void LateUpdate()
    {
        // Time can go negative here; UpdateShake clamps it back to 0.
        _shakingTime -= Time.deltaTime;
    }
}
