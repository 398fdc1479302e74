/*
 * Fills the special store from the injected IngameEventController's item and product lists and
 * prices them before the view builds widgets. Items take their currency and cost from
 * PropertyModule. Products are labelled in dollars, with cost and rewards from MoneyModule.
 * Initialize should follow Setup, because pricing ends by passing both lists to the view.
 */
using ModernWarplanes;

using UnityDI;

using UnityEngine;

using DraviBex.SharedLogic.Modules;
using DraviBex.UI;

namespace SpecialStore
{
    public class EventSpecialStore : SpecialStore
    {
        IngameEventController _eventController;

        public EventSpecialStore()
        {
            ContainerHolder.Container.BuildUp(this);

            _eventController = ContainerHolder.Container.Resolve<IngameEventController>();

            _storeType = "Event special store";
            // The event's own description key replaces the base default and is shown when a
            // purchase is refused.
            _descriptionKey = _eventController.eventDescriptionKey;
        }

        public override void Initialize()
        {
            base.Initialize();
            ContainerHolder.Container.BuildUp(this);

            if (_eventController != null)
            {
                InitializeItems();
            }
        }

        private void InitializeItems()
        {
            foreach (SpecialStoreItem item in _eventController.storeItems)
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

            foreach (SpecialStoreProduct product in _eventController.storeProducts)
            {
                product.printedCurrency = CurrencyType.DOLLARS;
                var product2 = _moneyModule.GetTraderProduct(product.id);
                // A product the trader does not know gets zero cost and zero rewards instead of
                // being skipped.
                product.printedCost = product2?.Cost ?? 0;
                product.printedSoftReward = product2?.SoftReward ?? 0;
                product.printedHardReward = product2?.HardReward ?? 0;
                product.printedVipReward = product2?.VipReward ?? 0;
            }

            // CreateItems appends widgets and clears nothing, so running Initialize twice creates
            // every widget twice.
            _view.CreateItems(_eventController.storeItems, _eventController.storeProducts);
        }
    }
}
