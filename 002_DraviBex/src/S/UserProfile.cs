using System;
using System.Collections.Generic;
using MessagePack;

namespace S
{
    /// <summary>
    /// The player's profile as the shared logic keeps it: the migration version and the
    /// MessagePack state of each module, by module name.
    /// </summary>
    [MessagePackObject(false)]
    public class UserProfile
    {
        [Key(0)] public int Version { get; set; }
        [Key(1)] public Guid PlayerId { get; set; }
        [Key(2)] public Dictionary<string, byte[]> ModuleStates { get; set; } = new Dictionary<string, byte[]>();
    }
}
