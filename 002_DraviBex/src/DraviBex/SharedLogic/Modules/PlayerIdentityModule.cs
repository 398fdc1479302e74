/*
 * Keeps the player's display name and whether the free rename has been used. ChangeName charges
 * the rename cost through MoneyModule only after its first successful call, while
 * ChangeNameBySocialNetwork writes the name without touching that flag or spending anything.
 */
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class PlayerIdentityModuleState
    {
        [Key(0)] public string Name { get; set; }
        [Key(1)] public bool WasBought { get; set; }
    }

    /// <summary>
    /// The player's name: the first rename is free, later ones cost Money.
    /// </summary>
    public class PlayerIdentityModule : WarplanesModule<PlayerIdentityModuleState>
    {
        public string Name
        {
            get { return State.Name; }
        }

        /// <summary>Whether the free rename is used up, so that the next one is paid.</summary>
        public bool WasBought
        {
            get { return State.WasBought; }
        }

        /// <summary>
        /// Reads the renameCost setting as an int, passing 0 as the default.
        /// </summary>
        public int GetCost()
        {
            return (int)Defs.Setting("renameCost", 0);
        }

        public bool ChangeName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            // While WasBought is false the short-circuit skips TrySpend, so the first rename is
            // free; afterwards a false TrySpend leaves the old name in place.
            if (State.WasBought && !GetModule<MoneyModule>().TrySpend(CurrencyType.Money, GetCost())) return false;
            State.Name = name;
            State.WasBought = true;
            return true;
        }

        public void ChangeNameBySocialNetwork(string name)
        {
            State.Name = name;
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class PlayerIdentityModule_ChangeName
    {
        [Key(1)] public string name { get; set; }
    }

    [MessagePackObject(false)]
    public class PlayerIdentityModule_ChangeNameBySocialNetwork
    {
        [Key(1)] public string name { get; set; }
    }
}
