using System;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class DailyRewardModuleState
    {
        [Key(0)] public int LastClaimedDay { get; set; }
        [Key(1)] public long LastClaimedTime { get; set; }
    }

    /// <summary>
    /// A streak of daily rewards: one claim a day; claiming on the next day moves to the next
    /// reward of the list, missing a day starts it again.
    /// </summary>
    public class DailyRewardModule : WarplanesModule<DailyRewardModuleState>
    {
        /// <summary>Which list of the definitions' daily rewards this streak gives.</summary>
        public string RewardsName { get; set; } = "DailyRewards";

        public void SetLastClaimedDay(int day)
        {
            State.LastClaimedDay = day;
        }

        public void SetLastClaimedTime(long time)
        {
            State.LastClaimedTime = time;
        }

        public void ResetRewards()
        {
            State.LastClaimedDay = 0;
            State.LastClaimedTime = 0;
        }

        /// <summary>Starts the streak again if a day was missed; true while today's reward is unclaimed.</summary>
        public bool Refresh()
        {
            if (State.LastClaimedTime != 0 && Now.Date > new DateTime(State.LastClaimedTime).Date.AddDays(1)) ResetRewards();
            return CanClaim;
        }

        private bool CanClaim
        {
            get { return State.LastClaimedTime == 0 || Now.Date > new DateTime(State.LastClaimedTime).Date; }
        }

        /// <summary>Gives today's reward, twice with the bonus; null if it was claimed today.</summary>
        public S.RewardItemSharedLogic ClaimRewards(bool withBonus)
        {
            var rewards = Defs.dailyRewards[RewardsName];
            if (!CanClaim || rewards.Count == 0) return null;
            bool nextDay = State.LastClaimedTime != 0 && Now.Date == new DateTime(State.LastClaimedTime).Date.AddDays(1);
            int day = nextDay ? (State.LastClaimedDay + 1) % rewards.Count : 0;
            S.RewardItemSharedLogic reward = Defs.Reward(rewards[day]);
            Grant(reward, withBonus ? 2 : 1);
            State.LastClaimedDay = day;
            State.LastClaimedTime = Now.Ticks;
            return reward;
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class DailyRewardModule_ResetRewards
    {
    }

    [MessagePackObject(false)]
    public class DailyRewardModule_ClaimRewards
    {
        [Key(1)] public bool withBonus { get; set; }
    }

    [MessagePackObject(false)]
    public class DailyRewardModule_Refresh
    {
    }
}
