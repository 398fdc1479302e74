/*
 * The game's data model, filled by JsonFx from the Definitions resource through
 * DefinitionsContainer, so the field names serve as the JSON keys. Each collection starts empty.
 * The lookups scan a list in order and return the first entry whose id matches, so with duplicate
 * ids the earlier entry wins.
 */
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogic.Modules;

namespace ModernWarplanes.Definitions
{
    /// <summary>
    /// The game's data, read from Resources/Definitions: item levels, prices, products, rewards
    /// and settings.
    /// </summary>
    public class Definitions
    {
        public List<PlaneInfo> planesData = new List<PlaneInfo>();
        public List<CannonInfo> cannonsData = new List<CannonInfo>();
        public List<MissleInfo> misslesData = new List<MissleInfo>();
        public List<TrapInfo> trapsData = new List<TrapInfo>();
        public List<CamouflageInfo> camouflageData = new List<CamouflageInfo>();
        public List<Limits> limits = new List<Limits>();
        public List<Settings> Settingss = new List<Settings>();
        public List<PropertyCost> properties = new List<PropertyCost>();
        public List<TraderProduct> traderProducts = new List<TraderProduct>();
        public List<S.RewardItemSharedLogic> rewards = new List<S.RewardItemSharedLogic>();
        public List<ChestInfo> chests = new List<ChestInfo>();
        public Dictionary<string, List<string>> dailyRewards = new Dictionary<string, List<string>>();
        public List<PropertyCost> raidProducts = new List<PropertyCost>();
        public Dictionary<string, string> premiumShopRewards = new Dictionary<string, string>();
        public IngameEventDefinition ingameEvent = new IngameEventDefinition();

        /// <summary>Every upgrade level of every kind of item.</summary>
        public IEnumerable<Info> Upgrades
        {
            // Chains the plane, cannon, missile and trap levels in that order; camouflage levels
            // stay out because CamouflageInfo does not derive from Info.
            get { return planesData.Cast<Info>().Concat(cannonsData).Concat(misslesData).Concat(trapsData); }
        }

        public float Setting(string id, float defaultValue)
        {
            // Takes the first setting with the id; when none matches, defaultValue is returned, so
            // Setting(id, 1f) gives 1 for an absent id.
            Settings setting = Settingss.Find(x => x.id == id);
            return setting != null ? setting.value : defaultValue;
        }

        public S.RewardItemSharedLogic Reward(string id)
        {
            // Null when no reward has the id.
            return rewards.Find(x => x.id == id);
        }
    }

    public class ChestInfo
    {
        public string id;
        public int rarity;
        public string rewardId;
    }
}
