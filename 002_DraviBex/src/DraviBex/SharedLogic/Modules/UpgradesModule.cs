using System;
using System.Linq;
using JsonFx.Json;
using MessagePack;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// The upgrade in progress: the item, its level before the upgrade (the upgrade takes it to
    /// level + 1), when it started (ticks) and how long it takes (seconds). An empty item id means
    /// none.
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
    /// The upgrade in progress, and the one it set aside when an upgrade was bought and finished
    /// at once beside it.
    /// </summary>
    [MessagePackObject(false)]
    public class UpgradesModuleData
    {
        [Key(0)] public UpgradesModuleState Current = new UpgradesModuleState();
        [Key(1)] public UpgradesModuleState SetAside;
    }

    /// <summary>
    /// Timed upgrades of owned items: one at a time, paid when bought, sped up with hard currency
    /// or ads; a finished upgrade adds its level's property when it is cleaned.
    /// </summary>
    public class UpgradesModule : WarplanesModule<UpgradesModuleData>
    {
        public enum UpgradesState
        {
            none,
            upgrading,
            upgrading_finished
        }

        public UpgradesModuleState CurrentState
        {
            get { return State.Current; }
        }

        /// <summary>The hard-currency price of finishing the current upgrade at once.</summary>
        public int ForceCost
        {
            get
            {
                Info info = Find(CurrentState.itemId, CurrentState.level + 1);
                return info != null ? info.hardCost : 0;
            }
        }

        public UpgradesState GetCurrentState(DateTime now)
        {
            if (string.IsNullOrEmpty(CurrentState.itemId)) return UpgradesState.none;
            return now.Ticks >= CurrentState.upgradeStartTime + TimeSpan.FromSeconds(CurrentState.upgradingTime).Ticks
                ? UpgradesState.upgrading_finished
                : UpgradesState.upgrading;
        }

        /// <summary>Starts the upgrade of the item to the level, paid at once.</summary>
        public bool BuyUpgrade(string itemId, int level)
        {
            Info info = Find(itemId, level);
            if (info == null || !string.IsNullOrEmpty(CurrentState.itemId) || !Pay(info)) return false;
            CurrentState.itemId = itemId;
            CurrentState.level = level - 1;
            CurrentState.upgradeStartTime = Now.Ticks;
            CurrentState.upgradingTime = info.upgradeTime;
            return true;
        }

        /// <summary>
        /// Buys an upgrade and finishes it at once; the one in progress is set aside and comes
        /// back when the finished one is cleaned.
        /// </summary>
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
            State.SetAside = string.IsNullOrEmpty(CurrentState.itemId) ? null : State.Current;
            State.Current = new UpgradesModuleState { itemId = itemId, level = level - 1, upgradeStartTime = Now.Ticks };
            return true;
        }

        public bool Force()
        {
            if (GetCurrentState(Now) != UpgradesState.upgrading || !GetModule<MoneyModule>().TrySpend(CurrencyType.Greens, ForceCost)) return false;
            CurrentState.upgradingTime = 0;
            CurrentState.upgradeStartTime = Now.Ticks;
            return true;
        }

        public void ForceByAds()
        {
            if (GetCurrentState(Now) != UpgradesState.upgrading) return;
            CurrentState.upgradingTime = Math.Max(0, CurrentState.upgradingTime - (long)Defs.Setting("adsForceTime", 1800));
        }

        /// <summary>
        /// Ends the current upgrade; a finished one adds its level's property first. An upgrade
        /// set aside becomes the current one again.
        /// </summary>
        public void CleanCurrentUpgrade()
        {
            Info info = Find(CurrentState.itemId, CurrentState.level + 1);
            if (info != null && GetCurrentState(Now) == UpgradesState.upgrading_finished) GetModule<PropertyModule>().AddProperty(info.propertyId);
            State.Current = State.SetAside ?? new UpgradesModuleState();
            State.SetAside = null;
        }

        /// <summary>Takes the upgrade in progress from the legacy save, where it was kept as JSON.</summary>
        public void ImportLegacyUpgradeState(string json)
        {
            UpgradesModuleState legacy = JsonReader.Deserialize<UpgradesModuleState>(json);
            CurrentState.itemId = legacy.itemId;
            CurrentState.level = legacy.level;
            CurrentState.upgradeStartTime = legacy.upgradeStartTime;
            CurrentState.upgradingTime = legacy.upgradingTime;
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
