using UnityEngine;

/// <summary>
/// An enemy plane: the AI flies the plane it is on, which is nobody's player; shot down, it is
/// removed.
/// </summary>
public class AircraftAritifitialInteligence : AritifitialInteligence
{
    public void SetupVehicle()
    {
        VehShip vehicle = gameObject.GetComponentSafe<VehShip>();
        vehicle._isGlobalPlayer = false;
        vehicle._isNetPlayer = false;
    }

    protected override void OnDeath()
    {
        base.OnDeath();
        DestroyObject();
    }
}
