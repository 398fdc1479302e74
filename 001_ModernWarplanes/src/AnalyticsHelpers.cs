/// <summary>
/// What analytics needs to know about the session: the screen the player is on and since when.
/// </summary>
public static class AnalyticsHelpers
{
    /// <summary>
    /// Which start of the game on this device this is; the bootstrap counts them.
    /// </summary>
    public static int SessionNumber { get; set; }

    public static MainMenuUiState.UserInterfaceState CurrentMenu { get; private set; }

    /// <summary>
    /// When the current battle began (game time); 0 outside a battle.
    /// </summary>
    public static float MatchStartTimeStamp { get; set; }

    public static void TrackQuitFromBattle(string reason)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Battle:Quit:" + reason, UnityEngine.Time.time - MatchStartTimeStamp);
        MatchStartTimeStamp = 0;
    }

    public static float MenuOpenedTime { get; private set; }

    public static void ChangeMenu(MainMenuUiState.UserInterfaceState menu, float time)
    {
        CurrentMenu = menu;
        MenuOpenedTime = time;
    }
}
