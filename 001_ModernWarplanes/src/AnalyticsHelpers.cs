/// <summary>
/// What analytics needs to know about the session: the screen the player is on and since when.
/// </summary>
public static class AnalyticsHelpers
{
    public static MainMenuUiState.UserInterfaceState CurrentMenu { get; private set; }

    public static float MenuOpenedTime { get; private set; }

    public static void ChangeMenu(MainMenuUiState.UserInterfaceState menu, float time)
    {
        CurrentMenu = menu;
        MenuOpenedTime = time;
    }
}
