using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The effect that shows what was just bought: its name and picture.
/// </summary>
public class MainMenuUiBuyEffect : MonoBehaviour
{
    public Text _name;
    public Image _icon;

    public void StartEffect(string itemName, Sprite icon)
    {
        _name.text = itemName;
        _icon.sprite = icon;
    }
}
