/*
 * Looks up a chest in the definitions, by id or by rarity, and passes it to Open, which grants
 * that chest's reward and returns it to the caller. The state class has no fields, so opening a
 * chest records nothing in this module.
 */
using MessagePack;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class ChestModuleState
    {
    }

    /// <summary>
    /// Opens chests: each gives the reward the definitions name for it.
    /// </summary>
    public class ChestModule : WarplanesModule<ChestModuleState>
    {
        public S.RewardItemSharedLogic GiveChestById(string chestId)
        {
            return Open(Defs.chests.Find(x => x.id == chestId));
        }

        /// <summary>Opens the first chest of the rarity in the definitions.</summary>
        public S.RewardItemSharedLogic GiveChestByRarity(int chestRarity)
        {
            return Open(Defs.chests.Find(x => x.rarity == chestRarity));
        }

        private S.RewardItemSharedLogic Open(ChestInfo chest)
        {
            // A null chest grants nothing and gives the caller null.
            if (chest == null) return null;
            S.RewardItemSharedLogic reward = Defs.Reward(chest.rewardId);
            Grant(reward);
            return reward;
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class ChestModule_GiveChestById
    {
        [Key(1)] public string chestId { get; set; }
    }

    [MessagePackObject(false)]
    public class ChestModule_GiveChestByRarity
    {
        [Key(1)] public int chestRarity { get; set; }
    }
}
