// Stand-in for the Unity engine: GameObject (components, SetActive/activeInHierarchy, Find, SendMessage; placeholders add missing components).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_comps = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_asset;          // a loaded prefab: no lifecycle, not found by Find
        internal bool m_placeholder;    // part of a placeholder prefab: makes missing children and components on demand
        internal bool m_dontDestroy;
        string m_tag = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            m_name = name;
            m_asset = asset;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_comps.Add(m_transform);
            if (!asset) World.AddObject(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept as the layer with no range check, unlike Unity, which accepts only
        /// layers 0 to 31; Physics.Raycast shifts 1 by this value to test its mask.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in the project; CompareTag just compares the strings.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) World.ActivationChanged(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform c in m_transform.m_children.ToArray()) c.m_go.SetActiveRecursively(state);
        }

        public bool CompareTag(string t) { return m_tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return World.AddComponent(this, type, true); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_comps)
                if (type.IsInstanceOfType(c)) return c;
            // On a placeholder object, a missing component that World.CanAddOnDemand allows is
            // added and returned instead of null, unlike Unity, whose GetComponent never adds one.
            if (m_placeholder && World.CanAddOnDemand(type))
                return AddComponent(type);
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_comps)
                if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in m_comps) if (c is T) l.Add((T)(object)c);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<Component> l = new List<Component>();
            World.Collect(this, typeof(T), includeInactive, l, true);
            return l.Count > 0 ? (T)(object)l[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> l = new List<Component>();
            World.Collect(this, typeof(T), includeInactive, l, false);
            T[] a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                if (t.m_go.activeInHierarchy)
                    foreach (Component c in t.m_go.m_comps) if (c is T) return (T)(object)c;
            return default(T);
        }
        public void SendMessage(string methodName) { World.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { World.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { World.SendMessage(this, methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { World.SendMessage(this, methodName, value, options); }
        public static GameObject Find(string name) { return World.FindGameObject(name); }
    }
}
