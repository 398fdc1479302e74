// Stand-in for the engine's platform services: Social (sign-in, which fails here: no user is
// ever signed in), SystemInfo and AndroidJavaClass (no Android device: a static call returns
// nothing).
using System;
using System.Linq;

namespace UnityEngine
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get; set; } = "";
            public string userName { get; set; } = "";
            public string SignInAs;
            public string SignInName;

            public void Authenticate(Action<bool, string> callback)
            {
                authenticated = SignInAs != null;
                id = SignInAs ?? "";
                userName = SignInName ?? "";
                callback(authenticated, authenticated ? "" : "Sign-in is not available");
            }
        }

        private static readonly LocalUser _user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return _user; }
        }

        /// <summary>For the host: the next sign-in succeeds as this user (null: sign-in fails again).</summary>
        public static void SetSignIn(string userId, string userName)
        {
            _user.SignInAs = userId;
            _user.SignInName = userName;
        }

        internal static void SignOut()
        {
            _user.authenticated = false;
        }
    }

    /// <summary>A player of the engine's old networking.</summary>
    public struct NetworkPlayer
    {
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
            _className = className;
        }

        private readonly string _className;

        /// <summary>
        /// No Java code runs here. The one plug-in the game calls, the one that lists the saved
        /// prefs' keys of a kind ("Integer", "String", "Float"), answers from the PlayerPrefs
        /// stand-in, its keys URL-escaped; anything else comes back empty or as its default.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (_className.EndsWith(".ListPlayerPrefsKeys") && methodName == "GetKeys")
                return (T)(object)PlayerPrefs.KeysOf((string)args[0]).Select(Uri.EscapeDataString).ToArray();
            return typeof(T).IsArray ? (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0) : default(T);
        }
    }
}
