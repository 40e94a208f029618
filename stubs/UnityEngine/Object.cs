// Stand-in for the Unity engine: UnityEngine.Object with Unity's null rules, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_instanceId = NextId();
        internal bool m_destroyed;
        internal string m_name = "";

        internal static int NextId() { return System.Threading.Interlocked.Increment(ref s_nextId); }

        public string name
        {
            get { Component c = this as Component; return (object)c != null && (object)c.m_go != null ? c.m_go.m_name : m_name; }
            set { Component c = this as Component; if ((object)c != null && (object)c.m_go != null) c.m_go.m_name = value; else m_name = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { Object o = other as Object; return o == this; }
        public override int GetHashCode() { return m_instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)World.Instantiate(original, position, rotation); }

        public static void Destroy(Object obj) { World.Destroy(obj, 0f); }
        public static void DestroyObject(Object obj) { World.Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { World.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).m_go;
            // Any GameObject is marked, root or child, while Unity applies DontDestroyOnLoad only
            // to root GameObjects and warns for others.
            if ((object)go != null) go.m_dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in World.LiveComponents(type)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }
}
