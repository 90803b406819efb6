// Stand-in for the Unity engine (not Unity): objects, components, hierarchy, Unity's "fake null",
// Instantiate's deep copy and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public enum Space { World, Self }

    public class Object
    {
        internal bool m_bDestroyed;
        string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_bDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_bDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && m_bDestroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation, null);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        // Destroys at the end of this frame, or after delay seconds of scaled time.
        public static void Destroy(Object obj, float delay)
        {
            if (obj == null)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, delay);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_bDontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy)
                {
                    return t;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_bActiveSelf = true;
        internal bool m_bTemplate;
        internal bool m_bDontDestroy;
        Transform m_transform;

        /// <summary>
        /// Any string is kept here, while Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.AddRoot(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                {
                    AddComponent(t);
                }
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_bActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_bDestroyed || IsTemplate)
                {
                    return false;
                }
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_bActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // A template (a prefab the host built) never wakes, updates or is found.
        internal bool IsTemplate { get { return m_transform.root.gameObject.m_bTemplate; } }

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_bActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive)
            {
                Engine.Activate(this);
            }
            else if (wasActive && !isActive)
            {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Awaken(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.Register(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_bDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        // Finds an active scene object by name (or by a path of names split by '/').
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.Roots())
            {
                GameObject found = FindIn(root.transform, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindIn(Transform t, string name)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return null;
            }
            if (t.name == name)
            {
                return t.gameObject;
            }
            if (name.Contains("/"))
            {
                string[] parts = name.Split('/');
                if (t.name == parts[0])
                {
                    Transform child = t.Find(name.Substring(parts[0].Length + 1));
                    if (child != null && child.gameObject.activeInHierarchy)
                    {
                        return child.gameObject;
                    }
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject found = FindIn(t.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set { if (m_gameObject != null) m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value)
                {
                    return;
                }
                m_bEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_bEnabled && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;
        internal bool m_bStarted;
        internal bool m_bOnEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        // Calls the method of that name on this behaviour after delay seconds of scaled time.
        public void Invoke(string methodName, float delay) { Engine.Invoke(this, methodName, delay); }

        public static void print(object message) { Debug.Log(message); }
    }

    // Instantiate: a deep copy of a hierarchy and of every component's serialized fields; references
    // that point inside the copied tree point into the copy.
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Engine.BeginSuspend();
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.EndSuspend();
            }
            Engine.AwakenTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Type[] kind = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            GameObject go = new GameObject(source.name, kind);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_bActiveSelf = source.m_bActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            source.transform.CopyLocalTo(go.transform);
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_bDestroyed)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                GameObject child = CloneTree(source.transform.GetChild(i).gameObject, map);
                child.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).m_bEnabled = b.m_bEnabled;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsInitOnly)
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.Assembly == typeof(Object).Assembly && t.IsValueType)
            {
                return value;
            }
            if (value is Events.UnityEventBase)
            {
                // The copy gets a new, empty event here, so listeners set up on the original's
                // event are lost, while Unity's Instantiate clones an event's persistent
                // listeners.
                return Activator.CreateInstance(t);
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType)
            {
                object copy = Activator.CreateInstance(t, true);
                // Only public fields of a nested serializable class are copied here; Unity also
                // copies its private fields marked SerializeField.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            // Any other value, such as a dictionary, is handed over as the same instance, so
            // original and copy share it; Unity does not serialize such a field, so its copy keeps
            // the value its own constructor gave.
            return value;
        }
    }
}
