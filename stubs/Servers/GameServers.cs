// Stands in for the game's servers: one program on 127.0.0.1 that runs the HTTP side (CDN files, hot-fix web, account API)
// and the Pomelo gate and connector, all over one in-memory store of accounts and players.
using System;
using System.Net;
using System.Net.Sockets;

namespace Servers
{
    /// <summary>The servers' stand-in, started in-process by a test or by Program. Dispose stops it.</summary>
    public sealed class GameServers : IDisposable
    {
        public const int DefaultHttpPort = 8700;
        public const int DefaultGatePort = 3014;
        public const int DefaultConnectorPort = 3050;

        HttpServer m_http;
        PomeloServer m_gate;
        PomeloServer m_connector;
        readonly CdnFiles m_cdn = new CdnFiles();
        Store m_store;

        public int HttpPort { get; private set; }
        public int GatePort { get; private set; }
        public int ConnectorPort { get; private set; }
        /// <summary>hotFix.type of the CDN version file: 0 none, 1 an update notice, 2 a forced update.</summary>
        public int UpdateType { get { return m_cdn.UpdateType; } set { m_cdn.UpdateType = value; } }

        /// <summary>Starts all three on 127.0.0.1. A port of 0 takes a free one (read it back from the properties).</summary>
        public static GameServers Start(int httpPort, int gatePort, int connectorPort)
        {
            GameServers servers = new GameServers();
            Store store = servers.m_store = new Store();
            Routes routes = new Routes(store);
            servers.m_connector = new PomeloServer(connectorPort, routes.Connector, store);
            servers.ConnectorPort = routes.ConnectorPort = servers.m_connector.Port;
            servers.m_gate = new PomeloServer(gatePort, routes.Gate, store);
            servers.GatePort = servers.m_gate.Port;
            servers.HttpPort = httpPort != 0 ? httpPort : FreePort();
            servers.m_cdn.HttpPort = servers.HttpPort;
            servers.m_http = new HttpServer(servers.HttpPort, store, servers.GatePort, servers.m_cdn);
            return servers;
        }

        /// <summary>How long a leaderboard round lasts (a week unless set).</summary>
        public TimeSpan RankRound
        {
            set { lock (m_store.Lock) m_store.RankRound = value; }
        }

        /// <summary>How long a nuclear match race day lasts (a calendar day unless set; a race week is seven): the day going on
        /// ends that long from now.</summary>
        public TimeSpan RaceDay
        {
            set { lock (m_store.Lock) m_store.RaceDayLength = value; }
        }

        /// <summary>New players count as registered this many days before today (0: today).</summary>
        public int PlayerDays
        {
            get { lock (m_store.Lock) return m_store.NewPlayerDays; }
            set { lock (m_store.Lock) m_store.NewPlayerDays = value; }
        }

        /// <summary>The level new players start at (1 unless set).</summary>
        public int PlayerLevel
        {
            get { lock (m_store.Lock) return m_store.NewPlayerLevel; }
            set { lock (m_store.Lock) m_store.NewPlayerLevel = value; }
        }

        /// <summary>The SBD activity's titles new players hold, by kind: 1 spear, 2 shield (none unless set).</summary>
        public int[] PlayerTitles
        {
            get { lock (m_store.Lock) return m_store.NewPlayerTitles; }
            set { lock (m_store.Lock) m_store.NewPlayerTitles = value; }
        }

        /// <summary>How long a round of a prize or free match lasts, in seconds (60 unless set).</summary>
        public int MatchSeconds
        {
            get { lock (m_store.Lock) return m_store.MatchSeconds; }
            set { lock (m_store.Lock) m_store.MatchSeconds = value; }
        }

        /// <summary>How long a boss room's boss stays before it gets away, in seconds (90 unless set).</summary>
        public int BossSeconds
        {
            get { lock (m_store.Lock) return m_store.BossSeconds; }
            set { lock (m_store.Lock) m_store.BossSeconds = value; }
        }

        /// <summary>How long a fish king the GM console calls stays, in seconds (0, its table's time, unless set).</summary>
        public int KingSeconds
        {
            get { lock (m_store.Lock) return m_store.KingSeconds; }
            set { lock (m_store.Lock) m_store.KingSeconds = value; }
        }

        /// <summary>A maintenance window for that many minutes, from now on or from startsIn minutes on: logins answer 10
        /// while it lasts, and a player who enters before it is told when it starts.</summary>
        public void Maintain(int minutes, int startsIn = 0)
        {
            lock (m_store.Lock)
            {
                m_store.MaintenanceStart = DateTime.Now.AddMinutes(startsIn);
                m_store.MaintenanceEnd = m_store.MaintenanceStart.AddMinutes(minutes);
            }
        }

        /// <summary>For a test's own call: sets the VIP level of the player with that nickname, which no payment
        /// here can raise, and sends it to the player when online. False when there is no such player.</summary>
        public bool SetVip(string nickName, int level)
        {
            lock (m_store.Lock)
            {
                Player player = m_store.FindByNickName(nickName);
                if (player == null)
                    return false;
                player.Vip = level;
                m_store.Push(player.Uid, "onModifyPlayers", player.Info());
                return true;
            }
        }

        /// <summary>For a test's own call: gives the player with that nickname a card (50000 week, 50001 month,
        /// 50002 year) of so many days, which only a payment brings. False when there is no such player.</summary>
        public bool SetCard(string nickName, string card, int days)
        {
            lock (m_store.Lock)
            {
                Player player = m_store.FindByNickName(nickName);
                if (player == null)
                    return false;
                player.MonthCards[card] = new MonthCard { RemainDays = days };
                return true;
            }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            m_http.Dispose();
            m_gate.Dispose();
            m_connector.Dispose();
        }
    }
}
