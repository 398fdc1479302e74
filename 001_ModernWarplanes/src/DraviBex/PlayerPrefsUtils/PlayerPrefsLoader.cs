using MessagePack;
using UnityEngine;

using System;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.PlayerPrefsUtils
{
    [MessagePackObject(false)]
    public class PlayerPrefsData
    {
        [Key(0)]
        public int Version = 1;
        [Key(1)]
        public Dictionary<string, int> Ints = new Dictionary<string, int>();
        [Key(2)]
        public Dictionary<string, string> Strings = new Dictionary<string, string>();
        [Key(3)]
        public Dictionary<string, float> Floats = new Dictionary<string, float>();
    }

    public static class PlayerPrefsLoader
    {
        public static PlayerPrefsData PrefsToData()
        {
            var module = ContainerHolder.Container.Resolve<PlayerPrefsModule>();
            var bytes = module.SerializedState;
            PlayerPrefsModuleState state = MessagePackSerializer.Deserialize<PlayerPrefsModuleState>(bytes);
            var prefsData = new PlayerPrefsData();
            foreach (var intPair in state.Ints)
            {
                prefsData.Ints[intPair.Key] = intPair.Value;
            }
            foreach (var floatPair in state.Floats)
            {
                prefsData.Floats[floatPair.Key] = floatPair.Value;
            }
            foreach (var stringPair in state.Strings)
            {
                prefsData.Strings[stringPair.Key] = stringPair.Value;
            }
            return prefsData;
        }

        public static PlayerPrefsData LegacyPrefsToData()
        {
            var result = new PlayerPrefsData();
#if UNITY_ANDROID

            var ListPlayerPrefsKeys = new AndroidJavaClass("ru.gdcgames.listplayerprefskeys.ListPlayerPrefsKeys");

            { // int
                var keys = ListPlayerPrefsKeys.CallStatic<string[]>("GetKeys", "Integer");
                foreach(var keyEscaped in keys) {
                    var key = WWW.UnEscapeURL(keyEscaped);
                    result.Ints.Add(
                        key,
                        PlayerPrefs.GetInt(key));
                }
            }

            { // string
                var keys = ListPlayerPrefsKeys.CallStatic<string[]>("GetKeys", "String");
                foreach (var keyEscaped in keys)
                {
                    var key = WWW.UnEscapeURL(keyEscaped);
                    result.Strings.Add(
                        key,
                        PlayerPrefs.GetString(key));
                }
            }

            { // float
                var keys = ListPlayerPrefsKeys.CallStatic<string[]>("GetKeys", "Float");
                foreach (var keyEscaped in keys)
                {
                    var key = WWW.UnEscapeURL(keyEscaped);
                    result.Floats.Add(
                        key,
                        PlayerPrefs.GetFloat(key));
                }
            }
#endif
            return result;
        }

        public static void DataToLegacyPlayerPrefs(PlayerPrefsData prefsData)
        {
            foreach (var intPair in prefsData.Ints)
            {
                PlayerPrefs.SetInt(intPair.Key, intPair.Value);
            }
            foreach (var stringPair in prefsData.Strings)
            {
                PlayerPrefs.SetString(stringPair.Key, stringPair.Value);
            }
            foreach (var floatPair in prefsData.Floats)
            {
                PlayerPrefs.SetFloat(floatPair.Key, floatPair.Value);
            }
            PlayerPrefs.Save();
        }

        [System.Serializable]
        private struct PlayerPrefPair
        {
            public string Key { get; set; }
            public object Value { get; set; }
        }

        private static PlayerPrefPair[] RetrieveSavedPrefs(string companyName, string productName)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                var registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Unity\UnityEditor\" + companyName + "\\" + productName);
                if (registry != null)
                {
                    var valueNames = registry.GetValueNames();

                    var pairs = new PlayerPrefPair[valueNames.Length];
                    var i = 0;
                    foreach (var keyName in valueNames)
                    {
                        // Unity adds a trailing hash suffix to each key
                        var key = keyName;
                        var end = key.LastIndexOf(@"_");
                        key = key.Remove(end, key.Length - end);

                        var value = registry.GetValue(keyName);

                        // Registry has no float, so an int may actually hold a float
                        if (value.GetType() == typeof(int))
                        {
                            if (PlayerPrefs.GetInt(key, -1) == -1 &&
                                PlayerPrefs.GetInt(key, 0) == 0)
                            {
                                value = PlayerPrefs.GetFloat(key);
                            }
                        }
                        else if (value.GetType() == typeof(byte[]))
                        {
                            // byte[] is actually a string
                            value = System.Text.Encoding.Default.GetString((byte[])value).TrimEnd('\0');
                        }

                        pairs[i] = new PlayerPrefPair
                        {
                            Key = key,
                            Value = value
                        };
                        i++;
                    }
                    return pairs;
                }
                return new PlayerPrefPair[0];
            }
            throw new NotSupportedException("PlayerPrefsEditor doesn't support this Unity Editor platform");
        }
    }
}
