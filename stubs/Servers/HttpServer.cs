// Stands in for the game's servers: the HTTP side on 127.0.0.1 — the account API (POST, form fields) and the
// hot-fix web (GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    internal sealed class HttpServer : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly AccountApi m_accounts;
        readonly Store m_store;

        public HttpServer(int port, Store store, int gatePort)
        {
            m_store = store;
            m_accounts = new AccountApi(store, gatePort);
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            Task.Run(Loop);
        }

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string host = request.Url.Authority;
            byte[] answer;
            try
            {
                if (request.HttpMethod == "POST" && m_accounts.Has(path))
                {
                    string body;
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    JsonObject result;
                    lock (m_store.Lock)
                    {
                        result = m_accounts.Handle(path, Form(body), request.LocalEndPoint.Address.ToString());
                    }
                    Console.WriteLine("POST " + path + " -> " + Json.Text(result));
                    answer = Encoding.UTF8.GetBytes(Json.Text(result));
                }
                else
                {
                    answer = HotFixWeb.Get(path, host);
                    Console.WriteLine("GET " + path + (answer == null ? " -> 404" : ""));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(request.HttpMethod + " " + path + " failed: " + e);
                context.Response.StatusCode = 500;
                context.Response.Close();
                return;
            }
            if (answer == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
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
            m_listener.Close();
        }
    }
}
