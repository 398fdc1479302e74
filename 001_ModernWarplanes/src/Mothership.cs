using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A carrier the player's plane lands on to be repaired: within its landing radius a plane at
/// cruise speed may land on its deck.
/// </summary>
public class Mothership : MonoBehaviour
{
    public static readonly List<Mothership> motherships = new List<Mothership>();

    public Transform LandingPoint;
    public float _landingRadius = 150f;
    public float _orientSpeed;
    public float _forwardSpeed;
    public bool _dontChangeAltitude;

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
