// Stand-in for UnityEngine.Object: the engine's null rules (a destroyed object equals null),
// Instantiate copying a hierarchy, Destroy at the end of the frame, DontDestroyOnLoad and the finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only two flags exist in this stub; Unity's HideFlags defines more, such as DontSave and
    /// HideInInspector.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }

    public class Object
    {
        private static int _nextId = 1;
        private int _id = _nextId++;
        internal bool _destroyed;

        public virtual string name { get; set; }

        public HideFlags hideFlags { get; set; }

        internal void AssignNewId()
        {
            _id = _nextId++;
            _destroyed = false;
        }

        public int GetInstanceID()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindAll(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = FindAll(type).ToList();
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

        private static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go._components)
                    if (type.IsInstanceOfType(c) && !c._destroyed) yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Copy(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Copy(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Copy(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Copy(original, parent, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, null, position, rotation);
        }

        private static Object Copy(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object clone = (Object)original.MemberwiseClone();
                clone.AssignNewId();
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(sourceGo.transform, map).gameObject;
            copy.name = sourceGo.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component) RemapFields(o, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!copy.transform.root.gameObject._isAsset) copy.EnterScene();
            return map[original];
        }

        private static Transform CopyHierarchy(Transform source, Dictionary<Object, Object> map)
        {
            GameObject src = source.gameObject;
            var go = new GameObject(src.name, true);
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            foreach (Component c in src._components)
            {
                Component clone;
                if (c is Transform)
                {
                    if (c is RectTransform) go.transform.BecomeRect();
                    clone = go.transform;
                    go.transform.CopyLocalFrom((Transform)c);
                }
                else
                {
                    // The clone keeps every field of the original, including private and
                    // non-serialized ones, and RemapFields then reaches all of them. Unity's
                    // Instantiate copies only serialized fields and leaves the others at their
                    // initial values.
                    clone = (Component)c.MemberwiseClone();
                    clone.Reset(go);
                    go._components.Add(clone);
                }
                map[c] = clone;
            }
            foreach (Transform child in source._children.ToList())
                CopyHierarchy(child, map).SetParent(go.transform, false);
            return go.transform;
        }

        /// <summary>Points a copy's references at the copied objects and gives it its own copy of its data.</summary>
        private static void RemapFields(object target, Dictionary<Object, Object> map, Dictionary<object, object> copied = null)
        {
            copied = copied ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Type stop = target is Component ? typeof(Component) : typeof(object);
            for (Type t = target.GetType(); t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType) f.SetValue(target, CopyData(f.GetValue(target), map, copied));
        }

        private static object CopyData(object value, Dictionary<Object, Object> map, Dictionary<object, object> copied)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value == null || value is string || value is Delegate) return value;
            if (copied.TryGetValue(value, out object done)) return done;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array cloned = (Array)array.Clone();
                copied[value] = cloned;
                for (int i = 0; i < cloned.Length; i++) cloned.SetValue(CopyData(cloned.GetValue(i), map, copied), i);
                return cloned;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList cloned = (IList)Activator.CreateInstance(type);
                copied[value] = cloned;
                foreach (object e in list) cloned.Add(CopyData(e, map, copied));
                return cloned;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return value;
            object data = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            copied[value] = data;
            RemapFields(data, map, copied);
            return data;
        }
    }
}
