/*
 * Grants rewards and remembers the last one so that it can be granted once more. GiveRewardByID
 * resolves an id through the definitions and hands the result to GiveDailyReward, which grants it
 * and opens a new ad double; GiveAdDoubleReward uses up that chance, and ResetAdReward withdraws
 * it.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class RewardModuleState
    {
        /// <summary>
        /// Kept in the serialized state, so a pending double survives a save and reload of the
        /// profile.
        /// </summary>
        [Key(0)] public S.RewardItemSharedLogic LastReward { get; set; }
        [Key(1)] public bool AdDoubleGiven { get; set; }
    }

    /// <summary>
    /// Gives rewards; the last one may be given once more for watching an ad.
    /// </summary>
    public class RewardModule : WarplanesModule<RewardModuleState>
    {
        public S.RewardItemSharedLogic GiveRewardByID(string rewardID)
        {
            S.RewardItemSharedLogic reward = Defs.Reward(rewardID);
            GiveDailyReward(reward);
            return reward;
        }

        public void GiveDailyReward(S.RewardItemSharedLogic reward)
        {
            // A null reward leaves LastReward and AdDoubleGiven untouched, so an earlier reward's
            // double stays available.
            if (reward == null) return;
            Grant(reward);
            State.LastReward = reward;
            State.AdDoubleGiven = false;
        }

        public void GiveAdDoubleReward()
        {
            // Grants at most once per recorded reward. For example, after GiveDailyReward(r) the
            // first call grants r again and the second returns at once.
            if (State.LastReward == null || State.AdDoubleGiven) return;
            Grant(State.LastReward);
            State.AdDoubleGiven = true;
        }

        public void ResetAdReward()
        {
            State.LastReward = null;
            State.AdDoubleGiven = false;
        }
    }
}

namespace S
{
    /// <summary>
    /// A reward as the definitions and the commands carry it: currencies and properties.
    /// </summary>
    [MessagePackObject(false)]
    public class RewardItemSharedLogic
    {
        [Key(0)] public string id { get; set; }
        /// <summary>
        /// Grant adds each amount to MoneyModule; listed properties go through AddProperty, which
        /// skips those already owned.
        /// </summary>
        [Key(1)] public System.Collections.Generic.List<DraviBex.SharedLogic.Modules.CurrencyState> currencies { get; set; } = new System.Collections.Generic.List<DraviBex.SharedLogic.Modules.CurrencyState>();
        [Key(2)] public System.Collections.Generic.List<string> properties { get; set; } = new System.Collections.Generic.List<string>();
    }

    [MessagePackObject(false)]
    public class RewardModule_GiveRewardByID
    {
        [Key(1)] public string rewardID { get; set; }
    }

    [MessagePackObject(false)]
    public class RewardModule_GiveDailyReward
    {
        [Key(1)] public RewardItemSharedLogic reward { get; set; }
    }

    [MessagePackObject(false)]
    public class RewardModule_GiveAdDoubleReward
    {
    }

    [MessagePackObject(false)]
    public class RewardModule_ResetAdReward
    {
    }
}
