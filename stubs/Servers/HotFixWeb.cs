// Stands in for the game's servers: the hot-fix web HotFix reads: the check {timestamp, url, hash} of each type, the
// file list it points to and the files. The config type holds one changed file, the sensitive-word list that the
// login loads (ResourceMgr.LoadResource); the active type the hall's activity banners; the texture list is empty.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
    internal static class HotFixWeb
    {
        // type -> path under the type's data folder -> content
        static readonly Dictionary<string, Dictionary<string, string>> Files = new Dictionary<string, Dictionary<string, string>>
        {
            ["config"] = new Dictionary<string, string>
            {
                ["source/SensitiveWord.txt"] = "傻逼,操你妈,草泥马,fuck,shit,管理员,官方客服,系统公告,外挂,代练",
            },
            // the hall's activity banners, named after the feature each leads to (placeholder art)
            ["active"] = new Dictionary<string, string>
            {
                ["source/PAOTAI.png"] = "blank",
                ["source/CHONGZHI.png"] = "blank",
            },
        };

        /// <summary>The answer to GET path, or null when there is none. host is host:port as the client asked it.</summary>
        public static byte[] Get(string path, string host)
        {
            // /source/update/<type>/android/... (both URL forms HotFix.GetDownLoadURL builds start with the type),
            // /source/list/<type>, /source/file/<type>/<path>
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || parts[0] != "source")
                return null;
            string type = Uri.UnescapeDataString(parts[2]);
            Dictionary<string, string> files;
            Files.TryGetValue(type, out files);
            switch (parts[1])
            {
                case "update":
                    return Encoding.UTF8.GetBytes(Json.Text(new JsonObject
                    {
                        ["timestamp"] = "0",
                        ["url"] = "http://" + host + "/source/list/" + Uri.EscapeDataString(type),
                        ["hash"] = Crypto.Md5(List(type, files, host)),
                    }));
                case "list":
                    return Encoding.UTF8.GetBytes(List(type, files, host));
                case "file":
                    string content;
                    return files != null && files.TryGetValue(string.Join("/", parts, 3, parts.Length - 3), out content) ? Encoding.UTF8.GetBytes(content) : null;
            }
            return null;
        }

        // [{path, hash, url, timestamp, size}]
        static string List(string type, Dictionary<string, string> files, string host)
        {
            JsonArray list = new JsonArray();
            foreach (KeyValuePair<string, string> file in files ?? new Dictionary<string, string>())
                list.Add(new JsonObject
                {
                    ["path"] = file.Key,
                    ["hash"] = Crypto.Md5(file.Value),
                    ["url"] = "http://" + host + "/source/file/" + Uri.EscapeDataString(type) + "/" + file.Key,
                    ["timestamp"] = "0",
                    ["size"] = Encoding.UTF8.GetByteCount(file.Value),
                });
            return Json.Text(list);
        }
    }
}
