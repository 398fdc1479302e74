// Stand-in for the GameAnalytics SDK: design events are recorded here, not sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            Events.Add(eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Events.Add(eventName + " " + eventValue);
        }
    }
}
