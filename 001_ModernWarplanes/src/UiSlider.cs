using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stat bar: the bar and its number show the value; an inverse bar fills more for a lower
/// value (where lower is better). Its fill turns green or red against another item.
/// </summary>
public class UiSlider : MonoBehaviour
{
    public Slider _slider;
    public Text _valueText;
    public Image _fill;
    public Color _defaultColor = Color.white;
    public Color _positiveColor = Color.green;
    public Color _negativeColor = Color.red;
    public bool isInverse;
    public bool useProcent;
    public int round = 1;

    private float _value;

    public float Value
    {
        get { return _value; }
        set
        {
            _value = value;
            _slider.value = isInverse ? _slider.maxValue + _slider.minValue - value : value;
            if (_valueText != null)
            {
                _valueText.text = Math.Round(value, round) + (useProcent ? "%" : "");
            }
        }
    }

    public void UsePositiveColor()
    {
        _fill.color = _positiveColor;
    }

    public void UseNegativeColor()
    {
        _fill.color = _negativeColor;
    }

    public void UseDefaultColor()
    {
        _fill.color = _defaultColor;
    }
}
