namespace ModernWarplanes.Definitions
{
    /// <summary>
    /// One level of an item: what its upgrade to this level costs, how long it takes, and the
    /// property the profile records for it.
    /// </summary>
    public class Info
    {
        public string id;
        public int level;
        public long upgradeTime;
        public string propertyId;
        public int hardCost;
        public int softCost;
    }

    public class PlaneInfo : Info
    {
        public float hp;
        public float showingDamage;
        public float metricsSpeedMax;
    }

    public class CannonInfo : Info
    {
        public float showingDmg;
        public float overheat;
    }

    public class MissleInfo : Info
    {
        public float showingDmg;
        public float reloadTime;
        public float ammo;
    }

    /// <summary>
    /// A trap level: damageResist is a fraction (0.2 is 20%).
    /// </summary>
    public class TrapInfo : Info
    {
        public float damageResist;
        public float cooldown;
        public float charges;
        public float ammo;
    }

    /// <summary>
    /// A camouflage level: its bonuses to armor, damage and speed, as multipliers.
    /// </summary>
    public class CamouflageInfo
    {
        public string id;
        public int level;
        public float armor;
        public float damage;
        public float speed;
    }

    /// <summary>
    /// The bounds of the stats shown on the bars: the definitions hold the lowest and the highest.
    /// </summary>
    public class Limits
    {
        public float hp;
        public float speed;
        public float cannonDmg;
        public float missileDmg;
        public float planeDamage;
        public float damageResist;
        public float trapCooldown;
        public float charges;
        public float cannonOverheat;
        public float missileReloadTime;
        public float missileAmmo;
        public float trapAmmo;
    }
}
