using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Small helpers the game shares.
/// </summary>
public static class Utilities
{
    public const string MainMenuLevelName = "MainMenu";
    public const string TrainingLevelName = "Training";

    /// <summary>
    /// Frees what the last scene or loadout change left behind.
    /// </summary>
    public static void Collec()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// A duration as the timers show it: "h:mm:ss", or "m:ss" under an hour.
    /// </summary>
    public static string TimeStampToTime(System.TimeSpan time)
    {
        return time.TotalHours >= 1
            ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
            : string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
    }

    /// <summary>
    /// The kind of round this battle plays; deathmatch without a game mode.
    /// </summary>
    public static RoundType GetRounType()
    {
        return GameMode.instance != null ? GameMode.instance.DefaulMode : RoundType.BB_DEATHMATCH;
    }

    /// <summary>
    /// The crosshair: the middle of the screen, in pixels.
    /// </summary>
    public static Vector2 GetAimPoint()
    {
        return new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    /// <summary>True while the main menu is loaded, also when its hangar is the active scene.</summary>
    public static bool IsMainMenu()
    {
        return SceneManager.GetSceneByName(MainMenuLevelName).isLoaded;
    }
}
