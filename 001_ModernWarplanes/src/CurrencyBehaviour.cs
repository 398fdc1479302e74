using CodeStage.AntiCheat.ObscuredTypes;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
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

    /// <summary>Adds to the balance as a reward command, so it is saved and reaches the server.</summary>
    public void AddCurrency(CurrencyType type, int amount)
    {
        SharedLogicCommand.RewardModule.GiveDailyReward(new S.RewardItemSharedLogic { currencies = { new CurrencyState { CurrencyType = type, Amount = amount } } });
    }

    public bool HaveMoneyForCost(CurrencyType type, int cost)
    {
        return _money.GetAmount(type) >= cost;
    }
}
