using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The start as the host runs it (its scene table, the frame loop), and the singletons it rests on.
public class StartTests
{
    [Fact]
    public void TheGameRunsFromItsFirstSceneThroughLoadingAndItsHotUpdateToTheLoginScreen()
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
            // the hot update fetched the stand-in's changed file, and the login screen the CDN's notice
            Assert.Contains("外挂", File.ReadAllText(HotFix.GetDataPath(FIX_TYPE.config) + "source/SensitiveWord.txt"));
            Assert.True(GameWorld.Pump(() => MonoSingleton<NetMgr>.Instance().AnnouceJson != null));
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

    // Boot: the CDN version file, asked of the host Define.CDN_URL_PRE names, comes through the proxy from the
    // stand-in and points the game at its servers; when it asks for an update, the notice shows before the game goes on
    [Fact]
    public void TheVersionFileFromTheStandInPointsTheGameAtItAndMayAskForAnUpdateFirst()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Start();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + servers.HttpPort);
            servers.UpdateType = 1;
            bool goneOn = false;
            Define.ReadDefineConfigAndSetting();
            MonoSingleton<ResourceMgr>.Instance().CheckVersion(() => goneOn = true);

            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UINOTICEVERSIONBOARD) != null));
            Assert.StartsWith("http://cdn.example/", ResourceMgr.ResourceVersionURL);
            Assert.Equal("http://127.0.0.1:" + servers.HttpPort, Define.LOGIN_URL);
            Assert.Equal("http://127.0.0.1:" + servers.HttpPort + "/source", Define.HOTFIX_WEB);
            Assert.False(goneOn);
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.UINOTICEVERSIONBOARD, "Frame/ContinueBt").gameObject);
            Assert.True(goneOn);
        }
    }

    // the harmless mistake: no version file to be had (a proxy that can't reach the CDN) gives the game's retries,
    // then its pop
    [Fact]
    public void AnUnreachableVersionFileIsAskedForAgainThenTheCheckFails()
    {
        TcpListener refusing = new TcpListener(IPAddress.Loopback, 0);
        refusing.Start();
        int asked = 0;
        Task.Run(() =>
        {
            try
            {
                while (true)
                    using (TcpClient client = refusing.AcceptTcpClient())
                    {
                        StreamReader request = new StreamReader(client.GetStream());
                        while (request.ReadLine() != "") { }
                        client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\n\r\n"));
                        Interlocked.Increment(ref asked);
                    }
            }
            catch (Exception) { }
        });
        try
        {
            GameWorld.Start();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)refusing.LocalEndpoint).Port);
            Define.ReadDefineConfigAndSetting();
            MonoSingleton<ResourceMgr>.Instance().CheckVersion(null);

            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(6, asked);
            Assert.Equal(Localization.Get("TEXT_CHECK_VERSION_FAIL"), GameWorld.Child(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText").GetComponent<UILabel>().text);
        }
        finally
        {
            refusing.Stop();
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
