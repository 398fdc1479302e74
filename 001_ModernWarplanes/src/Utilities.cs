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

    public static bool IsMainMenu()
    {
        return SceneManager.GetActiveScene().name == MainMenuLevelName;
    }
}
