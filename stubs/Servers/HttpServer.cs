// Stands in for the game's servers: the HTTP side on 127.0.0.1 — the account API and the recharge web (POST,
// form fields), the hot-fix web and the CDN files (GET). It also takes requests in proxy form (an absolute URL in the request
// line) for any host, so that a client whose http_proxy names this port reaches it for every web host it asks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    internal sealed class HttpServer : IDisposable
    {
        readonly TcpListener m_listener;
        readonly AccountApi m_accounts;
        readonly RechargeWeb m_recharge;
        readonly Store m_store;
        readonly CdnFiles m_cdn;

        public HttpServer(int port, Store store, int gatePort, CdnFiles cdn)
        {
            m_store = store;
            m_cdn = cdn;
            m_accounts = new AccountApi(store, gatePort);
            m_recharge = new RechargeWeb(store);
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Task.Run(Loop);
        }

        async Task Loop()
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
                _ = Task.Run(() => Serve(client));
            }
        }

        // one request a connection: request line, headers, a body of Content-Length bytes
        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                string method = null, path = null;
                int status = 200;
                byte[] answer;
                try
                {
                    string[] head = ReadHead(stream).Split("\r\n");
                    string[] line = head[0].Split(' ');
                    method = line[0];
                    string host = "127.0.0.1", length = "0";
                    foreach (string header in head)
                    {
                        int colon = header.IndexOf(':');
                        string name = colon < 0 ? "" : header.Substring(0, colon).Trim().ToLowerInvariant();
                        if (name == "host") host = header.Substring(colon + 1).Trim();
                        else if (name == "content-length") length = header.Substring(colon + 1).Trim();
                    }
                    Uri url = line[1].StartsWith("/") ? new Uri("http://" + host + line[1]) : new Uri(line[1]);
                    path = url.AbsolutePath;
                    byte[] body = new byte[int.Parse(length)];
                    stream.ReadExactly(body, 0, body.Length);
                    bool recharge = path == RechargeWeb.Root || path.StartsWith(RechargeWeb.Root + "/");
                    if (method == "POST" && (m_accounts.Has(path) || recharge))
                    {
                        JsonObject result;
                        lock (m_store.Lock)
                        {
                            string form = Encoding.UTF8.GetString(body);
                            result = recharge ? m_recharge.Handle(path, Form(form)) : m_accounts.Handle(path, Form(form), ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString());
                        }
                        Console.WriteLine("POST " + path + " -> " + Json.Text(result));
                        answer = Encoding.UTF8.GetBytes(Json.Text(result));
                    }
                    else
                    {
                        answer = m_cdn.Get(path) ?? HotFixWeb.Get(path, url.Authority);
                        Console.WriteLine("GET " + url.Authority + path + (answer == null ? " -> 404" : ""));
                        if (answer == null) status = 404;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(method + " " + path + " failed: " + e);
                    status = 500;
                    answer = null;
                }
                try
                {
                    answer = answer ?? new byte[0];
                    byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Internal Server Error")
                        + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(response, 0, response.Length);
                    stream.Write(answer, 0, answer.Length);
                }
                catch (IOException)
                {
                }
            }
        }

        // the request line and headers, up to the empty line
        static string ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                    return head.ToString(0, head.Length - 4);
            }
            throw new IOException("connection closed in the request head");
        }

        /// <summary>application/x-www-form-urlencoded fields.</summary>
        static Dictionary<string, string> Form(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        public void Dispose()
        {
            m_listener.Stop();
        }
    }
}
