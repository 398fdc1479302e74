using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tile of a main-menu scroll view: icon, name and level.
/// </summary>
public class MainMenuUiScrollViewItem : MonoBehaviour
{
    public Image _icon;
    public Text _text;
    public Text _level;
}
