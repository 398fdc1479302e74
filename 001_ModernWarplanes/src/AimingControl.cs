/*
 * Turns aiming input into the yaw and pitch of two transforms. Each frame Update first moves a
 * target azimuth/elevation pair by the InputHandler's aiming vector. That vector is boosted
 * quadratically and nudged by AimingHelper toward the nearest on-screen target. Update then eases
 * the current pair toward the target and writes it to the nodes, azimuth as a Y rotation on
 * _azimuthNode and elevation as an X rotation on _elevationNode. AimingHelper scans GameMode's
 * target list and returns a unit vector toward the closest target whose screen bounds lie within a
 * pixel radius of the aim point.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimingControl : MonoBehaviour
{
    public Transform _azimuthNode;
    public Transform _elevationNode;

    /// <summary>
    /// Limits in signed degrees, applied only to the target elevation; azimuth has no bounds and
    /// can grow past 360.
    /// </summary>
    public float _elevetaionMinimumDegress;
    public float _elevetaionMaximumDegress;


    [Range(0, 0.5f)]
    public float _autoAimingRadius;
    [Range(0.1f, 1)]
    public float _autoAimingSpeed;
    #region properties
    public float AimingSpeedFactor { get; set; }
    #endregion

    #region private fields
    InputHandler _input;
    AimingHelper _autoAiming;



    /// <summary>
    /// Time.time of the last frame with nonzero player aiming; the auto-aim pull alone does not
    /// refresh it.
    /// </summary>
    float _lastInputTime;

    [Range(0, 1)]
    public float _smoothSpeed          = 1f;
    public float _accelerationBase     = 30f;
    [Range(1,25)]
    public float _horizontAngleDegrees = 5f;
    [Range(0.03f, 1)]
    public float _horizontSpeed        = 0.3f;
    public float _horizontTimeSeconds  = 5f;


    /// <summary>
    /// x holds azimuth and y elevation, both in degrees; target is where input points, current is
    /// what the nodes show.
    /// </summary>
    Vector2 _targetRotationEuler       = Vector2.zero;
    Vector2 _currentRotationEuler      = Vector2.zero;
    #endregion




    #region life cycle
    void Awake()
    {
        // Runs in Awake, so both angle pairs are seeded from the azimuth node before the first
        // Update.
        Reset();
    }

    void Start()
    {
        // The radius fraction becomes pixels of screen width, e.g. 0.2 on a 1920-wide screen gives
        // 384 px.
        _autoAiming = new AimingHelper(Screen.width * _autoAimingRadius);
        _input = FindObjectOfType<InputHandler>();
        AimingSpeedFactor = 1;

    }

    void Update()
    {
        UpdateTargetRotation();
        SmoothRotateTowardsTarget();
    }


    #endregion

    #region core logic


    private void UpdateTargetRotation()
    {
        Vector2 input = _input.Aiming * AimingSpeedFactor;

        // The boost is applied before auto-aim is added, so the auto-aim pull is never
        // accelerated.
        float modifier = CalculateAccelerationModifier(input.magnitude);
        input *= modifier;

        // Adds up to _autoAimingSpeed degrees per frame toward the chosen target; zero when no
        // target is in range.
        input += _autoAiming.CalculateAutoaim() * _autoAimingSpeed;

        if (input == Vector2.zero)
            return;

        float newAzimuth = _targetRotationEuler.x + input.x;
        // Input y is subtracted because a positive Euler X pitches a Unity transform down, so
        // upward input raises the aim.
        float newElevation = _targetRotationEuler.y - input.y;
        newElevation = Mathf.Clamp(newElevation, _elevetaionMinimumDegress, _elevetaionMaximumDegress);
        _targetRotationEuler = new Vector2(newAzimuth, newElevation);
        if (_input.Aiming != Vector2.zero)
        {
            _lastInputTime = Time.time;
        }
    }


    private float CalculateAccelerationModifier(float input)
    {
        // Gives 1 + (m / base)^2; with base 30, magnitude 15 yields 1.25 and magnitude 30 yields
        // 2.
        float relativeInput = input / _accelerationBase;
        float pow = 2f;
        float finalModifier = 1 + Mathf.Pow(relativeInput, pow);
        return finalModifier;
    }
    /// <summary>
    /// True once the player has not aimed for longer than _horizontTimeSeconds and elevation lies
    /// outside ±_horizontAngleDegrees.
    /// </summary>
    private bool NeedToHorizont()
    {
        float deltaTime = Time.time - _lastInputTime;
        return deltaTime > _horizontTimeSeconds &&
            (_targetRotationEuler.y < -_horizontAngleDegrees || _targetRotationEuler.y > _horizontAngleDegrees);

    }

    private Vector2 GetHorizontDirection()
    {
        // Returns -up below the band, up above it and zero inside it.
        if (_targetRotationEuler.y < -_horizontAngleDegrees)
        {
            return -Vector2.up;
        }
        else if (_targetRotationEuler.y > _horizontAngleDegrees)
        {
            return Vector2.up;
        }
        return Vector2.zero;
    }

    private void SmoothRotateTowardsTarget()
    {

        // Stops rewriting rotations once within 0.01 degrees. Lerp uses a fixed fraction per
        // frame, so with 0.5 a gap of 10 shrinks to 5, then 2.5.
        if ((_currentRotationEuler - _targetRotationEuler).magnitude > 0.01f)
        {
            _currentRotationEuler = Vector2.Lerp(_currentRotationEuler, _targetRotationEuler, _smoothSpeed);
            SetRotation(_currentRotationEuler);
        }
    }

    private void SetRotation(Vector2 azimuthElevation)
    {
        _azimuthNode.localRotation = Quaternion.Euler(0, azimuthElevation.x, 0);
        _elevationNode.localRotation = Quaternion.Euler(azimuthElevation.y, 0, 0);
    }


    #endregion

    #region public api
    /// <summary>
    /// Keeps the current yaw on its parent and levels elevation to 0. Called from Awake, so the
    /// nodes must be assigned in the inspector.
    /// </summary>
    public void Reset()
    {
        // Yaw is kept from the node while elevation is leveled to 0.
        Vector2 _azimuthElevation = new Vector2(_azimuthNode.localEulerAngles.y, 0);

        _currentRotationEuler = _azimuthElevation;
        _targetRotationEuler = _azimuthElevation;

        SetRotation(_azimuthElevation);
    }
    #endregion

}

public class AimingHelper
{
    /// <summary>
    /// Screen pixels, compared with the length of the offset from the aim point to a target's
    /// bounds.
    /// </summary>
    private float _autoAimRadius;
    public AimingHelper(float aimRadius)
    {
        _autoAimRadius = aimRadius;
    }

    public Vector2 CalculateAutoaim()
    {
        if (IsThereTargets())
        {
            // Normalizing keeps only the direction, so a target 5 px away pulls as hard as one 300
            // px away; a zero offset stays zero.
            return GetClosestToAimDirection().normalized;
        }
        return Vector2.zero;
    }

    #region logic
    private bool IsThereTargets()
    {
        return GameMode.instance.Targets.Count > 0;
    }

    private Vector2 GetClosestToAimDirection()
    {
        List<Targetable> targets = GameMode.instance.Targets;
        Vector2 closestDirectionToAim = Vector2.zero;
        // -1 marks that no candidate has been found yet.
        float closestDistToAim = -1;
        for (int i = 0; i < targets.Count; i++)
        {
            Targetable target = targets[i];
            // Targets off camera and the local player's own vehicle are skipped before any
            // distance is computed.
            if (!target.IsFitsInCamera)
                continue;
            // The local player's own plane is not its own target.
            if (target.vehicle != null && target.vehicle._isGlobalPlayer)
                continue;

            Rect projection = target.BoundsProjectionToMainScreen;
            Vector2 directionToAim = CalculateDirection(projection);

            // Не активируем автонаведение до цели, если она не в радиусе действия
            if (directionToAim.magnitude > _autoAimRadius)
                continue;

            float distanceToAim = directionToAim.magnitude;
            if (closestDistToAim < 0 || distanceToAim < closestDistToAim)
            {
                closestDistToAim = distanceToAim;
                closestDirectionToAim = directionToAim;
            }
        }
        return closestDirectionToAim;
    }

    private Vector2 CalculateDirection(Rect projection)
    {
        Vector2 aimPoint = Utilities.GetAimPoint();
        // Rect.Contains includes the min edges and excludes the max edges.
        if (projection.Contains(aimPoint))
        {
            return Vector3.zero;
        }

        // When the rows overlap, only a horizontal offset to the nearer side is returned, e.g.
        // rect x 100–200 and aim x 250 give (-50, 0).
        if (aimPoint.y > projection.yMin && aimPoint.y < projection.yMax)
        {
            if (aimPoint.x > projection.xMax)
                return new Vector2(projection.xMax - aimPoint.x, 0);
            else if (aimPoint.x < projection.xMin)
                return new Vector2(projection.xMin - aimPoint.x, 0);
        }
        else
        {
            // Above or below, x points to the rect's center and y is aim minus the nearer
            // horizontal edge.
            if (aimPoint.y > projection.yMax)
                return new Vector2(projection.center.x - aimPoint.x, aimPoint.y - projection.yMax);
            else if (aimPoint.y < projection.yMin)
                return new Vector2(projection.center.x - aimPoint.x, aimPoint.y - projection.yMin);
        }
        // Reached only for points on an edge that the strict comparisons above miss, such as y
        // equal to yMin or yMax, or x equal to xMax.
        return projection.center - aimPoint;
    }

    #endregion
}
