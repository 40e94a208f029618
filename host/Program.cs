// The start: does Unity's part and no more. It registers the scene table, loads the first
// scene, runs the frame loop and reads typed commands from standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityStandIn;

namespace Host
{
    // the scenes of the game: each holds the UI root with its camera and the scene's own script
    public static class Scenes
    {
        public const string First = "Init";

        public static void Register()
        {
            Engine.RegisterScene(First, Scene(typeof(UIInitView)));
            Engine.RegisterScene("Loading", Scene(typeof(UILoadingView)));
            Engine.RegisterScene("Login", Scene(typeof(UILoginView)));
            Engine.RegisterScene("MainMenu", Scene(typeof(UIMainScene)));
            // the fishing scene: its UI is laid out in pixels (UI Root scaled as NGUI's UIRoot scales it), its own
            // camera sees the sea 3.6 units high, the background lies under it
            var fishing = new System.Collections.Generic.List<SceneObject>(Scene(typeof(UIFishScene), 2f / 720f, null));
            fishing.Add(new SceneObject("MainCamera", typeof(Camera)) { Tag = "MainCamera", Scale = new Vector3(3.6f, 3.6f, 1f) });
            fishing.Add(new SceneObject("BGs"));
            Engine.RegisterScene("FishGame", fishing.ToArray());
            Engine.RegisterScene("MajorGame", Scene(typeof(UIMajorScene)));
            // the pop game's board is laid out in pixels too
            Engine.RegisterScene("PopGame", Scene(typeof(UIPopScene), 2f / 720f));
        }

        // the stand-in's camera sees its local -1..1 in height: under a scaled UI Root it is scaled back
        static SceneObject[] Scene(Type script, float uiScale = 1f, string cameraTag = "MainCamera")
        {
            return new[]
            {
                new SceneObject("UI Root", typeof(UIRoot), typeof(UIPanel)) { Scale = Vector3.one * uiScale },
                new SceneObject("UI Root/Camera", typeof(Camera), typeof(UICamera)) { Tag = cameraTag, Scale = Vector3.one / uiScale },
                new SceneObject("UI Root/" + script.Name, script),
            };
        }
    }

    public static class Program
    {
        static int s_exceptionsShown;
        static double s_gameSeconds;

        public static int Main(string[] args)
        {
            // started from the repository root (see README)
            Engine.ResourcesPath = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FishGame");
            Directory.CreateDirectory(data);
            Engine.PersistentDataPath = data;
            Scenes.Register();
            Engine.LoadScene(Scenes.First);

            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Console.WriteLine("commands: tree | click <path> | tap <x> <y> | press <x> <y> or <path> | drag <x> <y> | release | type <path> <text> | wait <seconds> | back | pause <seconds> | quit");
            var clock = Stopwatch.StartNew();
            while (!Engine.QuitRequested)
            {
                string command;
                if (commands.TryTake(out command))
                {
                    if (!Run(command, clock)) break;
                    continue;
                }
                if (commands.IsCompleted) break;
                Frame(clock);
            }
            return 0;
        }

        // one frame, paced to real time so that the servers' answers arrive as they would
        static void Frame(Stopwatch clock)
        {
            Engine.Step();
            ShowExceptions();
            s_gameSeconds += Engine.FrameTime;
            double ahead = s_gameSeconds - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }

        static void ShowExceptions()
        {
            var list = Engine.Exceptions;
            for (; s_exceptionsShown < list.Count; s_exceptionsShown++)
                Console.Error.WriteLine("exception: " + list[s_exceptionsShown]);
        }

