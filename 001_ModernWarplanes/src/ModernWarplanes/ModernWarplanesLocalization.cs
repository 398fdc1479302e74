/*
 * Adapts the I2 Localization manager to the ILocalization interface. It forwards language and key
 * lookups and raises OnChangeLocale whenever the language is set.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using DraviBex.Localization;
using UnityEngine;

namespace ModernWarplanes
{
    public class ModernWarplanesLocalization : MonoBehaviour, ILocalization
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event Action OnChangeLocale = () => { };

        public string CurrentLocale
        {
            get { return LocalizationManager.CurrentLanguage; }

            set
            {
                LocalizationManager.CurrentLanguage = value;
                // Raised on every set, even when the language is unchanged.
                OnChangeLocale();
            }
        }

        public List<string> Languages
        {
            get { return LocalizationManager.GetAllLanguages(); }
        }

        public string Get(string key)
        {
            return ScriptLocalization.Get(key);
        }

        public string Format(string key, params object[] args)
        {
            string loced = ScriptLocalization.Get(key);
            try
            {
                // If the translation's placeholders don't fit args, for example {2} with two args,
                // the key itself is returned instead of throwing.
                return string.Format(loced, args);
            }
            catch (Exception)
            {
                return key;
            }
        }
    }
}
