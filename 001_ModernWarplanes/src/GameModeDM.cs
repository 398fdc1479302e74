/// <summary>
/// Deathmatch: every player for himself, or in teams.
/// </summary>
public enum GameModeDM
{
    DM,
    TDM
}
