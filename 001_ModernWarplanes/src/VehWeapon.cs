using ModernWarplanes.ObjectPool;
using UnityEngine;

/// <summary>
/// A weapon mounted on a plane or a turret: its name and icon as the hangar shows them, the plane
/// that carries it, its projectile, damage range and reload time. Firing launches a projectile
/// from the pool at the weapon's position and heading.
/// </summary>
public class VehWeapon : MonoBehaviour
{
    public string DispnayName;
    public Sprite Icon;
    public VehShip Vehicle;
    public float _reloadTimeMax;
    public GameObject WeaponBullet;
    public float[] _bulletDamage = new float[] { 10f, 20f };
    public int ProjectilesOnPilons;
    public int _ammo;

    private float _lastShotTime = float.NegativeInfinity;

    public float GetFireRange()
    {
        return WeaponBullet.GetComponent<WeapBullet>().Projectile_GetFireRange();
    }

    /// <summary>Launches a projectile at the target, unless the weapon is still reloading.</summary>
    public bool Fire(VehicelTargetibles target)
    {
        if (Time.time - _lastShotTime < _reloadTimeMax)
        {
            return false;
        }
        _lastShotTime = Time.time;
        WeapBullet prefab = WeaponBullet.GetComponent<WeapBullet>();
        WeapBullet bullet = ObjectsPoolsManager.instance != null ? ObjectsPoolsManager.instance.bullets.Get(prefab.id) : null;
        if (bullet == null)
        {
            bullet = Instantiate(prefab, transform.position, transform.rotation);
        }
        else
        {
            bullet.transform.position = transform.position;
            bullet.transform.rotation = transform.rotation;
            bullet.gameObject.SetActive(true);
        }
        if (Vehicle != null)
        {
            bullet.SetProjectileInfo(Vehicle, this, target, _bulletDamage[0], _bulletDamage[1], DispnayName);
        }
        else
        {
            bullet.SetProjectileInfo(transform, this, target, _bulletDamage[0], _bulletDamage[1], DispnayName);
        }
        return true;
    }
}
