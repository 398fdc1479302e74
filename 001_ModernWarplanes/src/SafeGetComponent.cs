/*
 * Wraps all four GetComponent forms (on a Component or a GameObject, generic or by Type) in
 * try/catch. Any exception, such as a NullReferenceException from a null receiver, is logged as an
 * error with its stack trace, and null is returned instead of the exception propagating.
 */
using System;
using UnityEngine;

public static class SafeGetComponent
{
    /// <summary>
    /// Unlike DevLog, these errors are logged in release builds too; a null result can mean either
    /// a missing component or a caught exception.
    /// </summary>
    public static T GetComponentSafe<T>(this Component component) where T : Component
    {
        try
        {
            return component.GetComponent<T>();
        }
        catch (Exception ex)
        {
            Debug.LogError("Can't call GetComponent<T>: " + ex.Message + " " + ex.StackTrace);
        }

        return null;
    }

    public static T GetComponentSafe<T>(this GameObject gameObj) where T : Component
    {
        try
        {
            return gameObj.GetComponent<T>();
        }
        catch (Exception ex)
        {
            Debug.LogError("Can't call GetComponent<T>: " + ex.Message + " " + ex.StackTrace);
        }

        return null;
    }

    public static UnityEngine.Object GetComponentSafe(this GameObject gameObj, Type componentType)
    {
        try
        {
            return gameObj.GetComponent(componentType);
        }
        catch (Exception ex)
        {
            Debug.LogError("Can't call GetComponent: " + ex.Message + " " + ex.StackTrace);
        }

        return null;
    }

    public static UnityEngine.Object GetComponentSafe(this Component component, Type componentType)
    {
        try
        {
            return component.GetComponent(componentType);
        }
        catch (Exception ex)
        {
            Debug.LogError("Can't call GetComponent: " + ex.Message + " " + ex.StackTrace);
        }

        return null;
    }
}
