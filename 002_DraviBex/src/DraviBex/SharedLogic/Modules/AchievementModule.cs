/*
 * Keeps the registered achievement ids in a MessagePack-serialised list, and adds an id only when
 * the list lacks it, so registering the same achievement twice leaves the state unchanged.
 */
using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class AchievementModuleState
    {
        [Key(0)] public List<string> Registered { get; set; } = new List<string>();
    }

    /// <summary>
    /// The achievements the player has reached, each registered once.
    /// </summary>
    public class AchievementModule : WarplanesModule<AchievementModuleState>
    {
        public void RegisterAchievement(string achievementId)
        {
            if (!State.Registered.Contains(achievementId)) State.Registered.Add(achievementId);
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class AchievementModule_RegisterAchievement
    {
        [Key(1)] public string achievementId { get; set; }
    }
}
