// Stand-in for the I2 Localization library: looks terms up in the plain term table the game ships
// (Resources/Localization, lines "Term<TAB>Text", one language); an unknown term returns its key.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> _terms;

        /// <summary>
        /// Translate ignores this here, where I2 translates into the language set.
        /// </summary>
        public static string CurrentLanguage { get; set; } = "English";

        public static List<string> GetAllLanguages()
        {
            return new List<string> { "English" };
        }

        internal static string Translate(string term)
        {
            if (_terms == null)
            {
                _terms = new Dictionary<string, string>();
                TextAsset table = Resources.Load<TextAsset>("Localization");
                if (table != null)
                    foreach (string line in table.text.Split('\n'))
                    {
                        string[] parts = line.TrimEnd('\r').Split(new[] { '\t' }, 2);
                        if (parts.Length == 2) _terms[parts[0]] = parts[1];
                    }
            }
            string text;
            return term != null && _terms.TryGetValue(term, out text) ? text : term;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            return LocalizationManager.Translate(term);
        }

        public static string Get(string term, bool fixForRTL, int maxLineLengthForRTL)
        {
            // The right-to-left arguments are ignored; I2 uses them to fix such text.
            return LocalizationManager.Translate(term);
        }
    }
}
