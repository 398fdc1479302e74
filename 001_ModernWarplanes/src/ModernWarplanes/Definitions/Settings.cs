namespace ModernWarplanes.Definitions
{
    /// <summary>
    /// One named number of the game's settings.
    /// </summary>
    public class Settings
    {
        public string id;
        public float value;
    }
}
