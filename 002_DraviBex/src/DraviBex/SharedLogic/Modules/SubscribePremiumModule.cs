using System;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class SubscribePremiumModuleState
    {
        [Key(0)] public long FinishTime { get; set; }
    }

    /// <summary>
    /// The premium subscription: active until its finish time (ticks).
    /// </summary>
    public class SubscribePremiumModule : WarplanesModule<SubscribePremiumModuleState>
    {
        public bool IsActive
        {
            get { return Now.Ticks < State.FinishTime; }
        }

        public void SetFinishTime(long finishTime)
        {
            State.FinishTime = finishTime;
        }

        /// <summary>Adds minutes to the subscription, from now if it has run out.</summary>
        public void Extend(int minutes)
        {
            State.FinishTime = Math.Max(State.FinishTime, Now.Ticks) + TimeSpan.FromMinutes(minutes).Ticks;
        }
    }
}
