/*
 * Limits in-game event rewards: the constructor attaches TrackReward to
 * RewardTracker.instance.OnEarnReward, and Dispose detaches it. Each reward earned while the
 * controller reports the event as active counts against a window of 120 seconds, opened by the
 * first counted reward. At most four rewards are counted per window. A counted reward has its
 * CNYCOINS entry set to one unit, or gets one appended.
 */
using System;
using UnityEngine;

namespace ModernWarplanes
{
    public class IngameEventRewardTracker : IDisposable
    {

        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardsClaimed = 0;
        private float _firstRewardTimestamp = 0f;

        private const int MAX_REWARDS_PER_TIME_UNIT = 4;
        private const int SECONDS_IN_TIME_UNIT = 120;

        private IngameEventController _eventController = null;

        public IngameEventRewardTracker(IngameEventController eventController)
        {
            _eventController = eventController;

            // Without an instance at construction time, nothing is subscribed and the tracker
            // stays inert.
            if (RewardTracker.instance == null)
            {
                Debug.LogError("Reward tracker instance is null");
                return;
            }
            RewardTracker.instance.OnEarnReward += TrackReward;
        }

        public void Dispose()
        {
            if (RewardTracker.instance != null)
            {
                RewardTracker.instance.OnEarnReward -= TrackReward;
            }
        }

        private void TrackReward(RewardItem item)
        {
            // Check if event is active
            if (!_eventController.IsEventActive())
            {
                return;
            }

            // A zero timestamp marks a window not yet started; it is set lazily on the first
            // counted reward.
            if (Mathf.Approximately(_firstRewardTimestamp, 0f))
            {
                _firstRewardTimestamp = Time.time;
            }

            float time = Time.time;
            float elapsedTime = time - _firstRewardTimestamp;

            // Rewards at 10, 30, 50 and 70 seconds are counted and one at 90 is dropped. One at
            // 131 (121 seconds elapsed) opens a new window and counts as its first.
            if (elapsedTime < SECONDS_IN_TIME_UNIT)
            {
                if ((int)_rewardsClaimed >= MAX_REWARDS_PER_TIME_UNIT)
                {
                    // Dropped rewards return before AddReward, so the item keeps its original
                    // currency entries.
                    return;
                }
            }
            else
            {
                _firstRewardTimestamp = time;
                _rewardsClaimed = 0;
            }

            _rewardsClaimed++;
            AddReward(item);
        }

        private void AddReward(RewardItem item)
        {
            bool hasExpReward = false;
            int count = 1;

            // Only the first CNYCOINS entry is changed, and it is overwritten rather than added
            // to: a Cost of 5 becomes 1.
            for (int i = 0; i < item._EarningMoney.Count; i++)
            {
                if (item._EarningMoney[i].Type == CurrencyType.CNYCOINS)
                {
                    item._EarningMoney[i].Cost = count;
                    hasExpReward = true;
                    break;
                }
            }

            if (!hasExpReward)
            {
                item._EarningMoney.Add(new CurrencyCost 
                { 
                    Cost = count,
                    Type = CurrencyType.CNYCOINS 
                });
            }
        }
    }
}
