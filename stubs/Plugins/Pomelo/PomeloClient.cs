// Stands in for the Pomelo .NET client (Pomelo.DotNetClient): the plain Pomelo protocol over TCP
// with JSON bodies. Package header (type + 24-bit length), handshake and ack, heartbeat, request /
// response by id, notify, push by route, kick. The socket is read on a background thread; every
// answer, push and state change waits in a queue until the owner calls Poll() from its own loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJson;

namespace Pomelo.DotNetClient
{
    public class PomeloClient
    {
        const string HANDSHAKE = "{\"sys\":{\"type\":\"unity-socket\",\"version\":\"0.3.0\"},\"user\":{}}";

        readonly Action<NetWorkState, JsonObject> m_onState;
        readonly Action<string, JsonObject> m_onPush;
        readonly ConcurrentQueue<Action> m_events = new ConcurrentQueue<Action>();
        readonly Dictionary<uint, Action<JsonObject>> m_callbacks = new Dictionary<uint, Action<JsonObject>>();
        readonly object m_sendLock = new object();

        TcpClient m_tcp;
        NetworkStream m_stream;
        Timer m_heartbeatTimer;
        int m_heartbeat;
        long m_lastHeard;
        int m_reqId;
        int m_closed;
        volatile bool m_quiet;
        volatile ProtocolState m_state = ProtocolState.start;

        /// <param name="onState">CONNECTED after the handshake; TIMEOUT/ERROR when it never got there;
        /// DISCONNECTED/KICK when a working connection ends. Not called after Disconnect().</param>
        /// <param name="onPush">every push (and any message nobody waits for), by route</param>
        public PomeloClient(Action<NetWorkState, JsonObject> onState, Action<string, JsonObject> onPush)
        {
            m_onState = onState;
            m_onPush = onPush;
        }

        public void Connect(string host, int port, int timeoutSeconds)
        {
            Thread t = new Thread(() => Run(host, port, timeoutSeconds));
            t.IsBackground = true;
            t.Name = "pomelo " + host + ":" + port;
            t.Start();
        }

        /// <summary>Sends a request; the callback gets the response body. False when not connected.</summary>
        public bool Request(string route, JsonObject msg, Action<JsonObject> callback)
        {
            if (m_state != ProtocolState.working) return false;
            uint id = (uint)Interlocked.Increment(ref m_reqId);
            lock (m_callbacks) m_callbacks[id] = callback;
            return Send(PackageType.PKG_DATA, Encode(MessageType.MSG_REQUEST, id, route, msg));
        }

        public bool Notify(string route, JsonObject msg)
        {
            if (m_state != ProtocolState.working) return false;
            return Send(PackageType.PKG_DATA, Encode(MessageType.MSG_NOTIFY, 0, route, msg));
        }

        /// <summary>Closes the connection without reporting it.</summary>
        public void Disconnect()
        {
            m_quiet = true;
            Close(NetWorkState.DISCONNECTED, null);
        }

        /// <summary>Runs what the socket thread has received, on the caller's thread.</summary>
        public void Poll()
        {
            Action a;
            while (m_events.TryDequeue(out a))
            {
                a();
            }
        }

        void Run(string host, int port, int timeoutSeconds)
        {
            try
            {
                m_tcp = new TcpClient();
                m_tcp.NoDelay = true;
                var connecting = m_tcp.ConnectAsync(host, port);
                if (!connecting.Wait(timeoutSeconds * 1000))
                {
                    Close(NetWorkState.TIMEOUT, null);
                    return;
                }
                m_stream = m_tcp.GetStream();
                m_stream.ReadTimeout = timeoutSeconds * 1000;
                m_state = ProtocolState.handshaking;
                Send(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes(HANDSHAKE));
                ReadLoop();
            }
            catch (Exception e)
            {
                bool timedOut = e is IOException && e.InnerException is SocketException
                    && ((SocketException)e.InnerException).SocketErrorCode == SocketError.TimedOut;
                Close(timedOut && m_state != ProtocolState.working ? NetWorkState.TIMEOUT : NetWorkState.ERROR, Reason(e.Message));
                return;
            }
            Close(NetWorkState.ERROR, Reason("closed by server"));
        }

        void ReadLoop()
        {
            byte[] head = new byte[4];
            while (m_closed == 0)
            {
                if (!ReadFull(head)) return;
                byte[] body = new byte[(head[1] << 16) | (head[2] << 8) | head[3]];
                if (!ReadFull(body)) return;
                Interlocked.Exchange(ref m_lastHeard, Environment.TickCount64);
                OnPackage((PackageType)head[0], body);
            }
        }

