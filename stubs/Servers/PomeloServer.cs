// Stands in for the game's servers: a Pomelo server (the gate or the connector) speaking the plain Pomelo protocol
// over TCP with JSON bodies: handshake, ack, heartbeat, request/response, notify, push and kick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Servers
{
    /// <summary>
    /// Each accepted connection becomes a Session whose read loop parses packages and passes data
    /// messages to the route table under the store's lock, answering requests with their id; closed
    /// sessions unbind from the store and leave the server's list.
    /// </summary>
    internal delegate JsonObject Route(Session session, JsonObject msg);

    internal sealed class PomeloServer : IDisposable
    {
        readonly TcpListener m_listener;
        readonly List<Session> m_sessions = new List<Session>();

        public readonly Dictionary<string, Route> Routes;
        public readonly Store Store;
        public int Port { get; private set; }

        public PomeloServer(int port, Dictionary<string, Route> routes, Store store)
        {
            Routes = routes;
            Store = store;
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await m_listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Session session = new Session(this, client);
                lock (m_sessions)
                {
                    m_sessions.Add(session);
                }
                _ = session.Run();
            }
        }

        public void Closed(Session session)
        {
            lock (m_sessions)
            {
                m_sessions.Remove(session);
            }
        }

        public void Dispose()
        {
            m_listener.Stop();
            Session[] open;
            lock (m_sessions)
            {
                open = m_sessions.ToArray();
            }
            foreach (Session session in open)
            {
                session.Close();
            }
        }
    }

    /// <summary>One client connection. Player is set once the connector's entry has bound it to an account.</summary>
    internal sealed class Session
    {
        public const int Heartbeat = 10;

        const byte PkgHandshake = 1, PkgHandshakeAck = 2, PkgHeartbeat = 3, PkgData = 4, PkgKick = 5;
        const int MsgRequest = 0, MsgResponse = 2, MsgPush = 3;

        readonly PomeloServer m_server;
        readonly TcpClient m_client;
        readonly NetworkStream m_stream;
        readonly object m_writeLock = new object();
        Timer m_heartbeat;
        DateTime m_lastHeard = DateTime.UtcNow;
        bool m_closed;

        public int Uid;
        public Player Player;

        public bool Closed
        {
            get { return m_closed; }
        }

        public Session(PomeloServer server, TcpClient client)
        {
            m_server = server;
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();
        }

        /// <summary>The address the client reached this server on.</summary>
        public string LocalHost
        {
            get { return ((IPEndPoint)m_client.Client.LocalEndPoint).Address.ToString(); }
        }

        public async Task Run()
        {
            try
            {
                byte[] header = new byte[4];
                while (true)
                {
                    await m_stream.ReadExactlyAsync(header, 0, 4);
                    byte[] body = new byte[(header[1] << 16) | (header[2] << 8) | header[3]];
                    await m_stream.ReadExactlyAsync(body, 0, body.Length);
                    m_lastHeard = DateTime.UtcNow;
                    Receive(header[0], body);
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is EndOfStreamException || e is ObjectDisposedException))
                {
                    Console.WriteLine("connection dropped: " + e);
                }
            }
            finally
            {
                Close();
            }
        }

        void Receive(byte type, byte[] body)
        {
            switch (type)
            {
                case PkgHandshake:
                    // The handshake answer's sys here holds only the heartbeat interval, with no
                    // route dictionary or protobuf schemas, which a Pomelo server can also send.
                    JsonObject sys = new JsonObject { ["heartbeat"] = Heartbeat };
                    Send(PkgHandshake, Encoding.UTF8.GetBytes(Json.Text(new JsonObject { ["code"] = 200, ["sys"] = sys })));
                    break;
                case PkgHandshakeAck:
                    if (m_heartbeat == null)
                    {
                        m_heartbeat = new Timer(Beat, null, Heartbeat * 1000, Heartbeat * 1000);
                    }
                    break;
                case PkgData:
                    Message(body);
                    break;
            }
        }

        void Beat(object state)
        {
            if (DateTime.UtcNow - m_lastHeard > TimeSpan.FromSeconds(2 * Heartbeat))
            {
                Close();
                return;
            }
            Send(PkgHeartbeat, new byte[0]);
        }

        void Message(byte[] body)
        {
            // Bit 0 of the flag byte, which marks a compressed route in Pomelo, is not read here:
            // the route is always taken as one length byte followed by the route string.
            int type = body[0] >> 1;
            int offset = 1;
            int id = 0;
            if (type == MsgRequest)
            {
                for (int shift = 0; ; shift += 7)
                {
                    byte b = body[offset++];
                    id |= (b & 0x7f) << shift;
                    if ((b & 0x80) == 0)
                        break;
                }
            }
            int length = body[offset++];
            string route = Encoding.UTF8.GetString(body, offset, length);
            offset += length;
            JsonObject msg = Json.Parse(Encoding.UTF8.GetString(body, offset, body.Length - offset));

            JsonObject answer;
            Route handler;
            lock (m_server.Store.Lock)
            {
                if (m_server.Routes.TryGetValue(route, out handler))
                {
                    answer = handler(this, msg);
                }
                else
                {
                    Console.WriteLine("no handler for route " + route + " " + Json.Text(msg));
                    answer = new JsonObject { ["code"] = 500 };
                }
            }
            if (type == MsgRequest)
            {
                Console.WriteLine(route + " " + Json.Text(msg) + " -> " + Json.Text(answer));
                MemoryStream data = new MemoryStream();
                data.WriteByte(MsgResponse << 1);
                for (uint rest = (uint)id; ; rest >>= 7)
                {
                    if (rest < 0x80)
                    {
                        data.WriteByte((byte)rest);
                        break;
                    }
                    data.WriteByte((byte)(rest & 0x7f | 0x80));
                }
                byte[] json = Encoding.UTF8.GetBytes(Json.Text(answer ?? new JsonObject()));
                data.Write(json, 0, json.Length);
                Send(PkgData, data.ToArray());
            }
        }

        /// <summary>Sends a push (a message the client did not ask for) on a route of the client's NotifyPro;
        /// quiet leaves it out of the log (the many pushes of a fishing table).</summary>
        public void Push(string route, JsonObject msg, bool quiet = false)
        {
            if (!quiet)
                Console.WriteLine("push " + route + " " + Json.Text(msg));
            MemoryStream data = new MemoryStream();
            data.WriteByte(MsgPush << 1);
            byte[] name = Encoding.UTF8.GetBytes(route);
            data.WriteByte((byte)name.Length);
            data.Write(name, 0, name.Length);
            byte[] json = Encoding.UTF8.GetBytes(Json.Text(msg));
            data.Write(json, 0, json.Length);
            Send(PkgData, data.ToArray());
        }

        public void Kick(string reason)
        {
            Send(PkgKick, Encoding.UTF8.GetBytes(Json.Text(new JsonObject { ["reason"] = reason })));
            Close();
        }

        void Send(byte type, byte[] body)
        {
            byte[] package = new byte[4 + body.Length];
            package[0] = type;
            package[1] = (byte)(body.Length >> 16);
            package[2] = (byte)(body.Length >> 8);
            package[3] = (byte)body.Length;
            body.CopyTo(package, 4);
            lock (m_writeLock)
            {
                if (m_closed)
                    return;
                try
                {
                    m_stream.Write(package, 0, package.Length);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }
        }

        public void Close()
        {
            lock (m_writeLock)
            {
                if (m_closed)
                    return;
                m_closed = true;
            }
            if (m_heartbeat != null)
            {
                m_heartbeat.Dispose();
            }
            m_client.Close();
            lock (m_server.Store.Lock)
            {
                m_server.Store.Unbind(this);
            }
            m_server.Closed(this);
        }
    }
}
