/*
 * A single-finger touch control. It claims a touch that begins inside the screen area spanned by
 * its anchors, follows that finger by fingerId and turns its movement into ControlValue until the
 * touch ends. In stick mode the value is the offset from the touch origin, scaled so full travel
 * has length 1, and the socle and stick images are drawn at the origin and the clamped finger
 * position. In slide mode the value is the finger's per-frame delta, smoothed and scaled by
 * sensitivity and screen DPI. InputHandler reads ControlValue and sets the enable state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using System.Linq;

public class StickControl : MonoBehaviour
{

    public enum ShowMode
    {
        Always,
        OnActivation,
        Never
    }




    public GameObject _stick;
    public GameObject _socle;

    public bool _slideMode;

    public bool _debug;

    [Header("stick control")]
    public float _deadZone;

    [Range(0.01f, 0.5f)]
    public float _screenHeightRelativeMaxTravel;

    [Header("slide control")]
    public Vector2 _sensivity;
    public float _slideSmoothing;

    RectTransform _uiTransform;

    Vector2 _touchOrigin;

    private const float DELTA_BASIC_MODIFIER = 0.9f;
    /// <summary>
    /// -1 means no finger is owned; Unity fingerIds are never negative, so -1 matches no touch.
    /// </summary>
    private int _touchId = -1;
    bool _isTouchCatched;

    private bool _isEnabled = true;
    /// <summary>
    /// Raw magnitude of the previous slide sample, used as the baseline for smoothing.
    /// </summary>
    private float _previousSlideMagnitude;

    private float _dpiSensivityModifier;

    private float _absoluteMaxStickTravel;

    #region properties
    public Vector2 ControlValue { get; private set; }

    private bool IsEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }

    #endregion


    void Start()
    {
        _uiTransform = gameObject.GetComponentSafe<RectTransform>();
        // For example, a 1080 px tall screen with 0.2 allows 216 px of travel.
        _absoluteMaxStickTravel = Screen.height * _screenHeightRelativeMaxTravel;
        // With 300 dpi the factor is 0.5; a reported dpi of 0 is treated as 150, giving 1.
        _dpiSensivityModifier = 150f / (Screen.dpi == 0 ? 150f : Screen.dpi);
    }

    public void SetupJoystick(InputHandler input)
    {
        IsEnabled = input.IsEnabled;
    }

    public void OnInputControllerEnableStateChange(bool _enabled)
    {
        _isEnabled = _enabled;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            HandleTouches();
        }
        DrawStick();
    }

    #region logic

    private void HandleTouches()
    {
        Touch[] touches = Input.touches;
        // The area spans the anchors: its size is the distance between anchorMin and anchorMax.
        Rect activationArea = new Rect(_uiTransform.anchorMin.x * Screen.width, _uiTransform.anchorMin.y * Screen.height,
                                            (_uiTransform.anchorMax.x - _uiTransform.anchorMin.x) * Screen.width, (_uiTransform.anchorMax.y - _uiTransform.anchorMin.y) * Screen.height);

        foreach (var touch in touches)
        {
            // A new touch is claimed only while no finger is owned and only if it begins inside
            // the area; other touches are ignored.
            if (touch.phase == TouchPhase.Began &&
                activationArea.Contains(touch.position) &&
                _touchId == -1)
            {
                RegisterTouch(touch);
            }
            else if (touch.fingerId == _touchId)
            {
                ProcessTouch(touch);
            }
        }
    }

    private void RegisterTouch(Touch touch)
    {
        _touchId = touch.fingerId;
        _touchOrigin = touch.position;
    }

    private void ProcessTouch(Touch touch)
    {
        // Releasing the finger frees the slot and zeroes the output.
        if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
        {
            _touchId = -1;
            ControlValue = Vector2.zero;
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            if (_slideMode)
            {
                ControlValue = GetSlideControlValue(touch);
            }
            else
            {
                ControlValue = GetRelativeStickControlValue(touch);
            }
        }
        else if (touch.phase == TouchPhase.Stationary && _slideMode)
        {
            ControlValue = Vector2.zero;
        }
    }

    private Vector2 GetSlideControlValue(Touch touch)
    {
        // Skips samples with no elapsed touch time, avoiding a division by zero.
        if (touch.deltaTime == 0)
            return Vector2.zero;
        // Rescales the finger's movement from the touch's own sample interval to the smoothed
        // frame time.
        Vector2 slideDelta = touch.deltaPosition * Time.smoothDeltaTime * DELTA_BASIC_MODIFIER / touch.deltaTime;
        float smoothModifier = CalculateInputSmoothingModifier(slideDelta.magnitude);

        Vector2 inputDelta = new Vector2(slideDelta.x * _sensivity.x, slideDelta.y * _sensivity.y);
        return inputDelta * smoothModifier * _dpiSensivityModifier;
    }

    /// <summary>
    /// Damps sudden changes in magnitude, e.g. previous 10, current 20, smoothing 1: speed 0.5,
    /// smoothed 15, modifier 0.75.
    /// </summary>
    private float CalculateInputSmoothingModifier(float currentInputMagnitude)
    {
        float smoothedMagnitudeModifier = 1;
        if (currentInputMagnitude != 0)
        {
            // The first sample gets a tiny baseline instead of zero so the division below stays
            // finite.
            if (_previousSlideMagnitude == 0)
                _previousSlideMagnitude = 0.01f;
            float deltaMagnitude = currentInputMagnitude - _previousSlideMagnitude;
            float smoothingDelta = Math.Abs(deltaMagnitude) / _previousSlideMagnitude;
            float smoothingSpeed = 1f / (smoothingDelta * _slideSmoothing + 1f);
            smoothedMagnitudeModifier = (_previousSlideMagnitude + deltaMagnitude * smoothingSpeed) / currentInputMagnitude;
        }
        // The raw magnitude is stored, not the smoothed one.
        _previousSlideMagnitude = currentInputMagnitude;
        return smoothedMagnitudeModifier;
    }

    private Vector2 GetRelativeStickControlValue(Touch touch)
    {
        if (_absoluteMaxStickTravel == 0)
            return Vector2.zero;

        Vector2 touchDelta = touch.position - _touchOrigin;
        float delta = touchDelta.magnitude;
        if (delta < _deadZone)
        {
            return Vector2.zero;
        }
        // With 216 px of travel, an offset of 108 px gives 0.5 and 300 px is clamped to 1.
        touchDelta = Vector2.ClampMagnitude(touchDelta, _absoluteMaxStickTravel);
        Vector2 relativeTouchDelta = touchDelta / _absoluteMaxStickTravel;
        return relativeTouchDelta;
    }

    private void DrawStick()
    {
        Touch? currentTouch = GetTouchById(_touchId);
        // The images show only for an owned finger in stick mode while enabled; otherwise both are
        // hidden.
        bool isShow = (currentTouch != null) && !_slideMode && _isEnabled;
        _socle.SetActive(isShow);
        _stick.SetActive(isShow);

        if (!isShow)
            return;

        var socleRect = _socle.GetComponentSafe<RectTransform>();
        var stickRect = _stick.GetComponentSafe<RectTransform>();
        socleRect.position = _touchOrigin;

        var position = currentTouch.Value.position;
        Vector2 angleVec = position - _touchOrigin;
        angleVec = Vector2.ClampMagnitude(angleVec, _absoluteMaxStickTravel);
        stickRect.position = _touchOrigin + angleVec;
        socleRect.position = _touchOrigin;
    }

    private Touch? GetTouchById(int touchId)
    {
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            if (touches[i].fingerId == touchId)
            {
                return touches[i];
            }
        }

        return null;
    }

    #endregion

}
