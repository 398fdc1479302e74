/*
 * Each frame, copies the left stick into Movement and the right stick, scaled by sensitivity, into
 * Aiming. UI button presses are forwarded to the VehShip given through SetupVehicle by raising
 * control flags on it. The handler also keeps the landing prompt, the forsage landing object and
 * the two forsage buttons in step with vehicle state and ForsageStage. Enable state flows one way,
 * from IsEnabled out to both sticks.
 */
using UnityEngine;
using UnityEngine.UI;


public class InputHandler : MonoBehaviour
{
    [SerializeField]
    private float _aimingSensivity;
    [SerializeField]
    private Vector2 _pcAxesSencivity;

    [SerializeField]
    private StickControl _left;

    [SerializeField]
    private StickControl _right;

    public Button ForsageStateButton1;
    public Button ForsageStateButton2;

    public Button PressTolandingButton;

    public bool WeaponActionEnded { get; set; }

    public float WeaponButtonSlidePercent { get; set; }

    public Vector2 Movement { get; private set; }
    public Vector2 Aiming { get; private set; }

    public float Sensivity
    {
        get
        {
            return _aimingSensivity;
        }
        set
        {
            _aimingSensivity = value;
        }
    }

    private bool isEnabled = true;

    public int ForsageStage = 1;


    #region private methods
    VehShip _vehicle;

    [SerializeField]
    GameObject _forsageLanding;

    private NetworkPlayer _player;

    /// <summary>
    /// The sticks copy IsEnabled first. Then the buttons match the initial ForsageStage of 1, which
    /// shows only ForsageStateButton1.
    /// </summary>
    void Start()
    {
        _left.SetupJoystick(this);
        _right.SetupJoystick(this);

        UpdateForsageButtonInteractibles();
    }


    #endregion


    #region public API
    public void SetupVehicle(VehShip vehicle)
    {
        _vehicle = vehicle;
    }

    /// <summary>
    /// Setting this pushes the new state into both sticks; reading it does not ask them.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;

            ChangeEnableSticks();
        }
    }



    /// <summary>
    /// Each press handler only raises a flag on the vehicle and does nothing until SetupVehicle has
    /// supplied one.
    /// </summary>
    public void OnMissilesFire()
    {
        if (_vehicle != null)
        {
            _vehicle._controlFireSecodary = true;
        }
    }
    public void OnFlaresFire()
    {
        if (_vehicle != null)
        {
            _vehicle._controlAbilityUse = true;
        }
    }
    public void OnBackupFire()
    {
        if (_vehicle != null)
        {
            _vehicle._controlRollStates = 2;
        }
    }

    #endregion

    #region logic
    private void ChangeEnableSticks()
    {
        _left.OnInputControllerEnableStateChange(isEnabled);
        _right.OnInputControllerEnableStateChange(isEnabled);
    }

    #endregion


    // Update is called once per frame
    void Update()
    {
        Movement = _left.ControlValue;
        Aiming = _right.ControlValue;
        // Sensitivity scales only the aiming vector; Movement is passed through unscaled.
        Aiming *= _aimingSensivity * 1f;

        if (_vehicle != null)
        {
            // SetActive is called only when the object's state differs from the vehicle flag, not
            // every frame.
            if (PressTolandingButton.gameObject.activeSelf != _vehicle._landingDetected)
            {
                PressTolandingButton.gameObject.SetActive(_vehicle._landingDetected);
            }

            if (_forsageLanding.activeSelf != _vehicle.LandingInForsageDetected)
            {
                _forsageLanding.SetActive(_vehicle.LandingInForsageDetected);
            }
        }
    }


    /// <summary>
    /// A button wired without an argument sets stage 0.
    /// </summary>
    public void OnChangeForsageSpeed(int stage = 0)
    {

        ForsageStage = stage;

        UpdateForsageButtonInteractibles();
    }

    /// <summary>
    /// Button1 shows unless the stage is 0, and Button2 unless it is 1. So stage 0 shows only
    /// Button2, stage 1 only Button1, and any other stage shows both.
    /// </summary>
    private void UpdateForsageButtonInteractibles()
    {
        ForsageStateButton1.gameObject.SetActive(ForsageStage != 0);
        ForsageStateButton2.gameObject.SetActive(ForsageStage != 1);
    }

    public void OnLandingPressed()
    {
        if (_vehicle != null)
        {
            _vehicle._landingPresed = true;
        }
    }
}
