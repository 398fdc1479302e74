using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class WarplanesPremiumShopState
    {
    }

    /// <summary>
    /// The premium shop's items that are given for watching an ad.
    /// </summary>
    public class WarplanesPremiumShop : WarplanesModule<WarplanesPremiumShopState>
    {
        public S.RewardItemSharedLogic GiveRewardForWatchingAds(string itemName)
        {
            S.RewardItemSharedLogic reward = Defs.Reward(itemName);
            Grant(reward);
            return reward;
        }
    }
}
