/*
 * Hands one kill reward to the local player's vehicle at most once per component, and exposes the
 * currency list that the reward is built from.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class KillReward : MonoBehaviour
{
    [Header("Vehicle level")]
    public ObscuredInt _level = 1;

    [Header("Reward name")]
    public string _rewardName = "Kill";

    private bool _rewardGeted = false;

    [Header("Input reward here types of reward")]
    [SerializeField]
    private List<CurrencyType> _rewards = new List<CurrencyType>();

    public void AddReward(string weaponName, GameObject sender, string distance)
    {
        // The flag is set before the player check, so a call made while no player exists still
        // uses up the reward.
        if (_rewardGeted)
            return;
        _rewardGeted = true;
        if (GameMode.instance != null && GameMode.instance.GlobalPlayer != null)
        {
            GameMode.instance.GlobalPlayer.Vehicle.OfflineKill(this, weaponName, sender, distance);
        }
    }

    public List<CurrencyType> GetRewardCosts()
    {
        return _rewards;
    }
}
