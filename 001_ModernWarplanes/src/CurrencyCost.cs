/// <summary>
/// An amount in one currency.
/// </summary>
[System.Serializable]
public class CurrencyCost
{
    public CurrencyType Type;
    public int Cost;
}
