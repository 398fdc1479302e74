/*
 * On enable, shows exactly one element: the premium label for VIP players, otherwise the buy
 * button when gold is at least premiumPrice, or the no-money text when it is not.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PremiumAccountMng : MonoBehaviour {
    public Button PremiumButton;
    public Text PremiumAccountLabel;
    public Text PremiumNoMoney;
    public int premiumPrice = 100;

    void OnEnable() {
        PremiumButton.gameObject.SetActive((BB_PlayerInfo.instance.GetMoney(BB_PlayerInfo.BB_GOLDMONEYTYPE) >= premiumPrice) && (BB_PlayerInfo.instance.GetVIPStatus() == false));
        PremiumNoMoney.gameObject.SetActive((BB_PlayerInfo.instance.GetMoney(BB_PlayerInfo.BB_GOLDMONEYTYPE) < premiumPrice) && (BB_PlayerInfo.instance.GetVIPStatus() == false));
        PremiumAccountLabel.gameObject.SetActive(BB_PlayerInfo.instance.GetVIPStatus());
    }

    /// <summary>
    /// Starts the request operator and sends the premium request; the visibility set in OnEnable is
    /// not refreshed here.
    /// </summary>
    public void GetPremiumAccount() {
        BB_RequestOperator.instance.StartOperator();
        PhpVersionTest.I.SetPremium(premiumPrice);
    }
}
