/*
 * Tracks one headquarters raid in serialised state: saved hit points, a separate short-term hit
 * point value, whether it fell, whether its reward was paid and whether the tutorial is done.
 * OnStabDestroyed must run before GiveReward pays anything, and ResetRaid clears both flags so the
 * next raid can pay again. The raid shop checks the balance held by MoneyModule, pays through
 * TrySpend, then grants the product's reward.
 */
using System.Collections.Generic;
using MessagePack;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class HQRaidModuleState
    {
        [Key(0)] public int StabHp { get; set; }
        [Key(1)] public int ShortStateHp { get; set; }
        [Key(2)] public bool StabDestroyed { get; set; }
        [Key(3)] public bool RewardGiven { get; set; }
        [Key(4)] public bool TutorialFinished { get; set; }
    }

    /// <summary>
    /// The raid on the enemy headquarters: the headquarters' hit points between battles, its
    /// reward once destroyed, and the raid shop.
    /// </summary>
    public class HQRaidModule : WarplanesModule<HQRaidModuleState>
    {
        /// <summary>Gives the raid's reward once, after the headquarters fell; null otherwise.</summary>
        public S.RewardItemSharedLogic GiveReward()
        {
            // A call before the headquarters fell, or after the reward was paid, returns null and
            // grants nothing.
            if (!State.StabDestroyed || State.RewardGiven) return null;
            S.RewardItemSharedLogic reward = Defs.Reward("raidReward");
            Grant(reward);
            // This flag is what makes later calls in the same raid stop at the check above.
            State.RewardGiven = true;
            return reward;
        }

        public void OnStabDestroyed()
        {
            State.StabDestroyed = true;
            State.StabHp = 0;
        }

        public void SaveShortState(int hp)
        {
            State.ShortStateHp = hp;
        }

        public void SaveStabHp(int hp)
        {
            State.StabHp = hp;
        }

        public void ResetShortState()
        {
            State.ShortStateHp = 0;
        }

        /// <summary>Starts a new raid: the headquarters stands again and its reward can be won again.</summary>
        public void ResetRaid()
        {
            // Hit points go to 0 here as on destruction, so StabHp alone does not tell a fresh
            // raid from a fallen headquarters; StabDestroyed does.
            State.StabHp = 0;
            State.ShortStateHp = 0;
            State.StabDestroyed = false;
            State.RewardGiven = false;
        }

        public bool CanBuy(string id)
        {
            PropertyCost product = Defs.raidProducts.Find(x => x.id == id);
            return product != null && GetModule<MoneyModule>().GetAmount(product.currency) >= product.cost;
        }

        public bool BuyProduct(string id)
        {
            PropertyCost product = Defs.raidProducts.Find(x => x.id == id);
            // An unknown id fails in CanBuy before product is used; only when the balance check
            // and the payment both pass is the reward granted.
            if (!CanBuy(id) || !GetModule<MoneyModule>().TrySpend(product.currency, product.cost)) return false;
            Grant(Defs.Reward(product.rewardId));
            return true;
        }

        public void FinishTutorial()
        {
            State.TutorialFinished = true;
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class HQRaidModule_GiveReward
    {
    }

    [MessagePackObject(false)]
    public class HQRaidModule_OnStabDestroyed
    {
    }

    [MessagePackObject(false)]
    public class HQRaidModule_SaveShortState
    {
        [Key(1)] public int hp { get; set; }
    }

    [MessagePackObject(false)]
    public class HQRaidModule_SaveStabHp
    {
        [Key(1)] public int hp { get; set; }
    }

    [MessagePackObject(false)]
    public class HQRaidModule_ResetShortState
    {
    }

    [MessagePackObject(false)]
    public class HQRaidModule_CanBuy
    {
        [Key(1)] public string id { get; set; }
    }

    [MessagePackObject(false)]
    public class HQRaidModule_BuyProduct
    {
        [Key(1)] public string id { get; set; }
    }

    [MessagePackObject(false)]
    public class HQRaidModule_FinishTutorial
    {
    }
}
