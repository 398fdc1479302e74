using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's flight controls on screen; the missile button may be locked. It shows the kill
/// messages.
/// </summary>
public class UiPlayerAcircrafthud : MonoBehaviour
{
    public Button _missilesButton;
    public UiKillEffect _killEffect;

    public bool MissilesButtonActive
    {
        get { return _missilesButton.interactable; }
        set { _missilesButton.interactable = value; }
    }
}
