/*
 * Stores profile settings in three typed dictionaries and keeps each key in at most one of them,
 * since every setter first removes the key from all three. Each Get method falls back to the
 * caller's default when the key is missing from its own store, and the GetObscured readers try the
 * text store first and then the typed one.
 */
using System.Collections.Generic;
using System.Globalization;
using DraviBex.SharedLogicBase;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class PlayerPrefsModuleState
    {
        [Key(0)] public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        [Key(1)] public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        [Key(2)] public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// The game's saved key/value settings, kept in the profile. Legacy values that the obscured
    /// prefs stored as text are read back with GetObscured*.
    /// </summary>
    public class PlayerPrefsModule : SharedLogicModule<PlayerPrefsModuleState>
    {
        public int GetInt(string key, int defaultValue)
        {
            int value;
            return State.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            float value;
            return State.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public string GetString(string key, string defaultValue)
        {
            string value;
            return State.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public bool HasKey(string key)
        {
            // True when the key is in any of the three stores, whatever its type.
            return State.Ints.ContainsKey(key) || State.Floats.ContainsKey(key) || State.Strings.ContainsKey(key);
        }

        public void SetInt(string key, int value)
        {
            // Clearing first keeps the key unique across stores: after SetString("x", "5") then
            // SetInt("x", 7), GetObscuredInt("x", 0) returns 7 rather than parsing the stale "5".
            DeleteKey(key);
            State.Ints[key] = value;
        }

        public void SetFloat(string key, float value)
        {
            DeleteKey(key);
            State.Floats[key] = value;
        }

        public void SetString(string key, string value)
        {
            DeleteKey(key);
            State.Strings[key] = value;
        }

        /// <summary>
        /// Dictionary.Remove on an absent key does nothing, so this can be called for a key held in
        /// any one store or in none.
        /// </summary>
        public void DeleteKey(string key)
        {
            State.Ints.Remove(key);
            State.Floats.Remove(key);
            State.Strings.Remove(key);
        }

        public int GetObscuredInt(string key, int defaultValue)
        {
            int value;
            // A missing key makes GetString return null, which TryParse rejects, as it does text
            // that is not an invariant-culture integer; the Int store is read next. For example,
            // Strings["lvl"] = "12" gives 12, while Strings["lvl"] = "x" falls back to Ints and
            // then to defaultValue.
            return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : GetInt(key, defaultValue);
        }

        public long GetObscuredLong(string key, long defaultValue)
        {
            long value;
            // The fallback reads the Int store, so the long default goes through an int cast
            // before it is returned.
            return long.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : GetInt(key, (int)defaultValue);
        }

        public string GetObscuredString(string key, string defaultValue)
        {
            // Text values need no parsing, so this is plain GetString.
            return GetString(key, defaultValue);
        }
    }
}

namespace S
{
    [MessagePack.MessagePackObject(false)]
    public class PlayerPrefsModule_SetInt
    {
        [MessagePack.Key(1)] public string key { get; set; }
        [MessagePack.Key(2)] public int intValue { get; set; }
    }

    [MessagePack.MessagePackObject(false)]
    public class PlayerPrefsModule_SetFloat
    {
        [MessagePack.Key(1)] public string key { get; set; }
        [MessagePack.Key(2)] public float floatValue { get; set; }
    }

    [MessagePack.MessagePackObject(false)]
    public class PlayerPrefsModule_SetString
    {
        [MessagePack.Key(1)] public string key { get; set; }
        [MessagePack.Key(2)] public string stringValue { get; set; }
    }

    [MessagePack.MessagePackObject(false)]
    public class PlayerPrefsModule_DeleteKey
    {
        [MessagePack.Key(1)] public string key { get; set; }
    }
}
