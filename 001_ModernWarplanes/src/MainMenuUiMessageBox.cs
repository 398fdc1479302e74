using System;
using UnityEngine;
using UnityEngine.UI;

public enum MainMenuUiMessageBoxType
{
    Message,
    MessageChoose
}

/// <summary>
/// The main menu's message window: a message with OK, or a choice with Yes and No. The pressed
/// button's action runs; with autoHide the window closes when a button is pressed.
/// </summary>
public class MainMenuUiMessageBox : MonoBehaviour
{
    public GameObject _window;
    public Text _caption;
    public Text _message;
    public GameObject _okButton;
    public GameObject _chooseButtons;

    private Action _onYes;
    private Action _onNo;
    private bool _autoHide;

    public void ShowMessageBox(string caption, string message, MainMenuUiMessageBoxType type, Action onYes = null, Action onNo = null, bool autoHide = false)
    {
        _caption.text = caption;
        _message.text = message;
        _okButton.SetActive(type == MainMenuUiMessageBoxType.Message);
        _chooseButtons.SetActive(type == MainMenuUiMessageBoxType.MessageChoose);
        _onYes = onYes;
        _onNo = onNo;
        _autoHide = autoHide;
        _window.SetActive(true);
    }

    public void Hide()
    {
        _window.SetActive(false);
    }

    /// <summary>
    /// OK and Yes.
    /// </summary>
    public void OnYesPressed()
    {
        Pressed(_onYes);
    }

    public void OnNoPressed()
    {
        Pressed(_onNo);
    }

    private void Pressed(Action action)
    {
        if (_autoHide || action == null)
        {
            Hide();
        }
        if (action != null)
        {
            action();
        }
    }
}
