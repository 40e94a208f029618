// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (HttpClient), finished inside the frame loop.
// Like Unity's, it goes through the proxy that the standard http_proxy variable names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_http = new HttpClient(new SocketsHttpHandler { Proxy = new EnvironmentProxy(), AutomaticDecompression = DecompressionMethods.All }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> s_running = new List<WWW>();
        const int WaitMilliseconds = 10000;     // how long a frame waits for running requests before it goes on without them

        // http_proxy, read at each request: the proxy for http:// URLs while it is set
        sealed class EnvironmentProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination)
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (string.IsNullOrEmpty(proxy) || destination.Scheme != "http") return null;
                return new Uri(proxy.Contains("://") ? proxy : "http://" + proxy);
            }
            public bool IsBypassed(Uri host) { return GetProxy(host) == null; }
        }

        sealed class Result
        {
            public byte[] bytes;
            public string error;
        }

        readonly string m_url;
        readonly Task<Result> m_task;
        bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error, m_text;
        Texture2D m_texture;

        public WWW(string url) : this(url, null) { }
        // with a form: a POST of its fields; without: a GET
        public WWW(string url, WWWForm form)
        {
            m_url = url;
            byte[] body = form != null ? form.data : null;
            m_task = Task.Run(() => Fetch(url, body));
            lock (s_running) s_running.Add(this);
        }

        static async Task<Result> Fetch(string url, byte[] postData)
        {
            Result r = new Result();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path)) r.bytes = File.ReadAllBytes(path);
                    else r.error = "Couldn't open file " + path;
                    return r;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage resp = await s_http.SendAsync(req).ConfigureAwait(false))
                {
                    r.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if ((int)resp.StatusCode >= 400) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                r.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
            }
            return r;
        }

        // called by the frame loop: waits (up to WaitMilliseconds) for running requests, then ends the finished ones
        internal static void FinishRequests()
        {
            WWW[] running;
            lock (s_running) running = s_running.ToArray();
            if (running.Length == 0) return;
            List<Task> tasks = new List<Task>();
            foreach (WWW w in running) tasks.Add(w.m_task);
            // Unity never holds a frame for a request; here each frame blocks for up to
            // WaitMilliseconds on unfinished requests, so a request that ends within that time is
            // done before the frame's scripts run.
            try { Task.WaitAll(tasks.ToArray(), WaitMilliseconds); }
            catch (AggregateException) { }
            foreach (WWW w in running)
            {
                if (!w.m_task.IsCompleted) continue;
                Result r = w.m_task.Result;
                w.m_bytes = r.bytes ?? new byte[0];
                w.m_error = r.error;
                w.m_done = true;
                lock (s_running) s_running.Remove(w);
            }
        }

        internal static void Clear() { lock (s_running) s_running.Clear(); }

        public override bool keepWaiting { get { return !m_done; } }
        public string url { get { return m_url; } }
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Unity reports download progress between 0 and 1 while the request runs; here it stays 0
        /// until the frame loop finishes the request, then jumps to 1.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes; } }
        public string text
        {
            get
            {
                if (!m_done) return "";
                return m_text ?? (m_text = TextAsset.Decode(m_bytes));
            }
        }
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    if (m_done) m_texture.LoadImage(m_bytes);
                }
                return m_texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(m_bytes); }

        internal static string EscapeURL(string s)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    // the fields go out as application/x-www-form-urlencoded, each name and value percent-encoded
    public class WWWForm
    {
        readonly StringBuilder m_body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_body.Length > 0) m_body.Append('&');
            m_body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// <summary>
        /// Unity's WWWForm also takes binary fields, which switch it to multipart/form-data; here
        /// data is only the urlencoded text fields.
        /// </summary>
        public byte[] data { get { return Encoding.UTF8.GetBytes(m_body.ToString()); } }
    }
}
