/*
 * Shows or hides an overlay image together with a blur component. The Status setter passes on only
 * real changes, so repeated calls with the same value do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUiAircraftHidder : MonoBehaviour
{
    public Image _imageHidder;
    public Blur _blur;
    /// <summary>
    /// Starts false, so a first EnableHidder(false) leaves the overlay as the scene set it.
    /// </summary>
    private bool _status;

    private bool Status
    {
        set
        {
            if (_status != value)
            {
                _status = value;
                OnStatusChanged(_status);
            }
        }
    }

    public void EnableHidder(bool enable)
    {
        Status = enable;
    }

    public void OnStatusChanged(bool enable)
    {
        _imageHidder.gameObject.SetActive(enable);
        _blur.enabled = enable;
    }
}
