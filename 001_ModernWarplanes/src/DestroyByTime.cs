/// <summary>
/// Destroys its object after a time, as TimeOutDestroy does; a pooled effect has it disabled.
/// </summary>
public class DestroyByTime : TimeOutDestroy
{
}
