/*
 * Serializable holder for one pylon transform, editable in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class ShipPilos
{
    public Transform Pilon;
}
