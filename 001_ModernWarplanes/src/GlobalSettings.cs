public enum DatabaseMode
{
    ONLINE,
    OFFLINE,
}

public class GlobalSettings 
{
    /// <summary>
    /// Defaults to offline unless changed at runtime.
    /// </summary>
    public static DatabaseMode DatabaseMode = DatabaseMode.OFFLINE;

	public static GlobalMode Mode;
}
