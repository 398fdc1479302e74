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
    }

    public class CannonInfo : Info
    {
    }

    public class MissleInfo : Info
    {
    }

    public class TrapInfo : Info
    {
    }
}
