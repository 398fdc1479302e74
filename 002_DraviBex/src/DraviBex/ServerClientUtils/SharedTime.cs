using System;

namespace DraviBex.ServerClientUtils
{
    /// <summary>
    /// The time the client and the game server agree on.
    /// </summary>
    public class SharedTime
    {
        /// <summary>How far the server's clock is ahead of this device's.</summary>
        public TimeSpan Offset { get; set; }

        public DateTime Now
        {
            get { return DateTime.UtcNow + Offset; }
        }
    }
}
