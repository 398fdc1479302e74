using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's flight controls on screen; the missile button may be locked.
/// </summary>
public class UiPlayerAcircrafthud : MonoBehaviour
{
    public Button _missilesButton;

    public bool MissilesButtonActive
    {
        get { return _missilesButton.interactable; }
        set { _missilesButton.interactable = value; }
    }
}