        bool ReadFull(byte[] buf)
        {
            int off = 0;
            while (off < buf.Length)
            {
                int n = m_stream.Read(buf, off, buf.Length - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        void OnPackage(PackageType type, byte[] body)
        {
            switch (type)
            {
                case PackageType.PKG_HANDSHAKE:
                    JsonObject res = Parse(body, 0);
                    if (!res.ContainsKey("code") || Convert.ToInt32(res["code"]) != 200)
                    {
                        Close(NetWorkState.ERROR, res);
                        return;
                    }
                    JsonObject sys = res.ContainsKey("sys") ? res["sys"] as JsonObject : null;
                    // Only heartbeat is read from the handshake's sys object. A Pomelo server may
                    // also send a route dictionary and protobuf definitions there, which this stub
                    // ignores, so its messages stay plain JSON with full text routes.
                    m_heartbeat = sys != null && sys.ContainsKey("heartbeat") ? Convert.ToInt32(sys["heartbeat"]) : 0;
                    Send(PackageType.PKG_HANDSHAKE_ACK, new byte[0]);
                    m_stream.ReadTimeout = Timeout.Infinite;
                    m_state = ProtocolState.working;
                    if (m_heartbeat > 0)
                    {
                        m_heartbeatTimer = new Timer(OnHeartbeat, null, m_heartbeat * 1000, m_heartbeat * 1000);
                    }
                    m_events.Enqueue(() => m_onState(NetWorkState.CONNECTED, res));
                    break;
                case PackageType.PKG_DATA:
                    OnMessage(body);
                    break;
                case PackageType.PKG_KICK:
                    Close(NetWorkState.KICK, Parse(body, 0));
                    break;
            }
        }

        void OnMessage(byte[] b)
        {
            MessageType type = (MessageType)((b[0] >> 1) & 7);
            int off = 1;
            uint id = 0;
            if (type == MessageType.MSG_REQUEST || type == MessageType.MSG_RESPONSE)
            {
                int shift = 0;
                byte x;
                do
                {
                    x = b[off++];
                    id |= (uint)(x & 0x7f) << shift;
                    shift += 7;
                } while ((x & 0x80) != 0);
            }
            string route = null;
            if (type != MessageType.MSG_RESPONSE)
            {
                // The route is read as a one-byte length followed by UTF-8 text. In the Pomelo
                // protocol, the lowest bit of the flag byte can instead mark a two-byte compressed
                // route code. This stub never checks that bit, so a message with a compressed
                // route would be misread.
                int n = b[off++];
                route = Encoding.UTF8.GetString(b, off, n);
                off += n;
            }
            JsonObject msg = Parse(b, off);
            Action<JsonObject> cb = null;
            if (type == MessageType.MSG_RESPONSE)
            {
                lock (m_callbacks)
                {
                    if (m_callbacks.TryGetValue(id, out cb)) m_callbacks.Remove(id);
                }
                if (cb != null) m_events.Enqueue(() => cb(msg));
            }
            else
            {
                m_events.Enqueue(() => m_onPush(route, msg));
            }
        }

        void OnHeartbeat(object state)
        {
            if (Environment.TickCount64 - Interlocked.Read(ref m_lastHeard) > m_heartbeat * 2000L)
            {
                Close(NetWorkState.DISCONNECTED, Reason("heartbeat timeout"));
                return;
            }
            Send(PackageType.PKG_HEARTBEAT, new byte[0]);
        }

        bool Send(PackageType type, byte[] body)
        {
            byte[] pkg = new byte[body.Length + 4];
            pkg[0] = (byte)type;
            pkg[1] = (byte)(body.Length >> 16);
            pkg[2] = (byte)(body.Length >> 8);
            pkg[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, pkg, 4, body.Length);
            try
            {
                lock (m_sendLock) m_stream.Write(pkg, 0, pkg.Length);
                return true;
            }
            catch (Exception e)
            {
                Close(m_state == ProtocolState.working ? NetWorkState.DISCONNECTED : NetWorkState.ERROR, Reason(e.Message));
                return false;
            }
        }

        void Close(NetWorkState reason, JsonObject msg)
        {
            if (Interlocked.Exchange(ref m_closed, 1) != 0) return;
            bool wasWorking = m_state == ProtocolState.working;
            m_state = ProtocolState.closed;
            if (m_heartbeatTimer != null) m_heartbeatTimer.Dispose();
            if (m_tcp != null) m_tcp.Close();
            if (m_quiet) return;
            if (wasWorking && (reason == NetWorkState.ERROR || reason == NetWorkState.TIMEOUT)) reason = NetWorkState.DISCONNECTED;
            JsonObject info = msg ?? new JsonObject();
            m_events.Enqueue(() => m_onState(reason, info));
        }

        static byte[] Encode(MessageType type, uint id, string route, JsonObject msg)
        {
            List<byte> buf = new List<byte>();
            // The flag byte carries only the message type shifted left by one. The Pomelo
            // route-compression bit is never set, so every route goes out as text.
            buf.Add((byte)((int)type << 1));
            if (type == MessageType.MSG_REQUEST || type == MessageType.MSG_RESPONSE)
            {
                do
                {
                    byte x = (byte)(id & 0x7f);
                    id >>= 7;
                    if (id != 0) x |= 0x80;
                    buf.Add(x);
                } while (id != 0);
            }
            if (route != null)
            {
                byte[] r = Encoding.UTF8.GetBytes(route);
                buf.Add((byte)r.Length);
                buf.AddRange(r);
            }
            buf.AddRange(Encoding.UTF8.GetBytes(msg == null ? "{}" : msg.ToString()));
            return buf.ToArray();
        }

        static JsonObject Parse(byte[] b, int off)
        {
            if (off >= b.Length) return new JsonObject();
            object o;
            if (SimpleJson.SimpleJson.TryDeserializeObject(Encoding.UTF8.GetString(b, off, b.Length - off), out o) && o is JsonObject)
            {
                return (JsonObject)o;
            }
            return new JsonObject();
        }

        static JsonObject Reason(string text)
        {
            JsonObject o = new JsonObject();
            o["reason"] = text;
            return o;
        }
    }
}
