/*
 * Tests the client's network path: account registration and login through Main, and a Net request
 * that gets no answer. Each test first calls Boot to start the game world and UI manager before
 * touching Main or Net. The login tests point Main at the test servers' HTTP port, register an
 * account, then log in again and check the player state that comes back. The timeout test instead
 * uses a bare TCP listener that completes the Pomelo handshake and then never replies.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game's network: Main's login through Net (Pomelo client) against the servers' stand-in, and Net's request timeout.
public class NetTests
{
    static void Boot()
    {
        GameWorld.Start();
        MonoSingleton<UIMgr>.Instance();
        Engine.Step();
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
            Assert.True(GameWorld.Pump(() => main.GameStatus == GameStatus.GameStatus_AccountLogined));

            // a fresh player on the client, then the game's own login with the registered account
            Singleton<GameMgr>.Instance().InitPlayer();
            // These values differ from what a new player gets from the server, so the checks
            // against 1000 and 0 below prove the login replaced them.
            Singleton<GameMgr>.Instance().Self.Money = 5;
            Singleton<GameMgr>.Instance().Self.Diamond = 7;
            // Registration left the status at logged in; resetting it makes the pump below wait
            // for this login instead of passing at once.
            main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
            main.OnCTSLogin("netplayer1", "secret1", false);
            Assert.True(GameWorld.Pump(() => main.GameStatus == GameStatus.GameStatus_AccountLogined));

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
            Assert.True(GameWorld.Pump(() => main.GameStatus == GameStatus.GameStatus_AccountLogined));

            main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
            // An earlier pop would otherwise be read in place of the refusal this wrong password
            // should bring.
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.NORMALPOP);
            main.OnCTSLogin("netplayer2", "wrong22", false);
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("Account_Pwd_NoMatch")));
            Assert.Equal(GameStatus.GameStatus_AccountUnLogin, main.GameStatus);
        }
    }

    // a server that shakes hands and then never answers
    static TcpListener SilentServer()
    {
        // Port 0 lets the system pick a free port, which the test reads back from LocalEndpoint to
        // connect.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        listener.BeginAcceptTcpClient(ar =>
        {
            NetworkStream stream = listener.EndAcceptTcpClient(ar).GetStream();
            byte[] head = new byte[4];
            stream.ReadExactly(head, 0, 4);
            // Bytes 1 to 3 of the header hold the body length, big-endian; for example 00 01 2C
            // gives 300 bytes. The whole handshake body is read and dropped.
            stream.ReadExactly(new byte[(head[1] << 16) | (head[2] << 8) | head[3]], 0, (head[1] << 16) | (head[2] << 8) | head[3]);
            byte[] body = Encoding.UTF8.GetBytes("{\"code\":200,\"sys\":{\"heartbeat\":0}}");
            // Type 1 is the handshake reply. Only the last length byte is set, which holds because
            // this body is shorter than 256 bytes.
            stream.Write(new byte[] { 1, 0, 0, (byte)body.Length }, 0, 4);
            stream.Write(body, 0, body.Length);
            // Further packets are read and ignored until the client closes, so no request ever
            // gets a reply.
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
            Assert.True(GameWorld.Pump(() => connected));

            bool answered = false, timedOut = false;
            // The timeout is 0.5 seconds, so the single step below must not fire it, while the
            // 5000 pump gives it time to.
            Assert.True(net.Request(RequestPro.getRoomList, new JsonObject(), (res) => answered = true, false, false, string.Empty, () => timedOut = true, 0.5f));
            // the same route is not sent twice while it waits
            Assert.False(net.Request(RequestPro.getRoomList, new JsonObject()));
            Engine.Step();
            Assert.False(timedOut);

            Assert.True(GameWorld.Pump(() => timedOut, 5000));
            Assert.False(answered);
            // Once the timeout fired, the route is no longer pending and can be sent again.
            Assert.True(net.Request(RequestPro.getRoomList, new JsonObject()));
        }
        finally
        {
            server.Stop();
        }
    }
}
