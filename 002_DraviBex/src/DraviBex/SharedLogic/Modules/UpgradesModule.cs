using System;
using System.Linq;
using JsonFx.Json;
using MessagePack;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// The upgrade in progress: the item, the level it goes to, when it started (ticks) and how
    /// long it takes (seconds). An empty item id means none.
    /// </summary>
    [MessagePackObject(false)]
    public class UpgradesModuleState
    {
        [Key(0)] public string itemId;
        [Key(1)] public int level;
        [Key(2)] public long upgradeStartTime;
        [Key(3)] public long upgradingTime;

        public virtual void Reset()
        {
            itemId = null;
            level = 0;
            upgradeStartTime = 0;
            upgradingTime = 0;
        }
    }

    /// <summary>
    /// Timed upgrades of owned items: one at a time, paid when bought, sped up with hard currency
    /// or ads; a finished upgrade adds its level's property.
    /// </summary>
    public class UpgradesModule : WarplanesModule<UpgradesModuleState>
    {
        public enum UpgradesState
        {
            none,
            upgrading,
            upgrading_finished
        }

        public UpgradesModuleState CurrentState
        {
            get { return State; }
        }

        /// <summary>The hard-currency price of finishing the current upgrade at once.</summary>
        public int ForceCost
        {
            get
            {
                Info info = Find(State.itemId, State.level);
                return info != null ? info.hardCost : 0;
            }
        }

        public UpgradesState GetCurrentState(DateTime now)
        {
            if (string.IsNullOrEmpty(State.itemId)) return UpgradesState.none;
            return now.Ticks >= State.upgradeStartTime + TimeSpan.FromSeconds(State.upgradingTime).Ticks
                ? UpgradesState.upgrading_finished
                : UpgradesState.upgrading;
        }

        public bool BuyUpgrade(string itemId, int level)
        {
            Info info = Find(itemId, level);
            if (info == null || !string.IsNullOrEmpty(State.itemId) || !Pay(info)) return false;
            State.itemId = itemId;
            State.level = level;
            State.upgradeStartTime = Now.Ticks;
            State.upgradingTime = info.upgradeTime;
            return true;
        }

        /// <summary>Buys an upgrade and finishes it at once, beside the one in progress.</summary>
        public bool BuyAndForceUpgrade(string itemId, int level)
        {
            Info info = Find(itemId, level);
            if (info == null) return false;
            CurrencyState cost = GetModule<PropertyModule>().GetItemCost(info.propertyId);
            MoneyModule money = GetModule<MoneyModule>();
            int greens = info.hardCost + (cost.CurrencyType == CurrencyType.Greens ? cost.Amount : 0);
            if (money.GetAmount(CurrencyType.Greens) < greens || money.GetAmount(cost.CurrencyType) < cost.Amount) return false;
            money.TrySpend(cost.CurrencyType, cost.Amount);
            money.TrySpend(CurrencyType.Greens, info.hardCost);
            GetModule<PropertyModule>().AddProperty(info.propertyId);
            return true;
        }

        public bool Force()
        {
            if (GetCurrentState(Now) != UpgradesState.upgrading || !GetModule<MoneyModule>().TrySpend(CurrencyType.Greens, ForceCost)) return false;
            State.upgradingTime = 0;
            State.upgradeStartTime = Now.Ticks;
            return true;
        }

        public void ForceByAds()
        {
            if (GetCurrentState(Now) != UpgradesState.upgrading) return;
            State.upgradingTime = Math.Max(0, State.upgradingTime - (long)Defs.Setting("adsForceTime", 1800));
        }

        /// <summary>Ends the current upgrade; a finished one adds its level's property first.</summary>
        public void CleanCurrentUpgrade()
        {
            Info info = Find(State.itemId, State.level);
            if (info != null && GetCurrentState(Now) == UpgradesState.upgrading_finished) GetModule<PropertyModule>().AddProperty(info.propertyId);
            State.Reset();
        }

        /// <summary>Takes the upgrade in progress from the legacy save, where it was kept as JSON.</summary>
        public void ImportLegacyUpgradeState(string json)
        {
            UpgradesModuleState legacy = JsonReader.Deserialize<UpgradesModuleState>(json);
            State.itemId = legacy.itemId;
            State.level = legacy.level;
            State.upgradeStartTime = legacy.upgradeStartTime;
            State.upgradingTime = legacy.upgradingTime;
        }

        private Info Find(string itemId, int level)
        {
            return Defs.Upgrades.FirstOrDefault(x => x.id == itemId && x.level == level);
        }

        private bool Pay(Info info)
        {
            CurrencyState cost = GetModule<PropertyModule>().GetItemCost(info.propertyId);
            return GetModule<MoneyModule>().TrySpend(cost.CurrencyType, cost.Amount);
        }
    }
}

namespace S
{
    [MessagePack.MessagePackObject(false)]
    public class UpgradesModule_BuyUpgrade
    {
        [MessagePack.Key(1)] public string itemId { get; set; }
        [MessagePack.Key(2)] public int level { get; set; }
    }

    [MessagePack.MessagePackObject(false)]
    public class UpgradesModule_BuyAndForceUpgrade
    {
        [MessagePack.Key(1)] public string itemId { get; set; }
        [MessagePack.Key(2)] public int level { get; set; }
    }

    [MessagePack.MessagePackObject(false)]
    public class UpgradesModule_Force
    {
    }

    [MessagePack.MessagePackObject(false)]
    public class UpgradesModule_ForceByAds
    {
    }

    [MessagePack.MessagePackObject(false)]
    public class UpgradesModule_CleanCurrentUpgrade
    {
    }
}
