// Stand-in for the Unity engine: Application, Time (advanced by the frame loop's fixed step), Screen, SystemInfo, Input (the back key the driver presses, nothing else) and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
        internal static bool s_quitRequested;

        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string persistentDataPath { get { return s_persistentDataPath; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }

        // no process to end: the scripts hear OnApplicationQuit and the driver's QuitRequested turns true
        public static void Quit()
        {
            if (s_quitRequested) return;
            s_quitRequested = true;
            World.SendToAll("OnApplicationQuit", null);
        }
    }

    public static class Time
    {
        internal const double Epsilon = 1e-5;   // float steps summed: a wait of 0.1 s ends on the 5th frame of 0.02 s
        internal static double s_time, s_fixedTime;
        internal static float s_deltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixed;
        internal const float s_fixedDeltaTime = 0.02f;
        static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
        public static float deltaTime { get { return s_deltaTime; } }
        // wall-clock seconds since the process started (servers answer in real time, however fast frames are pumped)
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
        internal static int frameCount { get { return s_frameCount; } }

        internal static void Reset()
        {
            s_time = s_fixedTime = 0;
            s_deltaTime = 0f;
            s_frameCount = 0;
        }
    }

    public static class Screen
    {
        internal static int s_width = 1280, s_height = 720;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        // megabytes of memory this process may use
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        // there is no phone: the machine is the device, known by a hash of its name
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexStringLower(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))); }
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly Logger s_logger = new Logger();

        public static ILogger logger { get { return s_logger; } }

        static void Write(string prefix, object message)
        {
            if (s_logger.logEnabled) UnityStandIn.Engine.WriteLog(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        internal static void LogException(Exception e) { Write("[Exception] ", e); }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    // there is no device: nothing is pressed or touched but the key the driver presses for a frame, and the mouse
    // (the touch) stands where the driver's last touch went down
    public static class Input
    {
        internal static KeyCode s_keyDown;
        internal static Vector3 s_mouse;

        public static Vector3 mousePosition { get { return s_mouse; } }
        public static Touch GetTouch(int index) { return new Touch { position = s_mouse }; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == s_keyDown; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetButtonDown(string name) { return false; }
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97 }
}
