/*
 * Upgrades saved player data in numbered steps, using the integer stored under SAVE_VERSION. Each
 * step below the saved version runs in order, first the experience rescale and then the premium
 * timing rewrite. The version is written and saved only after a step succeeds. A failed step stops
 * the chain, so it is retried the next time this runs. Any exception, including from a missing
 * singleton, is logged and ends the upgrade.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using UnityEngine;

public static class SaveConverter
{
    public static void TryConvertSaveData()
    {
        try
        {
            int saveVersion = PlayerPrefsExtended.GetInt("SAVE_VERSION");
            // saveVersion is read once, so a fresh save at 0 runs both steps in one call.
            if (saveVersion < 1)
            {
                if (!ConvertToV1())
                {
                    Debug.LogError("Failed to convert to V1");
                    return;
                }
                PlayerPrefsExtended.SetInt("SAVE_VERSION", 1);
                PlayerPrefsProxy.Save();
            }
            if (saveVersion < 2)
            {
                if (!ConvertToV2())
                {
                    Debug.LogError("Failed to convert to V2");
                    return;
                }
                PlayerPrefsExtended.SetInt("SAVE_VERSION", 2);
                PlayerPrefsProxy.Save();
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("Failed to convert state");
        }
    }

    private static bool ConvertToV1()
    {
        // Experience thresholds, searched from the highest down to find the bracket the current
        // experience falls in.
        int[] ranks = new int[] 
        {
       0, 5, 10, 30, 50, 100, 200, 400, 800, 1500, 3000, 6000, 12000, 20000, 30000, 45000, 
       80000, 110000, 250000, 500000, 750000, 1000000, 1500000, 2000000, 3000000
        };
        var currencyB = Object.FindObjectOfType<CurrencyBehaviour>();
        if(currencyB == null)
        {
            Debug.LogError("Failed to find currency behaviour");
            return false;
        }
        ObscuredInt exp = currencyB.GetCurency(CurrencyType.EXP).Value;
        float rankNormalized = 0.5f;
        int levelBase = 0;
        // Example: exp 40 is first at or above 30 (index 3), the next threshold is 50, and
        // InverseLerp gives 0.5. If exp is below every entry, levelBase stays 0 and the fraction
        // stays 0.5.
        for (int i = ranks.Length - 1; i >= 0; i--)
        {
            if ((int)exp >= ranks[i])
            {
                levelBase = i;
                // At the last index the clamp keeps nextRank equal to i, so the player counts as
                // fully through that bracket.
                int nextRank = Mathf.Clamp(i + 1, i, ranks.Length - 1);
                if (i != nextRank)
                {
                    rankNormalized = Mathf.InverseLerp(ranks[i], ranks[nextRank], (int)exp);
                }
                else
                {
                    rankNormalized = 1f;
                }

                break;
            }
        }
        if(BB_PlayerInfo.instance == null)
        {
            Debug.LogError("PlayerInfo instance is null");
            return false;
        }
        int rankLevel = BB_PlayerInfo.instance.RecalculateLevel((int)exp);

        // Experience is only raised, never lowered. It is raised to the same fraction of the way
        // between the level's new bounds, so the old level is kept.
        if (rankLevel < levelBase)
        {
            int prev = BB_PlayerInfo.instance.GetRankExpiriences(levelBase);
            int next = BB_PlayerInfo.instance.GetRankExpiriences(levelBase + 1);

            int newExp = (int)Mathf.Lerp(prev, next, rankNormalized);
            if (newExp > (int)exp)
                currencyB.AddCurrency(CurrencyType.EXP, newExp - (int)exp);
        }
        return true;
    }

    private static bool ConvertToV2()
    {
        // With no stored id matching a shop pack, there is nothing to migrate, and the step still
        // counts as done.
        string premiumId = PlayerPrefsExtended.GetString("PremiumId");
        var existingPremiumPack = PremiumShopData.instance.premiumShop.FirstOrDefault(x => x.Name == premiumId);
        if (existingPremiumPack == null)
        {
            Debug.Log("[Convert to V2] Havent active premium packs");
            return true;
        }
        var timestampCache = PlayerPrefsExtended.GetLong("PremiumTimestamp");
        var olddatetime = new System.DateTime(timestampCache);
        Debug.Log($"[Convert to V2] cache item duration: {System.TimeSpan.FromMinutes((int)existingPremiumPack.Count)} purchased time: {olddatetime}");
        // This adds the pack's Count in minutes to the stored purchase ticks. For example, Count
        // 60 gives a finish time one hour after purchase. It is stored as ticks under
        // PremiumFinishTime.
        System.DateTime purchasedAt = olddatetime.AddMinutes(System.TimeSpan.FromMinutes((int)existingPremiumPack.Count).TotalMinutes);
        Debug.Log($"[Convert to V2] premium finish time: {purchasedAt}");
        PlayerPrefsExtended.SetLong("PremiumFinishTime", purchasedAt.Ticks);
        return true;
    }
}
