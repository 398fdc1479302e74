/*
 * Passes messages to Unity's Debug log at info, warning or error level, but only in debug builds;
 * in release builds every call returns without logging.
 */
using UnityEngine;

public class DevLog
{
    public static void Log(string message)
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        Debug.LogError(message);
    }
}
