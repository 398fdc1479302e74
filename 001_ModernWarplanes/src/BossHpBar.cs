using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// used to visualize Health points of raid stab and raid meteor enities
/// - Register a active fireable entity (raid meteor/raid stab) with "Subscribe" 
/// - UnRegister a active fireable entity (raid meteor/raid stab) with "UnSubscribe" to prevent callback errors
/// </summary>

public class BossHpBar : MonoBehaviour
{
    #region members & properties

    // public
    public static BossHpBar instance { get; private set; }

    // private
    [SerializeField] private Slider     _slider;
    [SerializeField] private Image      _sliderImage;
    [SerializeField] private Text       _sliderMsg;
    [Space]
    [SerializeField] private Color32    _activeColor;
    [SerializeField] private Color32    _blockColor;
    [Space]
    [SerializeField] private float      _sliderAnimationSpeed = 2.0f;
    [SerializeField] private float      _colorAnimationSpeed = 2.0f;
    [SerializeField] private float      accuracy = 1e-2f;

    private FireableObjects _subscribedFireable;
    private float _lerpColorValue;
    private float _hpRate;

    private Color32 _sliderColor;
    private Color32 sliderColor {
        get { return _sliderColor; }
        set 
        {
            _sliderColor = value;
            // Restarting the blend at 0 makes each new target colour fade in from the current
            // image colour rather than jump.
            _lerpColorValue = 0;
        }
    }
    #endregion

    /// <summary>
    /// registers a fireable (if there's no subscriber yet) and makes the bar active
    /// </summary>
    public void Subscribe(FireableObjects fireable)
    {
        // check if there's an existing subscriber
        if (_subscribedFireable != null)
        {
            // Only one fireable at a time; a second Subscribe is ignored until UnSubscribe is
            // called.
            Debug.LogError("HP bar can have only 1 subscriber");
            return;
        }

        _subscribedFireable = fireable;


        // set the UI active
        gameObject.SetActive(true);

        // update initial progress
        UpdateProgressBar(fireable.GetHealthProc(false));
        UpdateProgressMsg(fireable.health);

        // register to callbacks
        fireable.onHealthRateChanged += UpdateProgressBar;
        fireable.onHpChanged += UpdateProgressMsg;
    }

    /// <summary>
    /// removes current subscriber and makes the bar inactive
    /// </summary>
    public void UnSubscribe(FireableObjects fireable)
    {
        // Clears the slot regardless of which fireable is passed, so it must be the subscribed one
        // or callbacks on the real one stay attached.
        _subscribedFireable = null;

        // set the UI inactive
        gameObject.SetActive(false);

        // unregister from callbacks
        fireable.onHealthRateChanged -= UpdateProgressBar;
        fireable.onHpChanged -= UpdateProgressMsg;
    }

    /// <summary>
    /// changes UI visuals according to state of current fireable
    /// </summary>
    public void UpdateState()
    {
        if (_subscribedFireable != null)
        {
            UpdateProgressBar(_subscribedFireable.GetHealthProc(false));
            UpdateProgressMsg(_subscribedFireable.health);

            // update UI according to wheter is locked or not
            if (_subscribedFireable.enabled)
                sliderColor = _activeColor;
            else
                sliderColor = _blockColor;
        }
    }

    #region private procedures

    private void Awake()
    {
        // Last Awake wins; Awake runs while the object is still active, before it hides itself.
        instance = this;

        // Set inActive at start
        gameObject.SetActive(false);

        // Starting target equals the current colour, so nothing animates until UpdateState sets
        // one.
        sliderColor = _sliderImage.color;
    }

    // lerps to desired values
    private void LateUpdate()
    {
        // lerp progress bar
        if (Mathf.Abs(_slider.value - _hpRate) > accuracy)
        {
            // Frame-rate dependent ease; at 60 fps and speed 2 each frame covers about 3% of the
            // remaining gap. It stops once within accuracy, so the bar may rest up to accuracy
            // short of _hpRate.
            _slider.value = Mathf.Lerp(
                _slider.value,
                _hpRate,
                Time.deltaTime * _sliderAnimationSpeed);
        }

        // lerp progress bar color
        _lerpColorValue += Time.deltaTime * _colorAnimationSpeed;
        if (_sliderImage.color != sliderColor)
        {
            // Blend factor _lerpColorValue grows from 0 at every colour change and is clamped at
            // 1, so the colour reaches the target exactly after about 1/_colorAnimationSpeed
            // seconds (0.5 s at 2.0) instead of approaching it forever.
            _sliderImage.color = Color32.Lerp(
                _sliderImage.color,
                sliderColor,
                _lerpColorValue);
        }
    }

    // saves hpRate for lerping
    private void UpdateProgressBar(float hpRate)
    {
        _hpRate = hpRate;
    }

    // displays hp (or the locked message) as text
    private void UpdateProgressMsg(float hp)
    {
        // With no subscriber the hp text is shown, not the locked message; disabled (enabled ==
        // false) counts as locked.
        if (_subscribedFireable == null || _subscribedFireable.enabled)
            _sliderMsg.text = I2.Loc.ScriptLocalization.Get("RaidStabHp") + Mathf.RoundToInt(hp);
        else
            _sliderMsg.text = I2.Loc.ScriptLocalization.Get("RaidStabHpLocked");
    }
    #endregion
}
