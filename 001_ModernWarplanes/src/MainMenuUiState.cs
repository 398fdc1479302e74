/// <summary>
/// The screens of the main menu, as analytics names them.
/// </summary>
public static class MainMenuUiState
{
    public enum UserInterfaceState
    {
        Loading,
        Training
    }
}
