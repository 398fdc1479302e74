using System;
using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using UnityDI;

namespace DraviBex.PlayerPrefsUtils
{
    /// <summary>
    /// Reads the experience of a save, and turns the device's legacy save into a profile that
    /// replaces the one on the server.
    /// </summary>
    public class SavedDataUtils
    {
        private const string ExpKey = "Currency.EXP";

        public static int GetExpFromSave(PlayerPrefsData data)
        {
            string text;
            int value;
            if (data.Strings.TryGetValue(ExpKey, out text) && int.TryParse(text, out value))
            {
                return value;
            }
            return data.Ints.TryGetValue(ExpKey, out value) ? value : 0;
        }

        public static int GetDevicePlayerExp()
        {
            return ContainerHolder.Container.Resolve<MoneyModule>().GetAmount(CurrencyType.EXP);
        }

        public static int GetExpFromUserProfile(S.UserProfile profile)
        {
            byte[] money;
            int exp;
            return profile.ModuleStates.TryGetValue(typeof(MoneyModule).Name, out money)
                && Serializer.Deserialize<MoneyModuleState>(money).Amounts.TryGetValue(CurrencyType.EXP, out exp) ? exp : 0;
        }

        /// <summary>
        /// A profile of the same player made from the device's legacy save, to be migrated again
        /// from version 0.
        /// </summary>
        public static S.UserProfile ConstructUserProfileFromLegacyLocalSave(S.UserProfile state)
        {
            PlayerPrefsData legacy = PlayerPrefsLoader.LegacyPrefsToData();
            var prefs = new PlayerPrefsModuleState
            {
                Ints = new Dictionary<string, int>(legacy.Ints),
                Floats = new Dictionary<string, float>(legacy.Floats),
                Strings = new Dictionary<string, string>(legacy.Strings)
            };
            var profile = new S.UserProfile { PlayerId = state.PlayerId };
            profile.ModuleStates[typeof(PlayerPrefsModule).Name] = Serializer.Serialize(prefs);
            return profile;
        }

        /// <summary>
        /// Sends the profile to the server in place of the player's, and keeps it as the device's
        /// profile for the next start.
        /// </summary>
        public static void ReplaceUserProfileOnBackend(S.UserProfile profile, Action onReplaced)
        {
            byte[] bytes = Serializer.Serialize(profile);
            UnityEngine.PlayerPrefs.SetString(CommandProcessor.ProfileKey, Convert.ToBase64String(bytes));
            ContainerHolder.Container.Resolve<RequestQueue>().SendRequest("ReplaceProfile", new S.Request { Profile = bytes }, (response, data) => onReplaced());
        }
    }
}
