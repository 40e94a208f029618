using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using FrameWork;
using UnityEngine;
using UnityStandIn;

// What the tests start from: a fresh frame loop reading the repository's Resources/, with the tables the
// loading screen registers and the UI root; or the start as the host runs it, against the servers' stand-in,
// up to a registered player in the hall. Frames are pumped while the servers answer in real time.
static class GameWorld
{
    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time; two levels up from
    /// tests/Game.Tests is the repository root.
    /// </summary>
    static string RepoPath([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    public static readonly string ResourcesPath = Path.Combine(RepoPath(), "Resources");

    public static void Start(string uiRootName = "UI Root")
    {
        Engine.Reset();
        Engine.Log = null;
        Engine.ResourcesPath = ResourcesPath;
        // A new directory each start, so nothing saved by an earlier test is read back.
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
        Environment.SetEnvironmentVariable("http_proxy", null);
        ForgetTheLastRun();
        // The tables stay filled across starts in one process, and Boot empties them, so they are
        // registered again only when empty.
        if (PrefabDefine.uiDic.Count == 0)
            PrefabDefine.Register();
        if (MusicDefine.uiDic.Count == 0)
            MusicDefine.Register();
        if (UIDefine.uiDic.Count == 0)
            UIDefine.Register();
        new GameObject(uiRootName).AddComponent<UIRoot>();
    }

    // the start as the README runs it: the game's web requests go through the servers' stand-in, its http_proxy
    public static void Boot(Servers.GameServers servers)
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + servers.HttpPort);
        Engine.Reset();
        Engine.Log = null;
        Engine.ResourcesPath = ResourcesPath;
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests-start").FullName;
        // the start registers these tables once a process: a second start in this one begins without them
        PrefabDefine.uiDic.Clear();
        MusicDefine.uiDic.Clear();
        UIDefine.uiDic.Clear();
        ForgetTheLastRun();
        Host.Scenes.Register();
        Engine.LoadScene(Host.Scenes.First);
    }

    // what the game works out once a run: the hot-fix checks of each type, the build type; and a room the last
    // test sat in (the room kind stays while playing)
    static void ForgetTheLastRun()
    {
        Singleton<GameMgr>.Instance().IsPlaying = false;
        // These are private fields read by reflection: if one is renamed, GetField returns null
        // and this throws.
        const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        foreach (string once in new[] { "checkFixOver", "alreadyCheckThisTime" })
            ((System.Collections.IDictionary)typeof(HotFix).GetField(once, Static).GetValue(null)).Clear();
        // Setting None makes the game work out the build type again.
        typeof(Define).GetField("_VERSION_TYPE", Static).SetValue(null, VersionType.None);
    }

    // the screen of that type while it shows
    public static GameObject Screen(EN_UI_TYPE type)
    {
        GameObject go = MonoSingleton<UIMgr>.Instance().GetLoad(type);
        // GetLoad can return a screen kept loaded but hidden; only one active in the hierarchy
        // counts as showing.
        return go != null && go.activeInHierarchy ? go : null;
    }

    public static Transform Child(EN_UI_TYPE screen, string path)
    {
        return Screen(screen).transform.Find(path);
    }

    // after Boot: registers an account on the login screen, as a player taps it, and waits for the hall
    // (everyFrame looks on while the hall's scene loads)
    public static bool EnterHall(string account, Action everyFrame = null)
    {
        // Each step returns false on a timeout, so the caller's assert fails instead of the run
        // hanging.
        if (!Pump(() => Engine.ActiveScene == "Login" && Screen(EN_UI_TYPE.UILOGIN) != null)) return false;
        UICamera.Click(Child(EN_UI_TYPE.UILOGIN, "Toggle_Agreement").gameObject);
        UICamera.Click(Child(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn").gameObject);
        // One frame so the screen the tap opens exists before its inputs are filled.
        Engine.Step();
        Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/AccountLabel").GetComponent<UIInput>().value = account;
        Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/PassWordLabel").GetComponent<UIInput>().value = "secret01";
        UICamera.Click(Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/Btn_Register").gameObject);
        if (!Pump(() => Screen(EN_UI_TYPE.UIUSERAGREEMENT) != null)) return false;
        UICamera.Click(Child(EN_UI_TYPE.UIUSERAGREEMENT, "m_tfMainView/m_btnConfirm").gameObject);
        if (!Pump(() => { everyFrame?.Invoke(); return Engine.ActiveScene == "MainMenu" && Screen(EN_UI_TYPE.MAINVIEW) != null; })) return false;
        // A tenth of a second lets the hall's screens send their opening requests first; otherwise
        // Answered could hold before any was sent.
        Engine.RunSeconds(0.1f);
        return Pump(Answered);
    }

    // the requests the screens sent as they opened have their answers: a tap that sends one of them again before
    // then is dropped, as the game drops a request still waiting for its answer
    public static bool Answered()
    {
        // m_pending is read by reflection; an empty collection means no request is waiting for its
        // answer.
        System.Reflection.FieldInfo pending = typeof(Net).GetField("m_pending", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        return ((System.Collections.ICollection)pending.GetValue(MonoSingleton<Net>.Instance())).Count == 0;
    }

    // after EnterHall: the regular kind, then the first room of its list, up to the seated room
    public static bool EnterRegularRoom()
    {
        UICamera.Click(Child(EN_UI_TYPE.MAINVIEW, "Rooms/1003").gameObject);
        if (!Pump(() => Screen(EN_UI_TYPE.REGULARROOMLIST) != null)) return false;
        Engine.Step();
        UICamera.Click(Child(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1010").gameObject);
        if (!Pump(() => Engine.ActiveScene == "FishGame" && Screen(EN_UI_TYPE.REGULARROOM) != null)) return false;
        Engine.RunSeconds(0.6f);
        return Pump(Answered);
    }

    public static bool Pump(Func<bool> done, int milliseconds = 30000)
    {
        // The limit is in real milliseconds, not game time: 30000 is 30 seconds of wall clock.
        long end = Environment.TickCount64 + milliseconds;
        while (!done())
        {
            if (Environment.TickCount64 > end) return false;
            Engine.Step();
            // The short sleep gives the servers' threads time to answer between frames.
            Thread.Sleep(1);
        }
        return true;
    }

    // frames at the pace of real time, as the host runs them, until done: what the servers' stand-in times (the fish
    // of its sea, which a faster game would see swim out long before the next comes in) keeps step with the game
    public static bool RealTime(Func<bool> done, int milliseconds = 30000)
    {
        long end = Environment.TickCount64 + milliseconds;
        while (!done())
        {
            if (Environment.TickCount64 > end) return false;
            Engine.Step();
            // One frame's length of real time per step: with a FrameTime of 0.02, that is 20 ms.
            Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
        return true;
    }

    // a request the servers' stand-in answers in turn after what the game sent before it: once it is answered, what those
    // pushed back (a kill's chips) is in
    public static bool RoundTrip()
    {
        bool answered = false;
        // If Request returns false, nothing was sent, so there is no waiting and the result is
        // false.
        return MonoSingleton<Net>.Instance().Request("gameFrame.skillHandler.getSkillInfo", new SimpleJson.JsonObject(), res => answered = true,
            false, true, "RoundTrip") && RealTime(() => answered);
    }

    // the text of the game's one-line pop, while it shows
    public static string PopText()
    {
        GameObject pop = MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.NORMALPOP);
        return pop != null && pop.activeInHierarchy ? pop.transform.Find("Label").GetComponent<UILabel>().text : null;
    }
}
