/// <summary>
/// Three round kinds; Utilities.GetRounType falls back to BB_DEATHMATCH without a game mode.
/// </summary>
public enum RoundType
{
    BB_DEATHMATCH,
    BB_SURVIVAL,
    BB_MISSION
}
