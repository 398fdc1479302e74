/*
 * Lazily loads the definitions once: the first read of instance parses the Definitions text asset,
 * and every later read returns that cached container.
 */
using JsonFx.Json;
using UnityEngine;

namespace ModernWarplanes.Definitions
{
    /// <summary>
    /// Holds the game's definitions, read once from Resources/Definitions.
    /// </summary>
    public class DefinitionsContainer
    {
        private static DefinitionsContainer _instance;

        public static DefinitionsContainer instance
        {
            get
            {
                if (_instance == null)
                {
                    TextAsset text = Resources.Load<TextAsset>("Definitions");
                    // A missing asset leaves data null, and because the container is cached
                    // anyway, the load is not tried again.
                    _instance = new DefinitionsContainer { data = text != null ? JsonReader.Deserialize<Definitions>(text.text) : null };
                }
                return _instance;
            }
        }

        public Definitions data;
    }
}
