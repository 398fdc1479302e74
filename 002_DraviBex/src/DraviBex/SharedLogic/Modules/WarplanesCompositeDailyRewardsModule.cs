/*
 * Runs one DailyRewardModule per name in Defs.dailyRewards and stores each child's serialized
 * state as a byte array in its own state, keyed by that name. Load rebuilds the children from
 * those bytes, SerializedState writes their current bytes back before serializing, and the command
 * methods route to a child by name.
 */
using System.Collections.Generic;
using DraviBex.SharedLogicBase;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class WarplanesCompositeDailyRewardsModuleState
    {
        [Key(0)] public Dictionary<string, byte[]> Modules { get; set; } = new Dictionary<string, byte[]>();
    }

    /// <summary>
    /// The game's daily-reward streaks side by side, one per list of the definitions
    /// ("DailyRewards", "DailyRewardsPremium"), each run by name.
    /// </summary>
    public class WarplanesCompositeDailyRewardsModule : WarplanesModule<WarplanesCompositeDailyRewardsModuleState>
    {
        public Dictionary<string, DailyRewardModule> Modules { get; } = new Dictionary<string, DailyRewardModule>();

        protected override void Load(byte[] state)
        {
            base.Load(state);
            // base.Load has filled State before this loop reads State.Modules; a name with no
            // saved entry leaves saved null.
            foreach (string name in Defs.dailyRewards.Keys)
            {
                byte[] saved;
                State.Modules.TryGetValue(name, out saved);
                var module = new DailyRewardModule { RewardsName = name };
                // The children share this module's context but are not created through GetModule,
                // so only this module's SerializedState saves them.
                module.Attach(Logic, saved);
                Modules[name] = module;
            }
        }

        public override byte[] SerializedState
        {
            get
            {
                foreach (KeyValuePair<string, DailyRewardModule> pair in Modules) State.Modules[pair.Key] = pair.Value.SerializedState;
                return base.SerializedState;
            }
        }

        public void ResetRewards(string moduleType)
        {
            Modules[moduleType].ResetRewards();
        }

        public S.RewardItemSharedLogic ClaimRewards(string moduleType, bool withBonus)
        {
            // The indexer throws KeyNotFoundException for a name that is not a key of
            // Defs.dailyRewards.
            return Modules[moduleType].ClaimRewards(withBonus);
        }

        public bool Refresh(string moduleType)
        {
            return Modules[moduleType].Refresh();
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class WarplanesCompositeDailyRewardsModule_ResetRewards
    {
        [Key(1)] public string moduleType { get; set; }
    }

    [MessagePackObject(false)]
    public class WarplanesCompositeDailyRewardsModule_ClaimRewards
    {
        [Key(1)] public string moduleType { get; set; }
        [Key(2)] public bool withBonus { get; set; }
    }
}
