using System.Collections.Generic;

/// <summary>
/// A reward of the battle, by name, and the currencies it earns.
/// </summary>
[System.Serializable]
public class RewardItem
{
    public string _name;
    public List<CurrencyCost> _EarningMoney = new List<CurrencyCost>();
}
