using CodeStage.AntiCheat.ObscuredTypes;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

/// <summary>
/// The player's balances as the game reads and adds to them, over the profile's money.
/// </summary>
public class CurrencyBehaviour : MonoBehaviour
{
    public class Currency
    {
        public CurrencyType Type;
        public ObscuredInt Value;
    }

    private MoneyModule _money;

    /// <summary>
    /// Set once the profile's money is reached.
    /// </summary>
    public bool IsInited { get; private set; }

    void Start()
    {
        _money = ContainerHolder.Container.Resolve<MoneyModule>();
        IsInited = true;
    }

    public Currency GetCurency(CurrencyType type)
    {
        return new Currency { Type = type, Value = _money.GetAmount(type) };
    }

    public void AddCurrency(CurrencyType type, int amount)
    {
        _money.Add(type, amount);
    }

    public bool HaveMoneyForCost(CurrencyType type, int cost)
    {
        return _money.GetAmount(type) >= cost;
    }
}
