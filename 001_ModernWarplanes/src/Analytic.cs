/*
 * Sends design events to GameAnalytics; the spend event joins its fields with colons in the order
 * store, item, currency, cost, session.
 */
using GameAnalyticsSDK;

/// <summary>
/// The game's analytics events.
/// </summary>
public static class Analytic
{
    public static void CurrencySpent(string currency, string store, string itemId, string cost, string session)
    {
        GameAnalytics.NewDesignEvent("CurrencySpent:" + store + ":" + itemId + ":" + currency + ":" + cost + ":" + session);
    }

    public static void BattleTutorialStated()
    {
        GameAnalytics.NewDesignEvent("BattleTutorial:Started");
    }
}
