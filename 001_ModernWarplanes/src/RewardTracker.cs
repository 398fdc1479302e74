using System;
using UnityEngine;

/// <summary>
/// Pays the rewards earned in battle: each earned reward is a copy of the one the reference
/// names; listeners see it first (and may add to it), then its currencies go to the player.
/// </summary>
public class RewardTracker : MonoBehaviour
{
    public static RewardTracker instance;

    public Action<RewardItem> OnEarnReward;

    private RewardsReference _reference;

    void Awake()
    {
        instance = this;
    }

    public void SetReference(RewardsReference reference)
    {
        _reference = reference;
    }

    public void EarnReward(string rewardName)
    {
        RewardItem template = _reference.Rewards.Find(x => x._name == rewardName);
        if (template == null)
        {
            Debug.LogError("Unknown reward: " + rewardName);
            return;
        }
        var reward = new RewardItem { _name = template._name };
        foreach (CurrencyCost earning in template._EarningMoney)
        {
            reward._EarningMoney.Add(new CurrencyCost { Type = earning.Type, Cost = earning.Cost });
        }
        if (OnEarnReward != null)
        {
            OnEarnReward(reward);
        }
        CurrencyBehaviour currency = FindObjectOfType<CurrencyBehaviour>();
        foreach (CurrencyCost earning in reward._EarningMoney)
        {
            currency.AddCurrency(earning.Type, earning.Cost);
        }
    }
}
