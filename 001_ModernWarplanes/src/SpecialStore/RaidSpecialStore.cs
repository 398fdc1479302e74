/*
 * Fills the special store from the raid data's store lists. Items are priced through
 * PropertyModule, and products are labelled in ammunition with figures from MoneyModule, before
 * both lists go to the view. Nothing is built unless HQRaidData.instance and its store both exist.
 * Initialize should run after Setup, so that the view is set.
 */
using HQRaid;

using UnityDI;

using UnityEngine;

using DraviBex.Serialization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;

namespace SpecialStore
{
    public class RaidSpecialStore : SpecialStore
    {
        public RaidSpecialStore()
        {
            ContainerHolder.Container.BuildUp(this);
            _storeType = "Raid special store";
            // A fixed localization key for the raid text that is shown when a purchase is refused.
            _descriptionKey = "RaidStoreDescription";
        }

        public override void Initialize()
        {
            base.Initialize();
            ContainerHolder.Container.BuildUp(this);

            if (HQRaidData.instance != null && HQRaidData.instance.store != null)
            {
                InitializeItems();
            }
        }

        private void InitializeItems()
        {
            foreach (SpecialStoreItem item in HQRaidData.instance.store.storeItems)
            {
                CurrencyState currencyState = _propertyModule.GetItemCost(item.id);
                // An item with no cost keeps its printed price; opening it tells of the missing cost.
                if (currencyState == null)
                {
                    continue;
                }
                item.printedCurrency = currencyState.CurrencyType;
                item.printedCost = currencyState.Amount;
            }

            foreach (SpecialStoreProduct product in HQRaidData.instance.store.storeProducts)
            {
                // The printed currency is fixed to ammunition here; only the amounts come from the
                // trader product.
                product.printedCurrency = CurrencyType.AMMUNITION;
                var product2 = _moneyModule.GetTraderProduct(product.id);
                // Unknown trader products get zero cost and zero rewards.
                product.printedCost = product2?.Cost ?? 0;
                product.printedSoftReward = product2?.SoftReward ?? 0;
                product.printedHardReward = product2?.HardReward ?? 0;
                product.printedVipReward = product2?.VipReward ?? 0;
            }

            _view.CreateItems(HQRaidData.instance.store.storeItems, HQRaidData.instance.store.storeProducts);
        }
    }
}
