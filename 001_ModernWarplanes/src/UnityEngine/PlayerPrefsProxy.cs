/*
 * Mirrors the UnityEngine.PlayerPrefs API but keeps values in a shared-logic PlayerPrefsModule.
 * Reads go through a module resolved lazily from the DI container, while writes and deletes go
 * through SharedLogicCommand.PlayerPrefsModule. A static debug flag also copies writes into real
 * PlayerPrefs; DeleteAll and Save do nothing unless that flag is set.
 */
using DraviBex.SharedLogicClient;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

namespace UnityEngine
{
    public sealed class PlayerPrefsProxy
    {
        static bool DebugEmulateLegacySaves = false;

        private static PlayerPrefsModule _playerPrefsModule;
        /// <summary>
        /// Resolved from ContainerHolder.Container on first use and then cached, so the container
        /// must be set up before any getter or HasKey is called.
        /// </summary>
        private static PlayerPrefsModule PlayerPrefsModule
        {
            get
            {
                if (_playerPrefsModule == null)
                {
                    var sharedLogicModule = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                    _playerPrefsModule = ContainerHolder.Container.Resolve<PlayerPrefsModule>();
                }
                return _playerPrefsModule;
            }
        }

        public static void SetInt(string key, int value)
        {
            // The setter reads first and sends a command only on a new key or a changed value. For
            // example, SetInt("k", 5) when k already holds 5 sends nothing.
            if(!HasKey(key) || GetInt(key)!=value)
                SharedLogicCommand.PlayerPrefsModule.SetInt(key, value);
            if (DebugEmulateLegacySaves)
                PlayerPrefs.SetInt(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefsModule.GetInt(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            // The comparison uses Mathf.Approximately, so a value that differs only by rounding
            // noise is not sent again.
            if (!HasKey(key) || !Mathf.Approximately(GetFloat(key),value))
                SharedLogicCommand.PlayerPrefsModule.SetFloat(key, value);
            if (DebugEmulateLegacySaves)
                PlayerPrefs.SetFloat(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0.0f)
        {
            return PlayerPrefsModule.GetFloat(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            if (!HasKey(key) || GetString(key)!=value)
                SharedLogicCommand.PlayerPrefsModule.SetString(key, value);
            if (DebugEmulateLegacySaves)
                PlayerPrefs.SetString(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefsModule.GetString(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefsModule.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            SharedLogicCommand.PlayerPrefsModule.DeleteKey(key);
            if (DebugEmulateLegacySaves)
                PlayerPrefs.DeleteKey(key);
        }

        public static void DeleteAll()
        {
            if (DebugEmulateLegacySaves)
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
            }
        }

        public static void Save()
        {
            if (DebugEmulateLegacySaves)
                UnityEngine.PlayerPrefs.Save();
        }
    }
}
