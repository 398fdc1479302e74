// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ready unless the host makes one
// ready with the result it will end with.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static readonly Dictionary<string, ShowResult> _ready = new Dictionary<string, ShowResult>();

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        /// <summary>For the host: one ad of the placement becomes ready and will end with the result.</summary>
        public static void SetReady(string placementId, ShowResult result)
        {
            _ready[placementId] = result;
        }

        public static bool IsReady(string placementId)
        {
            return _ready.ContainsKey(placementId);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result;
            if (!_ready.TryGetValue(placementId, out result)) result = ShowResult.Failed;
            _ready.Remove(placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
