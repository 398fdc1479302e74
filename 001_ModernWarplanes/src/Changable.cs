using System;

/// <summary>
/// Something whose listeners are told when it changes.
/// </summary>
public abstract class Changable<T> where T : Changable<T>
{
    public event Action<T> Changed;

    protected void RiseChanged()
    {
        if (Changed != null)
        {
            Changed((T)this);
        }
    }
}
