using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using MessagePack;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class MoneyModuleState
    {
        [Key(0)] public Dictionary<CurrencyType, int> Amounts { get; set; } = new Dictionary<CurrencyType, int>();
    }

    /// <summary>
    /// A price or an amount in one currency.
    /// </summary>
    [MessagePackObject(false)]
    public class CurrencyState
    {
        [Key(0)] public CurrencyType CurrencyType { get; set; }
        [Key(1)] public int Amount { get; set; }
    }

    /// <summary>
    /// A currency pack of the trader: paid with Cost of its currency, it gives soft (Money) and
    /// hard (Greens) currency and VIP (premium subscription) minutes.
    /// </summary>
    public class TraderProduct
    {
        public string id;
        public CurrencyType currency;
        public int Cost;
        public int SoftReward;
        public int HardReward;
        public int VipReward;
    }

    /// <summary>
    /// The player's balances, and the trader that changes one currency for others.
    /// </summary>
    public class MoneyModule : WarplanesModule<MoneyModuleState>
    {
        /// <summary>The currency of in-game events, emptied when an event ends.</summary>
        public const CurrencyType EventCurrency = CurrencyType.CNYCOINS;

        public int GetAmount(CurrencyType type)
        {
            int amount;
            return State.Amounts.TryGetValue(type, out amount) ? amount : 0;
        }

        public void SetAmount(CurrencyType type, int amount)
        {
            State.Amounts[type] = amount;
        }

        public void Add(CurrencyType type, int amount)
        {
            SetAmount(type, GetAmount(type) + amount);
        }

        /// <summary>Pays the amount if the balance covers it; false, and nothing paid, if not.</summary>
        public bool TrySpend(CurrencyType type, int amount)
        {
            if (amount < 0 || GetAmount(type) < amount) return false;
            Add(type, -amount);
            return true;
        }

        public void ResetEventCurrency()
        {
            SetAmount(EventCurrency, 0);
        }

        public TraderProduct GetTraderProduct(string id)
        {
            return Defs.traderProducts.Find(x => x.id == id);
        }

        public bool CanTradeCurrency(string id)
        {
            TraderProduct product = GetTraderProduct(id);
            return product != null && GetAmount(product.currency) >= product.Cost;
        }

        public bool TradeCurrency(string id)
        {
            TraderProduct product = GetTraderProduct(id);
            if (product == null || !TrySpend(product.currency, product.Cost)) return false;
            Add(CurrencyType.Money, product.SoftReward);
            Add(CurrencyType.Greens, product.HardReward);
            if (product.VipReward > 0) GetModule<SubscribePremiumModule>().Extend(product.VipReward);
            return true;
        }
    }
}

namespace S
{
    [MessagePack.MessagePackObject(false)]
    public class MoneyModule_ResetEventCurrency
    {
    }

    [MessagePack.MessagePackObject(false)]
    public class MoneyModule_TradeCurrency
    {
        [MessagePack.Key(1)] public string id { get; set; }
    }
}
