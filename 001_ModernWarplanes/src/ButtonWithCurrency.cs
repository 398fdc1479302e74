using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A buy button: its label, and the price with its currency.
/// </summary>
public class ButtonWithCurrency : MonoBehaviour
{
    public Text _label;
    public Text _price;

    public CurrencyType Currency { get; private set; }

    public int Price { get; private set; }

    public void Initialize(CurrencyType currency, int price)
    {
        Currency = currency;
        Price = price;
        _price.text = price.ToString();
    }

    public void Initialize(string label, CurrencyType currency, int price)
    {
        _label.text = label;
        Initialize(currency, price);
    }
}
