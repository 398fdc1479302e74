using DraviBex.SharedLogicBase;
using ModernWarplanes.Definitions;

namespace DraviBex.SharedLogic.Modules
{
    /// <summary>
    /// A module of this game's shared logic, reading the game's definitions.
    /// </summary>
    public abstract class WarplanesModule<TState> : SharedLogicModule<TState> where TState : new()
    {
        protected Definitions Defs
        {
            get { return (Definitions)Logic.Definitions; }
        }

        /// <summary>Gives a reward from the definitions: its currencies and its properties.</summary>
        protected void Grant(S.RewardItemSharedLogic reward, int times = 1)
        {
            if (reward == null) return;
            foreach (CurrencyState currency in reward.currencies) GetModule<MoneyModule>().Add(currency.CurrencyType, currency.Amount * times);
            foreach (string property in reward.properties) GetModule<PropertyModule>().AddProperty(property);
        }
    }
}
