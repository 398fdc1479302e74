using System.Globalization;
using UnityEngine;

/// <summary>
/// Saved values of the kinds PlayerPrefs lacks (long, bool), each kept as text through
/// PlayerPrefsProxy, as the obscured prefs of the legacy save kept them; the shared logic reads
/// them back with GetObscured*.
/// </summary>
public static class PlayerPrefsExtended
{
    public static bool HasKey(string key)
    {
        return PlayerPrefsProxy.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefsProxy.DeleteKey(key);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefsProxy.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefsProxy.SetString(key, value);
    }

    public static long GetLong(string key, long defaultValue = 0)
    {
        long value;
        return long.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static void SetLong(string key, long value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return (int)GetLong(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        SetLong(key, value);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return GetLong(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        SetLong(key, value ? 1 : 0);
    }
}
