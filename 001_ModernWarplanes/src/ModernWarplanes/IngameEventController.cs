using System;
using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogicClient;
using ModernWarplanes.Definitions;
using SpecialStore;

namespace ModernWarplanes
{
    /// <summary>
    /// The in-game event: its offers, its end, its special store, read from the definitions; buys
    /// an offer with event coins.
    /// </summary>
    public class IngameEventController
    {
        private readonly SharedTime _time;
        private readonly IngameEventDefinition _event;

        public IngameEventController(IngameEventDefinition definition, SharedTime time)
        {
            _event = definition;
            _time = time;
        }

        public List<IngameEventShopItem> ShopItems
        {
            get { return _event.offers; }
        }

        public List<SpecialStoreItem> storeItems
        {
            get { return _event.storeItems; }
        }

        public List<SpecialStoreProduct> storeProducts
        {
            get { return _event.storeProducts; }
        }

        public string eventDescriptionKey
        {
            get { return _event.descriptionKey; }
        }

        public bool IsEventActive()
        {
            return _time.Now < _event.end;
        }

        public TimeSpan TimeTillEventEnd()
        {
            return IsEventActive() ? _event.end - _time.Now : TimeSpan.Zero;
        }

        /// <summary>
        /// A plane is bought once; packs and premium time can be bought again.
        /// </summary>
        public bool IsItemAlreadyBought(IngameEventShopItem item)
        {
            return item.Category == PremiumRewardCategory.Ships && BB_LodoutData.instance.inventory.HaveItem(item.DbItemId);
        }

        /// <summary>
        /// Buys the offer while the event runs: a plane as a property, a pack or premium time from
        /// the trader; the open event screen shows the new balance and what is bought.
        /// </summary>
        public void RequestBuyItem(IngameEventShopItem item)
        {
            if (!IsEventActive() || IsItemAlreadyBought(item))
            {
                return;
            }
            if (item.Category == PremiumRewardCategory.Ships)
            {
                SharedLogicCommand.PropertyModule.BuyProperty(item.DbItemId);
            }
            else
            {
                SharedLogicCommand.MoneyModule.TradeCurrency(item.DbItemId);
            }
            IngameEventScreen screen = UnityEngine.Object.FindObjectOfType<IngameEventScreen>();
            if (screen != null)
            {
                screen.RebuildData();
            }
        }
    }
}