        static bool Run(string line, Stopwatch clock)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "quit":
                    return false;
                case "tree":
                    var text = new StringBuilder();
                    foreach (GameObject go in Engine.Roots()) Print(go.transform, 0, text);
                    Console.Write(text);
                    break;
                case "wait":
                    double seconds;
                    if (!double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    {
                        Console.WriteLine("wait <seconds>");
                        break;
                    }
                    int frames = (int)Math.Ceiling(seconds / Engine.FrameTime);
                    for (int i = 0; i < frames && !Engine.QuitRequested; i++) Frame(clock);
                    break;
                case "click":
                    GameObject target = Find(rest);
                    if (target == null) Console.WriteLine("no active object " + rest);
                    else UICamera.Click(target);
                    break;
                case "tap":
                case "press":
                    // a touch at a screen point (pixels from the bottom left): the UI object under it gets it
                    // or press <path>: that object held down until release
                    Vector2 point;
                    GameObject held;
                    if (words[0] == "press" && !ScreenPoint(rest, out point) && (held = Find(rest)) != null) UICamera.Press(held);
                    else if (!ScreenPoint(rest, out point)) Console.WriteLine(words[0] + " <x> <y>");
                    else if (!UICamera.Press(point)) Console.WriteLine("nothing to touch at " + rest);
                    else if (words[0] == "tap") UICamera.Release();
                    break;
                case "drag":
                    // the held touch moves to a screen point: what it comes onto is dragged over
                    Vector2 to;
                    if (!ScreenPoint(rest, out to)) Console.WriteLine("drag <x> <y>");
                    else if (!UICamera.Move(to)) Console.WriteLine("no touch held");
                    break;
                case "release":
                    UICamera.Release();
                    break;
                case "type":
                    // the path is the longest start of the line that names an active object (paths may hold spaces)
                    GameObject field = null;
                    int split = rest.Length;
                    while (split > 0 && (field = Find(rest.Substring(0, split))) == null)
                        split = rest.LastIndexOf(' ', split - 1);
                    if (field == null) Console.WriteLine("no active object at " + rest);
                    else field.GetComponent<UIInput>().value = split + 1 < rest.Length ? rest.Substring(split + 1) : "";
                    break;
                case "back":
                    Engine.PressKey(KeyCode.Escape);
                    Frame(clock);
                    break;
                case "pause":
                    // the app in the background that long: no frames, then back in front
                    double away;
                    if (!double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out away))
                    {
                        Console.WriteLine("pause <seconds>");
                        break;
                    }
                    Engine.Pause(true);
                    Thread.Sleep(TimeSpan.FromSeconds(away));
                    s_gameSeconds += away;
                    Engine.Pause(false);
                    break;
                default:
                    Console.WriteLine("commands: tree | click <path> | tap <x> <y> | press <x> <y> or <path> | drag <x> <y> | release | type <path> <text> | wait <seconds> | back | pause <seconds> | quit");
                    break;
            }
            return true;
        }

        // where a thing that touches or is touched (fish, bullet, touch area) is on the screen, in pixels as tap takes them
        static string Where(Transform t)
        {
            Camera ui = UICamera.mainCamera;
            Camera cam = ui != null && t.root == ui.transform.root ? ui : Camera.main;
            Vector3 p = cam != null ? cam.WorldToScreenPoint(t.position) : t.position;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0}, {1:0})", p.x, p.y);
        }

        static bool ScreenPoint(string text, out Vector2 point)
        {
            string[] xy = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x = 0f, y = 0f;
            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            bool ok = xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float, invariant, out x)
                && float.TryParse(xy[1], System.Globalization.NumberStyles.Float, invariant, out y);
            point = new Vector2(x, y);
            return ok;
        }

        // an active object by its path from a root, without making placeholder children
        static GameObject Find(string path)
        {
            string[] names = path.Trim().Split('/');
            foreach (GameObject go in Engine.Roots())
            {
                if (go.name != names[0] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                {
                    Transform next = null;
                    for (int c = 0; c < t.childCount && next == null; c++)
                    {
                        Transform child = t.GetChild(c);
                        if (child.name == names[i] && child.gameObject.activeInHierarchy) next = child;
                    }
                    t = next;
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static void Print(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            text.Append(' ', depth * 2).Append(t.name);
            // looked up among the components it has: GetComponent would add one to a placeholder
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (c is UILabel) text.Append("  label \"").Append(((UILabel)c).text.Replace("\n", "\\n")).Append('"');
                else if (c is UISprite && !string.IsNullOrEmpty(((UISprite)c).spriteName)) text.Append("  sprite ").Append(((UISprite)c).spriteName);
                else if (c is UIInput) text.Append("  input \"").Append(((UIInput)c).value).Append('"');
                else if (c is UIToggle) text.Append("  toggle ").Append(((UIToggle)c).value ? "on" : "off");
                else if (c is UIProgressBar) text.Append("  value ").Append(((UIProgressBar)c).value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                else if (c is Collider && ((Collider)c).enabled) text.Append("  at ").Append(Where(t));
            }
            text.Append('\n');
            for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, text);
        }
    }
}
