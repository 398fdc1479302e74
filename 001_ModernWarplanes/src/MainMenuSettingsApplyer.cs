/*
 * Loads and applies the stored options at start-up when a settings object is assigned.
 */
using UnityEngine;

public class MainMenuSettingsApplyer : MonoBehaviour {

    public bl_AllOptions Settings;

    void Start()
    {
        if (Settings != null)
        {
            Settings.LoadAndApply();
        }
    }
}
