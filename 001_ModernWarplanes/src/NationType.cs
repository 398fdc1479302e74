/// <summary>
/// The four nations: AMERICAN, RUSSIAN, EUROPEAN and CHINESE.
/// </summary>
public enum NationType
{
    AMERICAN,
    RUSSIAN,
    EUROPEAN,
    CHINESE
}
