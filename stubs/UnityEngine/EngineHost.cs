// Host-facing part of the stand-in engine, for the example and the tests: step frames, build
// objects as a scene would, register scene builders and prefabs. Also runs the frame loop,
// coroutines, Invoke, messages and destroys for the rest of the stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly List<AsyncOperation> _sceneLoads = new List<AsyncOperation>();
        private static int _suspended;

        /// <summary>The scene whose objects are being built, while a load runs its builder.</summary>
        internal static Scene? BuildingScene { get; private set; }
        private static int _creatingAssets;

        internal static bool Suspended
        {
            get { return _suspended > 0; }
        }

        internal static bool CreatingAssets
        {
            get { return _creatingAssets > 0; }
        }

        /// <summary>Destroys every object, scene and prefab and sets the clock back: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToList()) DestroyNow(go);
            _objects.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _scenes.Clear();
            _prefabs.Clear();
            _sceneLoads.Clear();
            _suspended = _creatingAssets = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            SceneManager.Reset();
        }

        /// <summary>Builds objects as a loaded scene holds them: Awake and OnEnable run after the build.</summary>
        public static void Build(Action build)
        {
            _suspended++;
            try { build(); }
            finally { _suspended--; }
            if (_suspended == 0)
                foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToList()) go.RefreshActive();
        }

        /// <summary>Makes a prefab: an object outside the scene that Instantiate and Resources.Load copy.</summary>
        public static GameObject RegisterPrefab(string name, Action<GameObject> setup = null)
        {
            _creatingAssets++;
            try
            {
                var prefab = new GameObject(name);
                if (setup != null) setup(prefab);
                _prefabs[name] = prefab;
                return prefab;
            }
            finally { _creatingAssets--; }
        }

        public static GameObject GetPrefab(string name)
        {
            GameObject prefab;
            return _prefabs.TryGetValue(name, out prefab) ? prefab : null;
        }

        /// <summary>Registers what a scene holds, in build order: the builder makes its objects.</summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes.RemoveAll(s => s.Key == name);
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name)
        {
            return _scenes.FindIndex(s => s.Key == name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < _scenes.Count ? _scenes[index].Key : null;
        }

        /// <summary>Steps frames of the given length.</summary>
        public static void Step(int frames = 1, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Steps frames until the condition holds; false if it never did within the limit.</summary>
        public static bool StepUntil(Func<bool> condition, float maxSeconds = 60f, float deltaTime = 1f / 60f)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame(deltaTime);
            }
            return true;
        }

        private static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb._started && mb._onEnabled)
                {
                    mb._started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine);
                }
            // FixedUpdate runs exactly once per stepped frame, whatever deltaTime is; Unity runs
            // it on a fixed timestep, so zero or several times in a frame.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            Broadcast("LateUpdate");
            RunDestroys();
            RunSceneLoads();
            Input.EndFrame();
        }

        private static void Broadcast(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb._onEnabled && mb._started && !mb._destroyed) Call(mb, method);
        }

        /// <summary>Calls a method by name on every live behaviour, as the engine does for its callbacks.</summary>
        public static void SendToAll(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb._destroyed && mb._awoken) Call(mb, method, args);
        }

        internal static void Track(GameObject go)
        {
            if (!_objects.Contains(go)) _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(g => g.InScene).ToList();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
        }

        private static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            _methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static object Invoke(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m != null) return m.Invoke(target, new[] { value });
            m = Find(target.GetType(), name, 0);
            return m == null ? null : m.Invoke(target, null);
        }

        internal static bool Deliver(GameObject go, string name, object value)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Find(mb.GetType(), name, 1) ?? Find(mb.GetType(), name, 0);
                if (m == null || mb._destroyed) continue;
                received = true;
                try
                {
                    m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            return received;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            var c = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.Stop();
                return c;
            }
            c.Resume();
            if (!c.IsDone) _coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in _coroutines.Where(c => c.Owner == owner && which(c)).ToList()) c.Stop();
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToList())
            {
                if (c.IsDone) continue;
                if (!c.Owner || !c.Owner.gameObject.activeInHierarchy) c.Stop();
                else if (c.Ready()) c.Resume();
            }
            _coroutines.RemoveAll(c => c.IsDone);
        }

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = UnityEngine.Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Any(i => i.Owner == owner && i.Method == method);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry i in _invokes.ToList())
            {
                if (!i.Owner) { _invokes.Remove(i); continue; }
                if (i.Time > UnityEngine.Time.time) continue;
                if (i.Repeat > 0f) i.Time += i.Repeat;
                else _invokes.Remove(i);
                Call(i.Owner, i.Method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (var d in _destroys.Where(d => d.Value <= Time.time).ToList())
            {
                _destroys.Remove(d);
                if (d.Key) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform._children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go._components.ToList()) DestroyComponent(c);
                go._destroyed = true;
                if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
                _objects.Remove(go);
                return;
            }
            Component component = obj as Component;
            if (component is Transform) DestroyNow(component.gameObject);
            else if (component != null)
            {
                DestroyComponent(component);
                component.gameObject._components.Remove(component);
            }
            else obj._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb._destroyed)
            {
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb._awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
            }
            c._destroyed = true;
        }

        internal static AsyncOperation LoadScene(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { SceneName = name, Mode = mode };
            _sceneLoads.Add(op);
            return op;
        }

        /// <summary>
        /// Every queued load finishes whole at the end of the stepped frame, while Unity's
        /// LoadSceneAsync may spread a load over several frames; a load queued during this pass
        /// waits for the next frame.
        /// </summary>
        private static void RunSceneLoads()
        {
            foreach (AsyncOperation op in _sceneLoads.ToList())
            {
                _sceneLoads.Remove(op);
                int index = SceneIndex(op.SceneName);
                if (index < 0)
                {
                    Debug.LogError("Scene '" + op.SceneName + "' couldn't be loaded because it has not been added to the build settings");
                    continue;
                }
                if (op.Mode == LoadSceneMode.Single)
                    foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g._dontDestroy).ToList())
                        DestroyNow(go);
                Scene previous = SceneManager.GetActiveScene();
                Scene scene = SceneManager.Loaded(op.SceneName, index, op.Mode);
                Time.LevelLoaded();
                BuildingScene = scene;
                try { Build(_scenes[index].Value); }
                finally { BuildingScene = null; }
                op.Done();
                SendToAll("OnLevelWasLoaded", index);
                SceneManager.RaiseLoaded(scene, op.Mode, previous);
            }
        }
    }
}
