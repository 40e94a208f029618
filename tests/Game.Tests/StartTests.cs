using System;
using System.IO;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The start as the host runs it (its scene table, the frame loop), and the singletons it rests on.
public class StartTests : IDisposable
{
    // the settings go back to the repository's, for the tests that read them after these
    public void Dispose()
    {
        Engine.ResourcesPath = GameWorld.ResourcesPath;
        Singleton<DefineReader>.Instance().Load();
    }

    // a copy of Resources/ whose settings point at the servers' stand-in on its free port
    static void Boot(Servers.GameServers servers)
    {
        string resources = Directory.CreateTempSubdirectory("game-tests-start").FullName;
        foreach (string file in Directory.GetFiles(GameWorld.ResourcesPath, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(resources, Path.GetRelativePath(GameWorld.ResourcesPath, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string config = Path.Combine(resources, "DefineConfig.txt");
        File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8700", "127.0.0.1:" + servers.HttpPort));

        Engine.Reset();
        Engine.Log = null;
        Engine.ResourcesPath = resources;
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests-start-data").FullName;
        Singleton<DefineReader>.Instance().Load();
        // the start registers these tables once a process: a second start in this one begins without them
        PrefabDefine.uiDic.Clear();
        MusicDefine.uiDic.Clear();
        UIDefine.uiDic.Clear();
        Host.Scenes.Register();
        Engine.LoadScene(Host.Scenes.First);
    }

    static GameObject Screen(EN_UI_TYPE type)
    {
        GameObject go = MonoSingleton<UIMgr>.Instance().GetLoad(type);
        return go != null && go.activeInHierarchy ? go : null;
    }

    [Fact]
    public void TheGameRunsFromItsFirstSceneThroughLoadingToTheLoginScreen()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Boot(servers);
            Assert.Equal(Host.Scenes.First, Engine.ActiveScene);

            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && Screen(EN_UI_TYPE.UILOGIN) != null));
            Assert.True(Screen(EN_UI_TYPE.UILOGIN).transform.Find("Btn_QuickLogIn").gameObject.activeInHierarchy);
            Assert.True(Screen(EN_UI_TYPE.UILOGIN).transform.Find("Btn_NormalLogIn").gameObject.activeInHierarchy);
            // the settings and the language were read on the way
            Assert.Equal("http://127.0.0.1:" + servers.HttpPort, Define.LOGIN_URL);
            Assert.Equal("快速登录", Localization.Get("TEXT_UILOGINANDRE_02"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    static Transform Child(EN_UI_TYPE screen, string path)
    {
        return Screen(screen).transform.Find(path);
    }

    [Fact]
    public void APlayerRegistersOnTheLoginScreenAndArrivesInTheHallWithNameAndGold()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Boot(servers);
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && Screen(EN_UI_TYPE.UILOGIN) != null));

            UICamera.Click(Child(EN_UI_TYPE.UILOGIN, "Toggle_Agreement").gameObject);
            UICamera.Click(Child(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn").gameObject);
            Engine.Step();
            Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/AccountLabel").GetComponent<UIInput>().value = "hallplayer";
            Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/PassWordLabel").GetComponent<UIInput>().value = "secret01";
            UICamera.Click(Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/Btn_Register").gameObject);
            Engine.Step();
            UICamera.Click(Child(EN_UI_TYPE.UIUSERAGREEMENT, "m_btnConfirm").gameObject);

            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && Screen(EN_UI_TYPE.MAINVIEW) != null));
            Engine.RunSeconds(0.1f);
            Assert.Equal("hallplayer", Child(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/name").GetComponent<UILabel>().text);
            Assert.Equal(Utils.FormartGoldNum(1000UL), Child(EN_UI_TYPE.MAINVIEW, "Top/money/num").GetComponent<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AMonoSingletonIsMadeOnceAndOutlivesTheSceneChange()
    {
        Engine.Reset();
        Engine.Log = null;
        Engine.RegisterScene("A");
        Engine.RegisterScene("B");
        Engine.LoadScene("A");

        SceneLoadManager loader = MonoSingleton<SceneLoadManager>.Instance();
        Assert.Same(loader, MonoSingleton<SceneLoadManager>.Instance());
        Assert.Single(Array.FindAll(Engine.Roots(), go => go.name == typeof(SceneLoadManager).ToString()));

        bool entered = false;
        Assert.True(loader.LoadSceneRightNow("B", () => entered = true, false));
        Assert.True(Engine.RunUntil(() => entered, 5f));
        Assert.Equal("B", Engine.ActiveScene);
        Assert.True(loader != null);
        Assert.Same(loader, MonoSingleton<SceneLoadManager>.Instance());
        // already there: refused
        Assert.False(loader.LoadSceneRightNow("B", null, false));
    }
}
