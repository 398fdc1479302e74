using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stat bar of an upgrade: the stat's name and icon, and the bonus the next level adds.
/// </summary>
public class BonusSlider : UiSlider
{
    public new Text name;
    public Text _bonusText;
    public Image _icon;

    private float _bonusValue;

    public float bonusValue
    {
        get { return _bonusValue; }
        set
        {
            _bonusValue = value;
            _bonusText.gameObject.SetActive(value != 0);
            _bonusText.text = (value > 0 ? "+" : "") + value + (useProcent ? "%" : "");
        }
    }

    public void SetIcon(Sprite icon)
    {
        _icon.sprite = icon;
    }
}
