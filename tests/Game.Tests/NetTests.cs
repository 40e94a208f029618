using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game's network: Main's login through Net (Pomelo client) against the servers' stand-in, and Net's request timeout.
public class NetTests
{
    static string RepoPath([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    static void Boot()
    {
        Engine.Reset();
        Engine.Log = null;
        Engine.ResourcesPath = Path.Combine(RepoPath(), "Resources");
        string data = Path.Combine(Path.GetTempPath(), "game-tests-net");
        Directory.CreateDirectory(data);
        Engine.PersistentDataPath = data;
        if (UIDefine.uiDic.Count == 0)
        {
            PrefabDefine.Register();
            MusicDefine.Register();
            UIDefine.Register();
        }
        new GameObject("UI Root").AddComponent<UIRoot>();
        MonoSingleton<UIMgr>.Instance();
        Engine.Step();
    }

    // frames run while the servers answer in real time
    static bool Pump(Func<bool> done, int milliseconds = 20000)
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

    static string PopText()
    {
        GameObject pop = MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.NORMALPOP);
        return pop == null ? null : pop.transform.Find("Label").GetComponent<UILabel>().text;
    }

    [Fact]
    public void Login_RegisteredAccount_GoesGateConnectorEntry_AndFillsSelfFromServer()
    {
        Boot();
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Define.WEB_SERVER_URL = "127.0.0.1:" + servers.HttpPort;
            Main main = MonoSingleton<Main>.Instance();
            main.OnCTSNormalRegister("netplayer1", "secret1");
            Assert.True(Pump(() => main.GameStatus == GameStatus.GameStatus_AccountLogined));

            // a fresh player on the client, then the game's own login with the registered account
            Singleton<GameMgr>.Instance().InitPlayer();
            Singleton<GameMgr>.Instance().Self.Money = 5;
            Singleton<GameMgr>.Instance().Self.Diamond = 7;
            main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
            main.OnCTSLogin("netplayer1", "secret1", false);
            Assert.True(Pump(() => main.GameStatus == GameStatus.GameStatus_AccountLogined));

            Player self = Singleton<GameMgr>.Instance().Self;
            Assert.Equal("netplayer1", self.NickName);
            Assert.Equal(1000UL, self.Money);
            Assert.Equal(0UL, self.Diamond);
            Assert.True(self.Uid > 0);
            Assert.Equal(6001, self.Equipment.GunTemplate.ID);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void Login_WrongPassword_ShowsRefusalPop_AndStaysLoggedOut()
    {
        Boot();
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Define.WEB_SERVER_URL = "127.0.0.1:" + servers.HttpPort;
            Main main = MonoSingleton<Main>.Instance();
            main.OnCTSNormalRegister("netplayer2", "secret2");
            Assert.True(Pump(() => main.GameStatus == GameStatus.GameStatus_AccountLogined));

            main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.NORMALPOP);
            main.OnCTSLogin("netplayer2", "wrong22", false);
            Assert.True(Pump(() => PopText() == Localization.Get("Account_Pwd_NoMatch")));
            Assert.Equal(GameStatus.GameStatus_AccountUnLogin, main.GameStatus);
        }
    }

    // a server that shakes hands and then never answers
    static TcpListener SilentServer()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        listener.BeginAcceptTcpClient(ar =>
        {
            NetworkStream stream = listener.EndAcceptTcpClient(ar).GetStream();
            byte[] head = new byte[4];
            stream.ReadExactly(head, 0, 4);
            stream.ReadExactly(new byte[(head[1] << 16) | (head[2] << 8) | head[3]], 0, (head[1] << 16) | (head[2] << 8) | head[3]);
            byte[] body = Encoding.UTF8.GetBytes("{\"code\":200,\"sys\":{\"heartbeat\":0}}");
            stream.Write(new byte[] { 1, 0, 0, (byte)body.Length }, 0, 4);
            stream.Write(body, 0, body.Length);
            while (stream.Read(head, 0, 4) > 0) { }
        }, null);
        return listener;
    }

    [Fact]
    public void Request_WithoutAnswer_FiresItsTimeoutCallback_AndReleasesTheRoute()
    {
        Boot();
        TcpListener server = SilentServer();
        try
        {
            Net net = MonoSingleton<Net>.Instance();
            bool connected = false;
            net.On(Net.ON_CONNECTED, (msg) => connected = true);
            net.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            Assert.True(Pump(() => connected));

            bool answered = false, timedOut = false;
            Assert.True(net.Request(RequestPro.getRoomList, new JsonObject(), (res) => answered = true, false, false, string.Empty, () => timedOut = true, 0.5f));
            // the same route is not sent twice while it waits
            Assert.False(net.Request(RequestPro.getRoomList, new JsonObject()));
            Engine.Step();
            Assert.False(timedOut);

            Assert.True(Pump(() => timedOut, 5000));
            Assert.False(answered);
            Assert.True(net.Request(RequestPro.getRoomList, new JsonObject()));
        }
        finally
        {
            server.Stop();
        }
    }
}
