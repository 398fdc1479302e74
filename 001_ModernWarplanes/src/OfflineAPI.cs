using System;
using UnityEngine;

/// <summary>
/// The social network of a game played without one: its only user is the device's offline user,
/// and no payment can be made.
/// </summary>
public class OfflineAPI : SocialAPI
{
    public override string Name
    {
        get { return "offline"; }
    }

    public override string UserIdPrefix
    {
        get { return "off"; }
    }

    void Awake()
    {
        CurrentUser = new OfflineUser(this, SystemInfo.deviceUniqueIdentifier);
        Status = SocialAPIStatus.Initialized;
    }

    protected override SocialNetworkUser GetUserById(string userId)
    {
        SocialNetworkUser user;
        return SocialNetwork.Users.TryGetValue(UserIdPrefix + userId, out user) ? user : null;
    }

    public override void ShowPaymentsDialog(GoodsDBItemInfo itemInfo, Action<PaymentsDialogStatus> statusCallback)
    {
        statusCallback(PaymentsDialogStatus.Failed);
    }

    /// <summary>The price of the goods for offline play, from the goods database.</summary>
    public override PaymentsItemInfo GetPaymentsItemInfo(string itemId)
    {
        OfflineGoodsDBItemInfo goods = GoodsDB.Instance.GetByItemId(itemId) as OfflineGoodsDBItemInfo;
        return goods == null ? null : new PaymentsItemInfo { price = goods.price };
    }
}
