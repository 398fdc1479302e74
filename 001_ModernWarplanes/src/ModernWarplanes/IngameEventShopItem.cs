using UnityEngine;

namespace ModernWarplanes
{
    /// <summary>
    /// An offer of the event shop, paid in event coins. DbItemId names the plane, or the trader
    /// product of a pack or of premium time; Amount is the pack's amount or the premium minutes.
    /// </summary>
    public class IngameEventShopItem
    {
        public PremiumRewardCategory Category;
        public string DbItemId;
        public int Price;
        public int Amount;
        public string OverrideDescription;
        public Sprite Icon;
        public Vector2 IconSize;
        public float YOffset;
    }
}
