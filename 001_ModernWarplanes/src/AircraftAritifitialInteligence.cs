using UnityEngine;

/// <summary>
/// An enemy plane: the AI flies the plane it is on, which is nobody's player, through the plane's
/// controls, and attacks the nearest enemy in range, firing when on target; shot down, it is
/// removed.
/// </summary>
public class AircraftAritifitialInteligence : AritifitialInteligence
{
    /// <summary>Degrees off the target within which the guns fire.</summary>
    public float _fireAngle = 10f;

    private VehShip _vehicle;

    protected override void Start()
    {
        base.Start();
        _vehicle = gameObject.GetComponentSafe<VehShip>();
    }

    public void SetupVehicle()
    {
        VehShip vehicle = gameObject.GetComponentSafe<VehShip>();
        vehicle._isGlobalPlayer = false;
        vehicle._isNetPlayer = false;
    }

    protected override void UpdateControl()
    {
        base.UpdateControl();
        _vehicle.FlyByControls();
    }

    /// <summary>Turns and pitches the plane towards the point, full stick at 30 degrees off.</summary>
    protected override void MoveTowards(Vector3 destiny)
    {
        Vector3 direction = destiny - transform.position;
        Quaternion wanted = Quaternion.LookRotation(direction);
        _vehicle._controlOrientX = Mathf.Clamp(Mathf.DeltaAngle(transform.eulerAngles.y, wanted.eulerAngles.y) / 30f, -1f, 1f);
        _vehicle._controlOrientY = Mathf.Clamp(Mathf.DeltaAngle(wanted.eulerAngles.x, transform.eulerAngles.x) / 30f, -1f, 1f);
        _vehicle._controlFirePrimary = GetCurrentAssigment() is AritifitialInteligenceAssigmentAttackTarget
            && Vector3.Angle(transform.forward, direction) < _fireAngle;
    }

    protected override void OnChangeCurrentTarget(VehicelTargetibles target)
    {
        base.OnChangeCurrentTarget(target);
        Order_AttackTarget(target);
    }

    /// <summary>After an attack the plane patrols again.</summary>
    public override void OnAssigmentCompleted(AritifitialInteligenceAssigment assigment)
    {
        base.OnAssigmentCompleted(assigment);
        if (assigment is AritifitialInteligenceAssigmentAttackTarget)
        {
            Order_MoveToRandomRange(false);
        }
    }

    protected override void OnDeath()
    {
        base.OnDeath();
        DestroyObject();
    }
}
