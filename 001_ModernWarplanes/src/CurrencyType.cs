/// <summary>
/// The game's currencies. Each name is also the save key "Currency.&lt;name&gt;" of the legacy
/// progress, so names must not change.
/// </summary>
public enum CurrencyType
{
    Money,
    Greens,
    Platinum,
    EXP,
    AMMUNITION,
    CNYCOINS,
    DOLLARS
}
