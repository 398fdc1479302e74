using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The prices of an item, one per currency it can be bought with.
/// </summary>
public class CurrencyOffer : MonoBehaviour
{
    public List<CurrencyCost> _costsList = new List<CurrencyCost>();

    /// <summary>
    /// How costly the item is, to rank items: the sum of its prices.
    /// </summary>
    public int GetCostMagnitude()
    {
        return _costsList.Sum(x => x.Cost);
    }
}
