/// <summary>
/// The outcome of a mission; HudSystemController shows its win or lose effect for it.
/// </summary>
public enum MissionStatus
{
    Win,
    Lose
}
