/// <summary>
/// The kinds of game a level can be played in.
/// </summary>
public enum GameTypeMode
{
    DEATHMATCH,
    SURVIVAL,
    MISSION
}
