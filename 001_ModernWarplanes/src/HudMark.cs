using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A marker on the battle HUD: its sprite, an optional icon and a name, in a colour.
/// </summary>
public class HudMark : MonoBehaviour
{
    public Image _image;
    public Image _icon;
    public Text _name;

    public void Initialize(Sprite sprite, Sprite icon = null, string name = "")
    {
        _image.sprite = sprite;
        _icon.sprite = icon;
        _icon.gameObject.SetActive(icon != null);
        _name.text = name;
    }

    public void ChangeColor(Color color)
    {
        _image.color = color;
        _name.color = color;
    }
}
