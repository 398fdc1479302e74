public enum DatabaseMode
{
    ONLINE,
    OFFLINE,
}

/// <summary>
/// How the game is played; kept in GlobalSettings.Mode.
/// </summary>
public enum GlobalMode
{
    SINGLE,
    MULTIPLAYER
}

public class GlobalSettings 
{
    /// <summary>
    /// Defaults to offline unless changed at runtime.
    /// </summary>
    public static DatabaseMode DatabaseMode = DatabaseMode.OFFLINE;

	public static GlobalMode Mode;
}
