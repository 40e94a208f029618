using System;
using System.IO;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The start as the host runs it (its scene table, the frame loop), and the singletons it rests on.
public class StartTests
{
    [Fact]
    public void TheGameRunsFromItsFirstSceneThroughLoadingToTheLoginScreen()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.Equal(Host.Scenes.First, Engine.ActiveScene);

            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
            Assert.True(GameWorld.Screen(EN_UI_TYPE.UILOGIN).transform.Find("Btn_QuickLogIn").gameObject.activeInHierarchy);
            Assert.True(GameWorld.Screen(EN_UI_TYPE.UILOGIN).transform.Find("Btn_NormalLogIn").gameObject.activeInHierarchy);
            // the settings and the language were read on the way
            Assert.Equal("http://127.0.0.1:" + servers.HttpPort, Define.LOGIN_URL);
            Assert.Equal("快速登录", Localization.Get("TEXT_UILOGINANDRE_02"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void APlayerRegistersOnTheLoginScreenAndArrivesInTheHallWithNameAndGold()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("hallplayer"));
            Assert.Equal("hallplayer", GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/name").GetComponent<UILabel>().text);
            Assert.Equal(Utils.FormartGoldNum(1000UL), GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/money/num").GetComponent<UILabel>().text);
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
