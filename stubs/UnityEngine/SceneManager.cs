// Stand-in for the Unity engine: SceneManager over a scene table the host registers (name -> root objects and scripts).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;

        public string name { get { return m_name; } }

        /// <summary>
        /// Unity's Scene.GetRootGameObjects is public and lists only that scene's roots; this one
        /// is internal and returns every live root object, including objects kept over a scene
        /// load, whatever Scene value it is called on.
        /// </summary>
        internal GameObject[] GetRootGameObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in World.Objects()) if ((object)go.m_transform.m_parent == null) l.Add(go);
            return l.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, SceneObject[]>> s_table = new List<KeyValuePair<string, SceneObject[]>>();
        static Scene s_active;
        internal static AsyncOperation s_loading;
        static string s_loadingName;

        public static Scene GetActiveScene() { return s_active; }

        static int IndexOf(string name)
        {
            for (int i = 0; i < s_table.Count; i++) if (s_table[i].Key == name) return i;
            return -1;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (IndexOf(sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            s_loading = new AsyncOperation();
            s_loadingName = sceneName;
            return s_loading;
        }

        // once a frame: progress 0.3, 0.6, 0.9, then activation when allowed
        internal static void Tick()
        {
            AsyncOperation op = s_loading;
            if (op == null) return;
            // Unity's progress follows the real load, so it does not move in fixed steps; here it
            // goes 0.3, 0.6, 0.9 on successive frames, so a load takes at least four frame steps,
            // whatever the scene holds.
            if (op.m_progress < 0.9f) { op.m_progress = Math.Min(0.9f, op.m_progress + 0.3f); return; }
            if (!op.m_allowSceneActivation) return;
            s_loading = null;
            Activate(s_loadingName);
            op.Finish();
        }

        internal static void Activate(string name)
        {
            int index = IndexOf(name);
            World.DestroyScene(false);
            s_active = new Scene();
            s_active.m_name = name;
            List<GameObject> made = new List<GameObject>();
            World.Suspend(true);
            try
            {
                foreach (SceneObject so in s_table[index].Value)
                {
                    string[] segs = so.Path.Split('/');
                    GameObject go = null;
                    foreach (GameObject r in made)
                        if (r.m_name == segs[0]) { go = r; break; }
                    if ((object)go == null)
                    {
                        go = new GameObject(segs[0], false);
                        made.Add(go);
                    }
                    go.m_placeholder = true;       // scene objects make missing children and components on demand
                    for (int i = 1; i < segs.Length; i++)
                    {
                        Transform t = null;
                        foreach (Transform c in go.m_transform.m_children) if (c.m_go.m_name == segs[i]) { t = c; break; }
                        if ((object)t == null)
                        {
                            GameObject g = new GameObject(segs[i], false);
                            g.m_transform.m_parent = go.m_transform;
                            go.m_transform.m_children.Add(g.m_transform);
                            t = g.m_transform;
                        }
                        go = t.m_go;
                        go.m_placeholder = true;
                    }
                    if (so.Tag != null) go.tag = so.Tag;
                    go.m_transform.localScale = so.Scale;
                    foreach (Type t in so.Scripts) World.AddComponent(go, t, false);
                }
            }
            finally { World.Suspend(false); }
            foreach (GameObject r in made) World.Awaken(r);
        }

        internal static void Reset()
        {
            s_table.Clear();
            s_active = new Scene();
            s_loading = null;
            s_loadingName = null;
        }
    }
}
