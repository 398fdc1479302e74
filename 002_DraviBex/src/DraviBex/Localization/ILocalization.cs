using System;
using System.Collections.Generic;

namespace DraviBex.Localization
{
    /// <summary>
    /// The game's texts in the player's language.
    /// </summary>
    public interface ILocalization
    {
        event Action OnChangeLocale;

        string CurrentLocale { get; set; }

        List<string> Languages { get; }

        string Get(string key);

        string Format(string key, params object[] args);
    }
}
