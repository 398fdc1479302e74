// Stand-in for the engine's runtime services: Time, Debug (to the console), PlayerPrefs (a
// key/value store), Input and Screen (what the host sets), Application and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Returns deltaTime unchanged, unlike Unity, whose smoothDeltaTime is smoothed over recent
        /// frames; at timeScale 1, a host step of 0.5 after steps of 0.02 shows 0.5 here.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        /// <summary>
        /// Only the sum of the steps the host passed to Advance, unlike Unity, which reads the real
        /// clock; with no Advance calls it stays 0 however long the process runs.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        private static float _levelLoadTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void LevelLoaded()
        {
            _levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = _levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        /// <summary>Every line logged, for the host to read.</summary>
        public static readonly List<string> Lines = new List<string>();

        private static void Write(string kind, object message)
        {
            string line = kind + message;
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view; the other DrawLine
        /// and DrawRay are empty too.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { object v; return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return _values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return _values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }
        /// <summary>
        /// Writes nothing, unlike Unity, which stores the preferences on disk; values live only in
        /// memory and are gone when the process ends.
        /// </summary>
        public static void Save() { }

        internal static IEnumerable<string> KeysOf(string kind)
        {
            Type type = kind == "Integer" ? typeof(int) : kind == "Float" ? typeof(float) : typeof(string);
            return _values.Where(pair => pair.Value.GetType() == type).Select(pair => pair.Key).ToList();
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None,
        Escape,
        F1,
        Q,
        E,
        C,
        F,
        V,
        Plus,
        Minus,
        KeypadPlus,
        KeypadMinus,
        F8
    }

    /// <summary>Input as the host sets it: axes, held and pressed keys, touches, mouse.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        /// <summary>Keys pressed this frame; cleared at the end of each frame.</summary>
        public static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtons = new HashSet<int>();
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static string text { get; set; } = "";
        public static string[] JoystickNames { get; set; } = new string[0];
        private static readonly Dictionary<string, float> _axesLastFrame = new Dictionary<string, float>();

        /// <summary>Ends a frame: pressed keys are let go, and the axes are kept to tell a button's press.</summary>
        internal static void EndFrame()
        {
            Pressed.Clear();
            _axesLastFrame.Clear();
            foreach (KeyValuePair<string, float> axis in Axes) _axesLastFrame[axis.Key] = axis.Value;
        }

        internal static void Reset()
        {
            _axesLastFrame.Clear();
            Axes.Clear();
            Held.Clear();
            Pressed.Clear();
            MouseButtons.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
            text = "";
            JoystickNames = new string[0];
        }

        public static int touchCount { get { return touches.Length; } }
        public static bool anyKeyDown { get { return Pressed.Count > 0; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static float GetAxis(string axisName) { float v; return Axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>True in the frame a button's axis is pushed from rest.</summary>
        public static bool GetButtonDown(string buttonName) { float last; return GetAxis(buttonName) > 0f && !(_axesLastFrame.TryGetValue(buttonName, out last) && last > 0f); }
        public static bool GetKey(KeyCode key) { return Held.Contains(key) || Pressed.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Pressed.Contains(key); }
        /// <summary>
        /// Matches the KeyCode enum name exactly, so "Escape" is found and "escape" is not, unlike
        /// Unity, which takes lowercase key names such as "escape".
        /// </summary>
        public static bool GetKeyDown(string name) { return Pressed.Any(k => k.ToString() == name); }
        public static bool GetMouseButton(int button) { return MouseButtons.Contains(button); }
        public static string[] GetJoystickNames() { return JoystickNames; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
        public static bool fullScreen { get; set; } = true;
        public static bool lockCursor { get; set; }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        Android,
        IPhonePlayer,
        WebGLPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get; set; } = "1.0";
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static bool runInBackground { get; set; }
        public static bool IsQuitting { get; private set; }

        /// <summary>Every URL the game opened, for the host to read.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Unity opens the URL; here it is only added to the list.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); }
        /// <summary>
        /// Only sets IsQuitting and the process keeps running, unlike a Unity player, which shuts
        /// down.
        /// </summary>
        public static void Quit() { IsQuitting = true; }
        public static void ExternalCall(string functionName, params object[] args) { }

        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

        public static void LoadLevel(string name) { EngineHost.LoadScene(name, SceneManagement.LoadSceneMode.Single); }
        public static void LoadLevel(int index) { LoadLevel(EngineHost.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadScene(name, SceneManagement.LoadSceneMode.Single); }
        public static bool CanStreamedLevelBeLoaded(string name) { return EngineHost.SceneIndex(name) >= 0; }
        public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1f : 0f; }
    }

    /// <summary>Loads what the host registered as a prefab, or a text file under the Resources folder.</summary>
    public static class Resources
    {
        /// <summary>The Resources folder the text assets are read from.</summary>
        public static string Folder { get; set; } = FindFolder();

        private static string FindFolder()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string path = Path.Combine(d.FullName, "001_ModernWarplanes", "Resources");
                if (Directory.Exists(path)) return path;
            }
            return null;
        }

        /// <summary>
        /// Unlike Unity, which returns the asset type that fits the file, a file found under Folder
        /// is always read as text into a TextAsset whatever its extension: "Data/config" takes the
        /// first match for "config.*" in the Data folder.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject prefab = EngineHost.GetPrefab(path);
            if (prefab != null) return prefab;
            if (Folder == null) return null;
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Folder, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        /// <summary>A ScriptableObject asset is read from its JSON file of the same name.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object found = Load(path);
            if (found is TextAsset && typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                T asset = (T)Activator.CreateInstance(typeof(T), true);
                Newtonsoft.Json.JsonConvert.PopulateObject(((TextAsset)found).text, asset);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return found as T;
        }

        /// <summary>
        /// Finishes at once and frees nothing, unlike Unity, which unloads unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Done();
            return op;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
