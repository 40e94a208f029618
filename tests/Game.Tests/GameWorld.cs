using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityStandIn;

// What the tests start from: a fresh frame loop reading the repository's Resources/, with the tables the
// loading screen registers and the UI root; frames pumped while the servers answer in real time.
static class GameWorld
{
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
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
        if (PrefabDefine.uiDic.Count == 0)
            PrefabDefine.Register();
        if (MusicDefine.uiDic.Count == 0)
            MusicDefine.Register();
        if (UIDefine.uiDic.Count == 0)
            UIDefine.Register();
        new GameObject(uiRootName).AddComponent<UIRoot>();
    }

    public static bool Pump(Func<bool> done, int milliseconds = 30000)
    {
        long end = Environment.TickCount64 + milliseconds;
        while (!done())
        {
            if (Environment.TickCount64 > end) return false;
            Engine.Step();
            Thread.Sleep(1);
        }
        return true;
    }

    // the text of the game's one-line pop, while it shows
    public static string PopText()
    {
        GameObject pop = MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.NORMALPOP);
        return pop != null && pop.activeInHierarchy ? pop.transform.Find("Label").GetComponent<UILabel>().text : null;
    }
}
