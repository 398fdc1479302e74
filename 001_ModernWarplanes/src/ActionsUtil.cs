using System;

public static class ActionsUtil
{
    /// <summary>
    /// Invoking through the null-conditional means a delegate with no subscribers is a no-op rather
    /// than an exception.
    /// </summary>
    public static void TryCall(this Action callback)
    {
        callback?.Invoke();
    }

    /// <summary>
    /// Strips every subscriber via the ref parameter, leaving the caller's field null; a null
    /// callback throws on GetInvocationList.
    /// </summary>
    public static void UnsubscribeAll(ref Action callback)
    {
        // The invocation list is a snapshot array, so removing entries from callback mid-loop is
        // fine; duplicate subscriptions each get removed.
        foreach (Delegate d in callback.GetInvocationList())
        {
            Action action = (Action)d;
            callback -= action;
        }
    }

    public static void TryCall<T>(this Action<T> callback, T param1)
    {
        callback?.Invoke(param1);
    }

    public static void TryCall<T1, T2>(this Action<T1, T2> callback, T1 param1, T2 param2)
    {
        callback?.Invoke(param1, param2);
    }

    public static void TryCall<T1, T2, T3>(this Action<T1, T2, T3> callback, T1 param1, T2 param2, T3 param3)
    {
        callback?.Invoke(param1, param2, param3);
    }

    public static void TryCall<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> callback, T1 param1, T2 param2, T3 param3, T4 param4)
    {
        callback?.Invoke(param1, param2, param3, param4);
    }

    /// <summary>
    /// Generic twin of the overload above, with the same null behaviour.
    /// </summary>
    public static void UnsubscribeAll<T>(ref Action<T> callback)
    {
        foreach (Delegate d in callback.GetInvocationList())
        {
            Action<T> action = (Action<T>)d;
            callback -= action;
        }
    }
}
