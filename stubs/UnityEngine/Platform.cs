// Stand-in for the engine's platform services: Social (sign-in, which fails here: no user is
// ever signed in), SystemInfo and AndroidJavaClass (no Android device: a static call returns
// nothing).
using System;

namespace UnityEngine
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
    }

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string id { get { return ""; } }
            public string userName { get { return ""; } }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
    }

    /// <summary>The engine's old networking: only its message-queue switch.</summary>
    public static class Network
    {
        public static bool isMessageQueueRunning { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
    }

    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className)
        {
        }

        /// <summary>No Java code runs here: arrays come back empty, anything else as its default.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return typeof(T).IsArray ? (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0) : default(T);
        }
    }
}
