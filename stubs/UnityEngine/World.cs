// Stand-in for the Unity engine: the player loop inside (live objects, lifecycle by reflection, coroutines, Invoke, Destroy, Instantiate's copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class World
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Collider> s_colliders = new List<Collider>();
        internal static readonly List<Exception> s_exceptions = new List<Exception>();
        static int s_suspend;          // > 0 while Instantiate or a scene builds objects: lifecycle waits
        internal static int s_fixedCount;

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double time;
            public float repeat;
            public bool removed;
        }

        // ---------- script methods found by reflection ----------

        internal sealed class ScriptInfo
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
            public readonly Dictionary<string, MethodInfo[]> named = new Dictionary<string, MethodInfo[]>();
            public Type type;
        }

        static readonly Dictionary<Type, ScriptInfo> s_infos = new Dictionary<Type, ScriptInfo>();

        internal static ScriptInfo Info(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            ScriptInfo si;
            if (s_infos.TryGetValue(t, out si)) return si;
            si = new ScriptInfo();
            si.type = t;
            si.Awake = Lifecycle(si, "Awake");
            si.OnEnable = Lifecycle(si, "OnEnable");
            si.Start = Lifecycle(si, "Start");
            si.Update = Lifecycle(si, "Update");
            si.LateUpdate = Lifecycle(si, "LateUpdate");
            si.FixedUpdate = Lifecycle(si, "FixedUpdate");
            si.OnDisable = Lifecycle(si, "OnDisable");
            si.OnDestroy = Lifecycle(si, "OnDestroy");
            s_infos[t] = si;
            return si;
        }

        static MethodInfo Lifecycle(ScriptInfo si, string name)
        {
            foreach (MethodInfo m in Methods(si, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        // methods of that name, most derived first, from the script's class down to MonoBehaviour
        internal static MethodInfo[] Methods(ScriptInfo si, string name)
        {
            MethodInfo[] r;
            if (si.named.TryGetValue(name, out r)) return r;
            List<MethodInfo> l = new List<MethodInfo>();
            for (Type t = si.type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        l.Add(m);
            r = l.ToArray();
            si.named[name] = r;
            return r;
        }

        // picks the overload that fits the value, as SendMessage does
        static MethodInfo Pick(MethodInfo[] ms, object value)
        {
            MethodInfo any = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                if (ps.Length == 0 && value == null) return m;
                if (ps.Length == 0 && any == null) any = m;
            }
            if (any == null && value == null)
                foreach (MethodInfo m in ms) return m;
            return any;
        }

        internal static object Call(object target, MethodInfo m, object value)
        {
            if (m == null) return null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object v = value;
                    if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
                    args = new object[] { v };
                }
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            s_exceptions.Add(e);
            Debug.LogException(e);
        }

        // calls a method by name (Invoke, StartCoroutine(string)); null when there is none
        internal static object CallMethod(MonoBehaviour mb, string name, object value, bool wantResult)
        {
            MethodInfo m = Pick(Methods(Info(mb), name), value);
            if (m == null) return null;
            object r = Call(mb, m, value);
            if (!wantResult && r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
            return r;
        }

        // ---------- objects and components ----------

        internal static void AddObject(GameObject go) { s_objects.Add(go); }

        internal static List<GameObject> Objects()
        {
            List<GameObject> l = new List<GameObject>(s_objects.Count);
            foreach (GameObject go in s_objects) if (!go.m_destroyed) l.Add(go);
            return l;
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            foreach (GameObject go in Objects())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_comps.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        internal static bool CanAddOnDemand(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !type.ContainsGenericParameters && type != typeof(Transform);
        }

        internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
        {
            if (type == typeof(Transform)) return go.m_transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!go.m_comps.Exists(rc.m_type.IsInstanceOfType) && CanAddOnDemand(rc.m_type))
                    AddComponent(go, rc.m_type, runLifecycle);
            Component c = CreateComponent(go, type);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && runLifecycle && !go.m_asset && s_suspend == 0 && go.activeInHierarchy)
                Activate(mb);
            return c;
        }

        static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_go = go;
            go.m_comps.Add(c);
            if (!go.m_asset)
            {
                if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
                if (c is Collider) s_colliders.Add((Collider)c);
            }
            return c;
        }

        // ---------- lifecycle ----------

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, Info(mb).Awake, null);
            }
            if (!mb.m_destroyed && mb.m_enabled && !mb.m_onEnabled && (object)mb.m_go != null && mb.m_go.activeInHierarchy)
            {
                mb.m_onEnabled = true;
                Call(mb, Info(mb).OnEnable, null);
            }
        }

        static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) StopCoroutines(mb, c => true);
            if (!mb.m_onEnabled) return;
            mb.m_onEnabled = false;
            Call(mb, Info(mb).OnDisable, null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if ((object)mb.m_go == null || mb.m_go.m_asset || s_suspend > 0 || mb.m_destroyed || !mb.m_go.activeInHierarchy) return;
            if (mb.m_enabled) Activate(mb);
            else Deactivate(mb, false);
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (go.m_asset || s_suspend > 0 || go.m_destroyed) return;
            Propagate(go, go.activeInHierarchy);
        }

        static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.m_comps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_destroyed) continue;
                if (active) { if (go.activeInHierarchy) Activate(mb); }
                else Deactivate(mb, true);
            }
            foreach (Transform t in go.m_transform.m_children.ToArray())
                if (t.m_go.m_activeSelf && !t.m_go.m_destroyed) Propagate(t.m_go, active);
        }

        // ---------- finding ----------

        internal static Transform FindChild(Transform from, string path)
        {
            if (path == null) return null;
            Transform cur = from;
            foreach (string seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.m_children)
                    if (c.m_go.m_name == seg) { next = c; break; }
                if ((object)next == null)
                {
                    if (!cur.m_go.m_placeholder) return null;
                    GameObject g = new GameObject(seg, cur.m_go.m_asset);
                    g.m_placeholder = true;
                    g.layer = cur.m_go.layer;
                    g.m_transform.m_parent = cur;
                    cur.m_children.Add(g.m_transform);
                    next = g.m_transform;
                }
                cur = next;
            }
            return cur;
        }

        internal static GameObject FindGameObject(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] segs = name.TrimStart('/').Split('/');
            foreach (GameObject go in Objects())
            {
                if (go.m_name != segs[0] || !go.activeInHierarchy) continue;
                if (rooted && (object)go.m_transform.m_parent != null) continue;
                Transform t = go.m_transform;
                for (int i = 1; i < segs.Length && (object)t != null; i++)
                {
                    Transform n = null;
                    foreach (Transform c in t.m_children)
                        if (c.m_go.m_name == segs[i] && c.m_go.activeInHierarchy) { n = c; break; }
                    t = n;
                }
                if ((object)t != null) return t.m_go;
            }
            return null;
        }

        internal static void Collect(GameObject go, Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_comps)
                if (type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
            foreach (Transform t in go.m_transform.m_children)
            {
                Collect(t.m_go, type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        // ---------- messages ----------

        internal static bool SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool any = false;
            if (!go.m_destroyed && go.activeInHierarchy)
                foreach (Component c in go.m_comps.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb == null || mb.m_destroyed) continue;
                    MethodInfo m = Pick(Methods(Info(mb), name), value);
                    if (m == null) continue;
                    any = true;
                    object r = Call(mb, m, value);
                    if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
                }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
            return any;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if ((object)mb.m_go == null || mb.m_destroyed || !mb.m_go.activeInHierarchy || mb.m_go.m_asset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = mb;
            co.m_root = routine;
            co.m_method = method;
            co.m_stack.Add(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack[co.m_stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); End(co); return; }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.RemoveAt(co.m_stack.Count - 1);
                    if (co.m_stack.Count == 0) { End(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.m_stack.Add((IEnumerator)y); continue; }
                co.m_wait = y;
                co.m_frame = y is WaitForFixedUpdate ? s_fixedCount : Time.frameCount;
                if (y is WaitForSeconds) co.m_until = Time.s_time + ((WaitForSeconds)y).m_seconds;
                return;
            }
        }

        // a coroutine that yielded this one goes on in the same frame, as in Unity
        static void End(Coroutine co)
        {
            co.m_done = true;
            foreach (Coroutine w in s_coroutines.ToArray())
                if (!w.m_done && w.m_wait == co) Advance(w);
        }

        internal enum Phase { Fixed, Update, EndOfFrame }

        static void Resume(Phase phase)
        {
            if (s_coroutines.Count == 0) return;
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { co.m_done = true; continue; }
                object w = co.m_wait;
                bool ready;
                if (w is WaitForFixedUpdate) ready = phase == Phase.Fixed && s_fixedCount > co.m_frame;
                else if (w is WaitForEndOfFrame) ready = phase == Phase.EndOfFrame;
                else if (phase != Phase.Update) ready = false;
                else if (w is WaitForSeconds) ready = Time.frameCount > co.m_frame && Time.s_time + Time.Epsilon >= co.m_until;
                else if (w is Coroutine) ready = ((Coroutine)w).m_done;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else ready = Time.frameCount > co.m_frame;
                if (ready) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_coroutines)
                if ((object)co.m_owner == (object)mb && which(co)) co.m_done = true;
        }

        // ---------- Invoke ----------

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            InvokeEntry e = new InvokeEntry();
            e.target = mb;
            e.method = method;
            e.time = Time.s_time + time;
            e.repeat = repeat;
            s_invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_invokes)
                if ((object)e.target == (object)mb && (method == null || e.method == method)) e.removed = true;
            s_invokes.RemoveAll(e => e.removed);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_invokes)
                if (!e.removed && (object)e.target == (object)mb && e.method == method) return true;
            return false;
        }

        static void RunInvokes()
        {
            if (s_invokes.Count == 0) return;
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.removed) continue;
                if (e.target.m_destroyed) { e.removed = true; continue; }
                if (Time.s_time + Time.Epsilon < e.time) continue;
                if (e.repeat > 0f) e.time += e.repeat;
                else e.removed = true;
                if (Pick(Methods(Info(e.target), e.method), null) == null) Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                else CallMethod(e.target, e.method, null, false);
            }
            s_invokes.RemoveAll(e => e.removed);
        }

        // ---------- Destroy ----------

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
        }

        static void RunDestroys(bool all)
        {
            if (s_destroyQueue.Count == 0) return;
            foreach (KeyValuePair<Object, double> kv in s_destroyQueue.ToArray())
            {
                if (!all && kv.Value > Time.s_time + Time.Epsilon) continue;
                s_destroyQueue.Remove(kv);
                DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                if (!go.m_asset && go.activeInHierarchy) Propagate(go, false);
                Transform t = go.m_transform;
                if ((object)t.m_parent != null) { t.m_parent.m_children.Remove(t); t.m_parent = null; }
                DestroyTree(go);
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null) EndBehaviour(mb, true);
                if ((object)c.m_go != null) c.m_go.m_comps.Remove(c);
                if (c is Collider) s_colliders.Remove((Collider)c);
                c.m_destroyed = true;
                return;
            }
            // Any other Object is only marked destroyed, with no OnDisable or OnDestroy, unlike
            // Unity, which sends those to a ScriptableObject it destroys.
            obj.m_destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb, bool disable)
        {
            if (disable) Deactivate(mb, true);
            StopCoroutines(mb, c => true);
            CancelInvoke(mb, null);
            if (mb.m_awoken) Call(mb, Info(mb).OnDestroy, null);
            mb.m_destroyed = true;
            s_behaviours.Remove(mb);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_comps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.m_destroyed) EndBehaviour(mb, false);
                if (c is Collider) s_colliders.Remove((Collider)c);
            }
            foreach (Transform t in go.m_transform.m_children.ToArray()) DestroyTree(t.m_go);
            foreach (Component c in go.m_comps) c.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        // ---------- Instantiate ----------

        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component) src = ((Component)original).m_go;
            if ((object)src == null)
            {
                // A plain MemberwiseClone: arrays, lists and class instances held in fields stay
                // shared with the original, and non-serialized fields keep their values, unlike
                // Unity, which copies such an object through serialization.
                Object copy = (Object)s_clone.Invoke(original, null);
                copy.m_instanceId = Object.NextId();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            s_suspend++;
            try
            {
                clone = CloneTree(src, map);
                clone.m_name = src.m_name + "(Clone)";
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyComponent((Component)kv.Key, (Component)kv.Value, map);
                Transform ct = clone.m_transform;
                if (pos != null) ct.position = pos.Value;
                if (rot != null) ct.rotation = rot.Value;
            }
            finally { s_suspend--; }
            if (clone.activeInHierarchy) Propagate(clone, true);
            object r;
            return original is Component && map.TryGetValue(original, out r) ? (Object)r : clone;
        }

        static readonly MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.m_name, false);
            map[src] = g;
            map[src.m_transform] = g.m_transform;
            g.m_activeSelf = src.m_activeSelf;
            g.layer = src.layer;
            g.tag = src.tag;
            g.m_placeholder = src.m_placeholder;
            Transform t = g.m_transform, st = src.m_transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            foreach (Component c in src.m_comps)
            {
                if (c is Transform || c.m_destroyed) continue;
                map[c] = CreateComponent(g, c.GetType());
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cg = CloneTree(child.m_go, map);
                cg.m_transform.m_parent = t;
                t.m_children.Add(cg.m_transform);
            }
            return g;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            foreach (FieldInfo f in CopiedFields(src.GetType()))
                f.SetValue(dst, Convert(f.GetValue(src), map, 0));
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        // what Unity would serialize (public or [SerializeField], of a serializable type); an engine component copies all its state
        static List<FieldInfo> CopiedFields(Type type)
        {
            List<FieldInfo> l;
            if (s_fields.TryGetValue(type, out l)) return l;
            l = new List<FieldInfo>();
            bool builtIn = type.Assembly == typeof(World).Assembly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!builtIn && (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType, 0))) continue;
                    l.Add(f);
                }
            s_fields[type] = l;
            return l;
        }

        internal static bool Serializable(Type t, int depth)
        {
            if (depth > 7) return false;
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType(), depth + 1);
            // A list of lists passes here, since only the element type is checked, unlike Unity,
            // which does not serialize nested lists or arrays of lists.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType) return t.Assembly == typeof(World).Assembly || (IsMarkedSerializable(t) && !t.IsGenericType && !t.Namespace.StartsWithOrdinal("System"));
            return IsMarkedSerializable(t) && !t.IsGenericType && !t.IsAbstract && !t.IsInterface && (t.Namespace == null || !t.Namespace.StartsWithOrdinal("System"));
        }

        static bool IsMarkedSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        static bool StartsWithOrdinal(this string s, string p) { return s != null && s.StartsWith(p, StringComparison.Ordinal); }

        static object Convert(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a [Serializable] class stays null in the copy, unlike Unity, whose
            // serializer gives such a field a fresh instance.
            if (v == null) return null;
            object r;
            if (v is Object) return map.TryGetValue(v, out r) ? r : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsArray)
            {
                Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Convert(a.GetValue(i), map, depth + 1), i);
                return b;
            }
            if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
                foreach (object o in a) b.Add(Convert(o, map, depth + 1));
                return b;
            }
            // A struct is returned as it is, so arrays, lists and Object references inside it stay
            // shared with the source and are not remapped to the clone, unlike Unity, which copies
            // a serializable struct field by field.
            if (t.IsValueType || depth > 7 || !Serializable(t, depth) || typeof(Delegate).IsAssignableFrom(t)) return v;
            // Two fields that refer to the same [Serializable] class object still share one copy
            // here, through map, unlike Unity's serializer, which gives each field its own copy.
            if (map.TryGetValue(v, out r)) return r;
            // a [Serializable] class: a fresh instance (its constructor sets what is not serialized), then its serialized fields
            object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = c;
            foreach (FieldInfo f in CopiedFields(t)) f.SetValue(c, Convert(f.GetValue(v), map, depth + 1));
            return c;
        }

        // ---------- the frame ----------

        static void ForEach(Func<ScriptInfo, MethodInfo> which)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_started || !mb.m_onEnabled) continue;
                MethodInfo m = which(Info(mb));
                if (m != null) Call(mb, m, null);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started || mb.m_destroyed || !mb.m_onEnabled || !mb.m_awoken) continue;
                    mb.m_started = true;
                    any = true;
                    object r = Call(mb, Info(mb).Start, null);
                    if (r is IEnumerator && mb.m_go.activeInHierarchy) StartCoroutine(mb, (IEnumerator)r, "Start");
                }
                if (!any) break;
            }
        }

        internal static void Step(float dt)
        {
            Time.s_frameCount++;
            Time.s_deltaTime = dt;
            Time.s_time += dt;
            WWW.FinishRequests();
            SceneManagement.SceneManager.Tick();
            // There is no cap like Unity's Time.maximumDeltaTime: a long frame runs every fixed
            // step that fits, for example dt 1 with a fixed step of 0.02 runs 50 FixedUpdate
            // passes in one frame.
            while (Time.s_fixedTime + Time.s_fixedDeltaTime <= Time.s_time + Time.Epsilon)
            {
                Time.s_fixedTime += Time.s_fixedDeltaTime;
                s_fixedCount++;
                Time.s_deltaTime = Time.s_fixedDeltaTime;
                Time.s_inFixed = true;
                ForEach(si => si.FixedUpdate);
                Physics.RunTriggers();
                Resume(Phase.Fixed);
                Time.s_inFixed = false;
            }
            Time.s_deltaTime = dt;
            RunStarts();
            ForEach(si => si.Update);
            RunInvokes();
            Resume(Phase.Update);
            ForEach(si => si.LateUpdate);
            Resume(Phase.EndOfFrame);
            // Unity finishes pending destroys after the update loop and before rendering, so
            // before WaitForEndOfFrame coroutines resume; here they run after the EndOfFrame
            // phase, so those coroutines still see objects destroyed this frame as live.
            RunDestroys(false);
            Input.s_keyDown = KeyCode.None;
        }

        internal static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_go.activeInHierarchy)
                {
                    MethodInfo m = Pick(Methods(Info(mb), message), value);
                    if (m != null) Call(mb, m, value);
                }
        }

        // destroys every live object (what is not kept over a scene load, unless all)
        internal static void DestroyScene(bool all)
        {
            foreach (GameObject go in Objects())
                if (!go.m_destroyed && (object)go.m_transform.m_parent == null && (all || !go.m_dontDestroy))
                    DestroyNow(go);
        }

        internal static void Suspend(bool on) { s_suspend += on ? 1 : -1; }

        internal static void Awaken(GameObject go) { if (go.activeInHierarchy) Propagate(go, true); }

        internal static void Clear()
        {
            // a script's OnDisable/OnDestroy may make new objects (a singleton asked for again): those go too
            for (int pass = 0; pass < 10 && Objects().Count > 0; pass++)
            {
                RunDestroys(true);
                DestroyScene(true);
            }
            foreach (GameObject go in Objects())
            {
                foreach (Component c in go.m_comps) c.m_destroyed = true;
                go.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_colliders.Clear();
            s_exceptions.Clear();
            s_suspend = 0;
            s_fixedCount = 0;
        }
    }
}
