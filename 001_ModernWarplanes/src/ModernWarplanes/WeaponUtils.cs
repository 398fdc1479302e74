/*
 * Looks up the hit effect a named weapon's bullet spawns on impact. It walks from the loadout item
 * to its VehWeapon, then to the bullet object, then to the WeapBullet's end effect. Effects that
 * are found are kept per name in a static dictionary that every caller shares.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ModernWarplanes
{
    public class WeaponUtils
    {

        private static readonly Dictionary<string, GameObject> Cache = new Dictionary<string, GameObject>();
        public static GameObject GetWeaponHitEffect(string weaponName)
        {
            // An entry is returned as soon as its key exists, so a stored null effect is also
            // returned from the cache.
            if (Cache.ContainsKey(weaponName))
            {
                return Cache[weaponName];
            }

            var weapon = BB_LodoutData.instance.GetItemByName(weaponName);
            if (weapon != null)
            {
                var weaponObject = weapon.GetComponent<VehWeapon>();
                if (weaponObject != null)
                {
                    var weaponBullet = weaponObject.WeaponBullet;
                    if (weaponBullet != null)
                    {
                        var weapBullet = weaponBullet.GetComponent<WeapBullet>();
                        if (weapBullet != null)
                        {
                            var hitEffect = weapBullet._BulletEndEffect;
                            Cache[weaponName] = hitEffect;
                            return hitEffect;
                        }

                    }
                }
            }

            // Any missing link in the chain gives null without storing anything, so the next call
            // for that name repeats the whole walk.
            return null;
        }
    }
}
