using System;
using System.Collections.Generic;
using SpecialStore;

namespace ModernWarplanes.Definitions
{
    /// <summary>
    /// The in-game event: when it ends, its offers, its special store's items and packs.
    /// </summary>
    public class IngameEventDefinition
    {
        public DateTime end;
        public string descriptionKey;
        public List<IngameEventShopItem> offers = new List<IngameEventShopItem>();
        public List<SpecialStoreItem> storeItems = new List<SpecialStoreItem>();
        public List<SpecialStoreProduct> storeProducts = new List<SpecialStoreProduct>();
    }
}
