// Stand-in for UnityEngine.SceneManagement: scenes the host registered, loaded by the engine host.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }

        public bool isLoaded { get; internal set; }

        public bool IsValid()
        {
            return name != null;
        }

        /// <summary>
        /// Compares names only, so two scenes with the same name are equal here, unlike Unity,
        /// which compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b)
        {
            return a.name == b.name;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }
    }

    public static class SceneManager
    {
        private static Scene _active = new Scene { name = "", buildIndex = -1, isLoaded = true };
        private static readonly System.Collections.Generic.List<Scene> _loaded = new System.Collections.Generic.List<Scene>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void Reset()
        {
            _active = new Scene { name = "", buildIndex = -1, isLoaded = true };
            _loaded.Clear();
            sceneLoaded = null;
            activeSceneChanged = null;
        }

        internal static Scene Loaded(string name, int index, LoadSceneMode mode)
        {
            var scene = new Scene { name = name, buildIndex = index, isLoaded = true };
            if (mode == LoadSceneMode.Single)
            {
                _loaded.Clear();
                _active = scene;
            }
            _loaded.Add(scene);
            return scene;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode, Scene previous)
        {
            if (sceneLoaded != null) sceneLoaded(scene, mode);
            if (mode == LoadSceneMode.Single && activeSceneChanged != null) activeSceneChanged(previous, scene);
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static Scene GetSceneByName(string name)
        {
            return _loaded.Find(s => s.name == name);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded) return false;
            Scene previous = _active;
            _active = scene;
            if (activeSceneChanged != null) activeSceneChanged(previous, scene);
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            EngineHost.LoadScene(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            EngineHost.LoadScene(EngineHost.SceneName(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return EngineHost.LoadScene(sceneName, mode);
        }
    }
}
