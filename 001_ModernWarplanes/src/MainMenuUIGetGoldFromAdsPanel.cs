using UnityEngine;

/// <summary>
/// Gold for watching an ad: an ad watched to the end gives the premium shop's ad reward and
/// starts a cooldown before the next one.
/// </summary>
public class MainMenuUIGetGoldFromAdsPanel : MonoBehaviour
{
    public const string AdRewardName = "adsGold";

    public float _delaySeconds = 300f;

    private float _readyTime;

    public bool IsTimer()
    {
        return Time.time < _readyTime;
    }

    /// <summary>
    /// The seconds left before the next ad.
    /// </summary>
    public int GetDelayTime()
    {
        return Mathf.CeilToInt(Mathf.Max(0f, _readyTime - Time.time));
    }

    public void GetGold()
    {
        if (IsTimer())
        {
            return;
        }
        UnityAdsController.Instance.ShowAd(UnityAdsController.Placements.RewardedVideo, () =>
        {
            DraviBex.SharedLogicClient.SharedLogicCommand.WarplanesPremiumShop.GiveRewardForWatchingAds(AdRewardName);
            _readyTime = Time.time + _delaySeconds;
        });
    }
}
