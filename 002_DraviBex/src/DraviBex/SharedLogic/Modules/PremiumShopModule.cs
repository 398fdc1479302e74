/*
 * Grants store purchases. SetDeveloperPayload records the payload for the pending purchase, and
 * ClaimItem grants the reward mapped to the SKU only when the receipt contains that payload and
 * has not been claimed before.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class PremiumShopModuleState
    {
        [Key(0)] public string DeveloperPayload { get; set; }
        [Key(1)] public List<string> ClaimedReceipts { get; set; } = new List<string>();
    }

    /// <summary>
    /// Purchases of the store: a purchase is started with a developer payload, and its item is
    /// given once for a receipt that carries that payload.
    /// </summary>
    public class PremiumShopModule : WarplanesModule<PremiumShopModuleState>
    {
        public void SetDeveloperPayload(string developerPayload)
        {
            State.DeveloperPayload = developerPayload;
        }

        public void ClaimItem(string skuId, string receipt)
        {
            string rewardId;
            // The empty-payload check matters because Contains("") is true for every receipt. Any
            // failed check returns without granting or recording anything.
            if (string.IsNullOrEmpty(receipt) || string.IsNullOrEmpty(State.DeveloperPayload) || !receipt.Contains(State.DeveloperPayload)
                || State.ClaimedReceipts.Contains(receipt) || !Defs.premiumShopRewards.TryGetValue(skuId, out rewardId))
                return;
            Grant(Defs.Reward(rewardId));
            // The receipt is recorded only after a grant, so the ClaimedReceipts check rejects a
            // repeat of the same receipt string.
            State.ClaimedReceipts.Add(receipt);
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class PremiumShopModule_SetDeveloperPayload
    {
        [Key(1)] public string developerPayload { get; set; }
    }

    [MessagePackObject(false)]
    public class PremiumShopModule_ClaimItem
    {
        [Key(1)] public string skuId { get; set; }
        [Key(2)] public string receipt { get; set; }
    }
}
