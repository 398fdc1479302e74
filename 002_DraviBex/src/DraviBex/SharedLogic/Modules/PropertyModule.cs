using System.Collections.Generic;
using System.Linq;
using MessagePack;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class PropertyModuleState
    {
        [Key(0)] public List<string> Owned { get; set; } = new List<string>();
    }

    /// <summary>
    /// The price of a property that the shop sells.
    /// </summary>
    public class PropertyCost
    {
        public string id;
        public CurrencyType currency;
        public int cost;
        public string rewardId;
    }

    /// <summary>
    /// What the player owns: items, and the upgrade levels of items, each by its property id.
    /// </summary>
    public class PropertyModule : WarplanesModule<PropertyModuleState>
    {
        public bool HasProperty(string id)
        {
            return State.Owned.Contains(id);
        }

        public void AddProperty(string id)
        {
            if (!HasProperty(id)) State.Owned.Add(id);
        }

        public void AddPropertyFromLegacySave(string id)
        {
            AddProperty(id);
        }

        /// <summary>
        /// The shop price of an item, or the upgrade price of an upgrade level; null for what is
        /// not sold.
        /// </summary>
        public CurrencyState GetItemCost(string id)
        {
            PropertyCost cost = Defs.properties.Find(x => x.id == id);
            if (cost != null) return new CurrencyState { CurrencyType = cost.currency, Amount = cost.cost };
            Info upgrade = Defs.Upgrades.FirstOrDefault(x => x.propertyId == id);
            if (upgrade == null) return null;
            CurrencyType currency = PrefferedCurrency(id);
            return new CurrencyState { CurrencyType = currency, Amount = currency == CurrencyType.Greens ? upgrade.hardCost : upgrade.softCost };
        }

        /// <summary>An upgrade is paid in Money when it has a Money price, in Greens otherwise.</summary>
        public CurrencyType PrefferedCurrency(string propertyId)
        {
            PropertyCost cost = Defs.properties.Find(x => x.id == propertyId);
            if (cost != null) return cost.currency;
            Info upgrade = Defs.Upgrades.FirstOrDefault(x => x.propertyId == propertyId);
            return upgrade != null && upgrade.softCost > 0 ? CurrencyType.Money : CurrencyType.Greens;
        }

        public bool CanBuyProperty(string id)
        {
            CurrencyState cost = GetItemCost(id);
            return cost != null && !HasProperty(id) && GetModule<MoneyModule>().GetAmount(cost.CurrencyType) >= cost.Amount;
        }

        public bool BuyProperty(string id)
        {
            if (!CanBuyProperty(id)) return false;
            CurrencyState cost = GetItemCost(id);
            GetModule<MoneyModule>().TrySpend(cost.CurrencyType, cost.Amount);
            AddProperty(id);
            return true;
        }
    }
}

namespace S
{
    [MessagePack.MessagePackObject(false)]
    public class PropertyModule_BuyProperty
    {
        [MessagePack.Key(1)] public string propertyId { get; set; }
    }
}
