using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plane's flares: released, they draw the missiles aimed at the plane away from it.
/// </summary>
public class HeatTrap : MonoBehaviour
{
    public float maxDistance = 60f;

    private readonly List<WeapBullet> _bullets = new List<WeapBullet>();

    public void RegisterBullet(WeapBullet bullet)
    {
        _bullets.Add(bullet);
    }

    public void UnregisterBullet(WeapBullet bullet)
    {
        _bullets.Remove(bullet);
    }

    public void Release()
    {
        foreach (WeapBullet bullet in _bullets.ToArray())
        {
            bullet.RetargetToTrap(this);
        }
    }
}
