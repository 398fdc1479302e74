/// <summary>
/// The keys of a player's network properties.
/// </summary>
public enum CustomProperties
{
    PLAYER_RANK
}
