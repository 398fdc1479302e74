using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plane's missile warning: the guided missiles flying at it.
/// </summary>
public class AlertDetector : MonoBehaviour
{
    public readonly List<WeapBullet> Missiles = new List<WeapBullet>();

    public void AddAlert(WeapBullet missile)
    {
        Missiles.Add(missile);
    }

    public void RemoveAlert(WeapBullet missile)
    {
        Missiles.Remove(missile);
    }
}
