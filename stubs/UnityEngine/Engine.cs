// Stand-in for the Unity engine: its driver for the host and the tests (folders, scene table, frame stepping, reset); not a Unity API.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    // one object of a registered scene: "Root" or "Root/Child", with the scripts added to it in order
    public sealed class SceneObject
    {
        public SceneObject(string path, params Type[] scripts)
        {
            Path = path;
            Scripts = scripts;
        }

        public string Path { get; private set; }
        public Type[] Scripts { get; private set; }
        public string Tag { get; set; }                   // e.g. "MainCamera" for Camera.main
        public Vector3 Scale { get; set; } = Vector3.one;  // e.g. a camera's: it sees its local -1..1 in height
    }

    public static class Engine
    {
        internal static string s_resourcesPath = "Resources";
        static readonly object s_logLock = new object();

        // folder that Resources.Load reads (the repository's Resources/)
        public static string ResourcesPath
        {
            get { return s_resourcesPath; }
            set { s_resourcesPath = value; UnityEngine.Resources.Reset(); }
        }

        // Application.persistentDataPath; PlayerPrefs are (re)read from PlayerPrefs.json there
        public static string PersistentDataPath
        {
            get { return Application.s_persistentDataPath; }
            set { Application.s_persistentDataPath = value; PlayerPrefs.Reload(); }
        }

        // game seconds a frame lasts (Time.deltaTime); FixedUpdate runs every 0.02 s
        public static float FrameTime { get; } = 0.02f;

        // where Debug.Log goes (default: standard output); null silences it
        public static Action<string> Log { get; set; } = Console.WriteLine;

        internal static void WriteLog(string s)
        {
            Action<string> log = Log;
            if (log == null) return;
            lock (s_logLock) log(s);
        }

        // exceptions thrown by scripts (Unity logs them and goes on; so does the loop, keeping them here)
        public static IReadOnlyList<Exception> Exceptions { get { return World.s_exceptions; } }

        // set once the game calls Application.Quit
        public static bool QuitRequested { get { return Application.s_quitRequested; } }

        public static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

        public static void RegisterScene(string name, params SceneObject[] objects)
        {
            SceneManager.s_table.RemoveAll(kv => kv.Key == name);
            SceneManager.s_table.Add(new KeyValuePair<string, SceneObject[]>(name, objects));
        }

        // loads a registered scene at once (the first scene): Awake/OnEnable run now, Start on the next frame
        public static void LoadScene(string name)
        {
            if (SceneManager.s_table.FindIndex(kv => kv.Key == name) < 0) throw new ArgumentException("scene not registered: " + name);
            SceneManager.Activate(name);
        }

        // the live root objects, in creation order (for printing the tree)
        public static GameObject[] Roots() { return SceneManager.GetActiveScene().GetRootGameObjects(); }

        public static void Step() { World.Step(FrameTime); }

        // a key held down for the next frame (a phone's back key is Escape)
        public static void PressKey(KeyCode key) { Input.s_keyDown = key; }

        // where the mouse (the touch) last went down on the screen, in pixels: Input.mousePosition
        public static void Point(Vector3 screen) { Input.s_mouse = screen; }

        // the app goes to the background (true) or comes back (false): the scripts hear OnApplicationPause
        public static void Pause(bool paused) { World.SendToAll("OnApplicationPause", paused); }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            Step(frames);
        }

        // steps frames until the condition holds (checked before each frame); false after timeout game seconds
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 60f)
        {
            int frames = (int)Math.Ceiling(timeoutSeconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        // back to a fresh start: every object destroyed (OnDisable/OnDestroy run), scenes and caches
        // cleared, time at 0, Random reseeded, PlayerPrefs read again from the persistent folder
        public static void Reset()
        {
            World.Clear();
            SceneManager.Reset();
            UnityEngine.Resources.Reset();
            UnityEngine.WWW.Clear();
            UnityEngine.Physics.Reset();
            UnityEngine.Random.Reset();
            Time.Reset();
            Application.s_quitRequested = false;
            PlayerPrefs.Reload();
        }
    }
}
