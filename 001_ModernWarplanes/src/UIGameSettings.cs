using UnityEngine;

/// <summary>
/// The settings window: its Save button is lit while something is unsaved.
/// </summary>
public class UIGameSettings : MonoBehaviour
{
    public static UIGameSettings instance;

    public GameObject _saveButton;

    void Awake()
    {
        instance = this;
    }

    public void ActivateSaveButton(bool active)
    {
        _saveButton.SetActive(active);
    }
}
