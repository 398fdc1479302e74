using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A carrier the player's plane lands on to be repaired: within its landing radius a plane at
/// cruise speed may land on its deck. The battle HUD shows its name, its turrets and the way down.
/// </summary>
public class Mothership : MonoBehaviour
{
    public static readonly List<Mothership> motherships = new List<Mothership>();

    public Transform LandingPoint;
    public float _landingRadius = 150f;
    public float _orientSpeed;
    public float _forwardSpeed;
    public bool _dontChangeAltitude;
    public string _mothershipName;
    public List<Transform> LandingWay = new List<Transform>();
    public List<VehicleAI.MothershipTurret> Turrets = new List<VehicleAI.MothershipTurret>();

    private VehShip _parkingShip;

    void Start()
    {
        foreach (VehicleAI.MothershipTurret turret in Turrets)
        {
            turret.SetupWeapon();
        }
    }

    public string GetMothrshipName()
    {
        return I2.Loc.ScriptLocalization.Get(_mothershipName);
    }

    public IEnumerable<VehicleAI.MothershipTurret> GetWeapons()
    {
        return Turrets;
    }

    /// <summary>The way down to the deck, the touchdown point last.</summary>
    public IEnumerable<Transform> GetLandingWaypointList()
    {
        return LandingWay;
    }

    /// <summary>A plane is coming down onto the deck or stands on it.</summary>
    public bool GetLandingStage()
    {
        return _parkingShip != null;
    }

    public bool EmptyLanding()
    {
        return _parkingShip == null;
    }

    public VehShip GetParkingShip()
    {
        return _parkingShip;
    }

    /// <summary>The plane landing on the deck, or null once it has taken off.</summary>
    public void SetParkingShip(VehShip ship)
    {
        _parkingShip = ship;
    }

    void OnEnable()
    {
        motherships.Add(this);
    }

    void OnDisable()
    {
        motherships.Remove(this);
    }

    public bool InLandingRange(Vector3 position)
    {
        return Vector3.Distance(position, LandingPoint.position) <= _landingRadius;
    }
}
