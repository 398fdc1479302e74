using UnityEngine;

/// <summary>
/// An enemy plane: the AI flies the plane it is on, which is nobody's player.
/// </summary>
public class AircraftAritifitialInteligence : AritifitialInteligence
{
    public void SetupVehicle()
    {
        VehShip vehicle = gameObject.GetComponentSafe<VehShip>();
        vehicle._isGlobalPlayer = false;
        vehicle._isNetPlayer = false;
    }
}
