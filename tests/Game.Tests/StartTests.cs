using System;
using System.IO;
using System.Linq;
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
        // A listener on port 0 takes a free loopback port and answers every request with a 502, so
        // the game sees a proxy that can't reach the CDN.
        TcpListener refusing = new TcpListener(IPAddress.Loopback, 0);
        refusing.Start();
        int asked = 0;
        Task.Run(() =>
        {
            // refusing.Stop() in the finally makes AcceptTcpClient throw, which ends this loop
            // through the empty catch.
            try
            {
                while (true)
                    using (TcpClient client = refusing.AcceptTcpClient())
                    {
                        StreamReader request = new StreamReader(client.GetStream());
                        // the version file's (a web request an earlier test left may come through the proxy too)
                        bool version = request.ReadLine().Contains("/version/version.txt");
                        // The request's headers are read up to the blank line that ends them, so
                        // the answer goes out only after the whole request is in.
                        while (request.ReadLine() != "") { }
                        // counted before the answer, which the game may act on at once
                        if (version)
                            Interlocked.Increment(ref asked);
                        // Content-Length 0 gives the game a complete answer with no body to wait
                        // for.
                        client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\n\r\n"));
                    }
            }
            catch (Exception) { }
        });
        try
        {
            GameWorld.Start();
            // This is set after GameWorld.Start and before the settings are read and the check
            // begins, so the version request goes through this listener.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)refusing.LocalEndpoint).Port);
            Define.ReadDefineConfigAndSetting();
            MonoSingleton<ResourceMgr>.Instance().CheckVersion(null);

            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ONEBUTTONPOP) != null));
            // Six asks in all before the pop. Each is counted before its 502 goes out, so the
            // count is whole once the pop shows.
            Assert.Equal(6, asked);
            Assert.Equal(Localization.Get("TEXT_CHECK_VERSION_FAIL"), GameWorld.Child(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText").GetComponent<UILabel>().text);
        }
        finally
        {
            refusing.Stop();
        }
    }

    // the scene change after the login: the loading bar runs while the hall's scene loads, then goes
    [Fact]
    public void ASceneChangeShowsTheLoadingBarAndLandsInTheNewScene()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            float shown = 0;
            // The bar may be gone by the time EnterHall returns, so its highest value is caught on
            // the frames along the way.
            Assert.True(GameWorld.EnterHall("sceneplayer", () =>
            {
                GameObject bar = GameWorld.Screen(EN_UI_TYPE.LOADSCENE);
                if (bar != null)
                    shown = Math.Max(shown, bar.transform.Find("LoadingPress").GetComponent<UISlider>().value);
            }));
            Assert.True(shown > 0.5f);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.LOADSCENE) == null));
            Assert.Equal(EN_SCENE_TYPE.HALL, Singleton<GameMgr>.Instance().CurScene);
            Assert.Empty(Engine.Exceptions);
        }
    }

    /// <summary>
    /// One frame after the press, so the game has handled the key before the next assert.
    /// </summary>
    static void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
    }

    static string TwoButtonPopText()
    {
        return GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg").GetComponent<UILabel>().text;
    }

    // the back key: on the login screen it asks to quit the game; in the hall it closes the top screen, then asks
    // to log out; while the loading bar or that pop shows it does nothing
    [Fact]
    public void TheBackKeyClosesTheTopScreenAndInTheHallAsksToLogOut()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            // past the tomorrow gift's days: while it waits, logging out shows it first
            servers.PlayerDays = 3;
            GameWorld.Boot(servers);
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
            Back();
            Assert.Equal(Localization.Get("TEXT_LEAVE_GAME"), TwoButtonPopText());
            // The quit pop is dismissed so the login can go on.
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Cancel").gameObject);

            // pressed as the hall shows under the loading bar (which may be gone once the hall's requests are answered)
            bool pressed = false;
            Assert.True(GameWorld.EnterHall("backplayer", () =>
            {
                // One press only, at a frame where the hall and the loading bar both show. The
                // novice award still showing and no pop afterwards show that the press did
                // nothing.
                if (!pressed && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null && GameWorld.Screen(EN_UI_TYPE.LOADSCENE) != null)
                {
                    pressed = true;
                    Back();
                }
            }));
            Assert.True(pressed);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.LOADSCENE) == null));
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UINOVICEAWARD));
            Back();
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UINOVICEAWARD) == null));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.TWOBUTTONPOPVIEW));
            // The award was the top screen. With it closed, the next back asks to log out.
            Back();
            Assert.Equal(Localization.Get("TEXT_LOGOUT"), TwoButtonPopText());
            // While the log-out pop shows, back does nothing: the pop stays and the scene is still
            // the hall's.
            Back();
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.TWOBUTTONPOPVIEW));
            Assert.Equal("MainMenu", Engine.ActiveScene);
        }
    }

    // a lost connection (Main hands it to Net.Reconnect): the reconnect view shows while the game connects again,
    // and the stand-in taking its token back, the view closes with the player still in the hall; in a room, the
    // game asks for the room it was in and the player is back at the same table, with its gold and the fish
    [Fact]
    public void AfterALostConnectionTheGameReconnectsBehindItsViewAndThePlayerStaysInTheHallOrAtItsTable()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            servers.PlayerLevel = 6;
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("reconnectplayer"));
            MonoSingleton<Net>.Instance().Reconnect();
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.RECONNECTINGTIP));

            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.RECONNECTINGTIP) == null));
            Assert.Equal(GameStatus.GameStatus_Reconnected, MonoSingleton<Main>.Instance().GameStatus);
            Assert.Equal("MainMenu", Engine.ActiveScene);

            GameMgr gameMgr = Singleton<GameMgr>.Instance();
            Assert.True(GameWorld.EnterRegularRoom());
            Assert.True(GameWorld.Pump(() => FishPoolMngr.Instance().Fish_ID_Dictionary.Count > 0));
            // Taken before the reconnect so the table can be compared after it.
            int table = gameMgr.TableId;
            MonoSingleton<Net>.Instance().Reconnect();
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.RECONNECTINGTIP));

            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.RECONNECTINGTIP) == null));
            Assert.Equal("FishGame", Engine.ActiveScene);
            Assert.True(gameMgr.IsPlaying);
            Assert.Equal(table, gameMgr.TableId);
            Assert.Equal("1000", GameObject.Find("UI Root/RegularRoom(Clone)/Players/Player_0/m_PlayerInfo/money").GetComponent<UILabel>().text);
            // the table's fish come on after the ones the player saw
            int seen = FishPoolMngr.Instance().Fish_ID_Dictionary.Keys.Max();
            Assert.True(GameWorld.Pump(() => FishPoolMngr.Instance().Fish_ID_Dictionary.Keys.Any(id => id > seen)));
            Assert.Empty(Engine.Exceptions);
            // The room is left before the prize match part, which starts again from the hall's
            // scene.
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);

            // at a prize match's table, the same table and round: its score goes on
            MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow("MainMenu");
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null));
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1002").gameObject);
            Assert.True(GameWorld.Pump(() => PrizeMatchTests.Shown("UI Root/AwardSelectRoom(Clone)/ListBg/UIGrid/3101")));
            PrizeMatchTests.EnterTheFreeRoom();
            PrizeMatchTests.ScoreAKill();
            // The kill's bullets are all spent and one round trip is done before the table and
            // score are taken to compare after the reconnect.
            Assert.True(GameWorld.RealTime(() => gameMgr.UIPlayerList[0].BulletAmount == 0) && GameWorld.RoundTrip());
            table = gameMgr.TableId;
            ulong score = gameMgr.Self.Score;
            MonoSingleton<Net>.Instance().Reconnect();
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.RECONNECTINGTIP) == null && GameWorld.Screen(EN_UI_TYPE.GRANDPRIX) != null));
            Assert.Equal(table, gameMgr.TableId);
            Assert.Equal(score.ToString(), GameObject.Find("UI Root/GrandPrix(Clone)/Players/Player_0/m_PlayerInfo/score").GetComponent<UILabel>().text);
            Assert.Equal(score.ToString(), GameObject.Find("UI Root/GrandPrix(Clone)/NameAndTime/Score").GetComponent<UILabel>().text);
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }

    // the stand-in gone: the game's connection drops, it tries again behind its reconnect view, and refused, says
    // so in a pop whose OK logs out to the login screen
    [Fact]
    public void WhenTheServersAreGoneTheReconnectEndsInAPopThatLogsOut()
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall("lostplayer"));
        servers.Dispose();

        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ONEBUTTONPOP) != null));
        // The reconnect view stays up under the pop.
        Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.RECONNECTINGTIP));
        Assert.Equal(Localization.Get("GameStatus_NetworkException"), GameWorld.Child(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText").GetComponent<UILabel>().text);
        UICamera.Click(GameWorld.Child(EN_UI_TYPE.ONEBUTTONPOP, "Frame/ensure").gameObject);
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login"));
    }

    static void GM(string command)
    {
        GameWorld.Child(EN_UI_TYPE.UIGM, "Panel/Input").GetComponent<UIInput>().value = command;
        UICamera.Click(GameWorld.Child(EN_UI_TYPE.UIGM, "Panel/BtnEnter").gameObject);
    }

    // a debug build on a test channel (the device's manifest says so): the channel input comes first, its debug
    // toggle saved and QA chosen, so the QA CDN is asked; then a GM console on each screen: a command without "-"
    // is refused, -setmoney sets the player's gold
    [Fact]
    public void ADebugBuildAsksForTheChannelThenKeepsAGMConsoleThatSetsTheGold()
    {
        Environment.SetEnvironmentVariable("ANDROID_META_DATA", "SDK_VERSION_TYPE=Debug,WM_GAME_CHANNEL_ID=1");
        try
        {
            using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
            {
                GameWorld.Boot(servers);
                Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UICHANNELINPUT) != null));
                UICamera.Click(GameWorld.Child(EN_UI_TYPE.UICHANNELINPUT, "m_toggleOpenNguiDebug").gameObject);
                // The debug toggle is saved in SetMgr as soon as it is clicked.
                Assert.True(Singleton<SetMgr>.Instance().Get(Toggle.debug));
                UICamera.Click(GameWorld.Child(EN_UI_TYPE.UICHANNELINPUT, "m_btnEnterQA").gameObject);
                Assert.True(MonoSingleton<SDKManager>.Instance().IsQA);

                Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UIGM) != null));
                Assert.StartsWith("http://qa-auth.example:8003/", ResourceMgr.ResourceVersionURL);
                // No "-", so the console refuses it.
                GM("hello");
                Assert.Equal(Localization.Get("TEXT_WRONG_GM"), GameWorld.PopText());

                Assert.True(GameWorld.EnterHall("gmplayer"));
                GM("-setmoney 5000");
                Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/money/num").GetComponent<UILabel>().text == Utils.FormartGoldNum(5000UL)));
            }
        }
        finally
        {
            // Cleared so later tests don't boot as a debug build on a test channel.
            Environment.SetEnvironmentVariable("ANDROID_META_DATA", null);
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
        // Exactly one root object carries the type's name: a second Instance() makes no second
        // object.
        Assert.Single(Array.FindAll(Engine.Roots(), go => go.name == typeof(SceneLoadManager).ToString()));

        bool entered = false;
        Assert.True(loader.LoadSceneRightNow("B", () => entered = true, false));
        Assert.True(Engine.RunUntil(() => entered, 5f));
        Assert.Equal("B", Engine.ActiveScene);
        // Unity's == on a destroyed object gives null, so this checks the loader survived the
        // scene load, not just the reference.
        Assert.True(loader != null);
        Assert.Same(loader, MonoSingleton<SceneLoadManager>.Instance());
        // already there: refused
        Assert.False(loader.LoadSceneRightNow("B", null, false));
    }
}
