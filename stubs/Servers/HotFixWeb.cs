// Stands in for the game's servers: the CDN files ResourceMgr reads (version, notice, message) and the hot-fix
// web HotFix reads: the check {timestamp, url, hash}, the file list [{path, size, hash, url, timestamp}] and the files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class HotFixWeb
    {
        const string VersionFile = "/ConfigurationFiles/version/version.txt";
        const string NoticeFile = "/ConfigurationFiles/notice/notice.txt";
        const string MessageFile = "/ConfigurationFiles/message/message.txt";

        /// <summary>Folder of hot-fix files, one sub-folder a type as the client names it ("config", "xjconfig",
        /// "active", ...); null serves empty lists.</summary>
        readonly string m_dir;

        public HotFixWeb(string dir)
        {
            m_dir = dir == null ? null : Path.GetFullPath(dir);
        }

        /// <summary>The answer to GET path, or null when there is none. host is host:port as the client asked it.</summary>
        public byte[] Get(string path, string host)
        {
            if (path.EndsWith(VersionFile, StringComparison.Ordinal))
                return Text(Version(host));
            if (path.EndsWith(NoticeFile, StringComparison.Ordinal))
                return Text(new JsonObject { ["0"] = new JsonObject { ["title"] = "公告", ["content"] = "欢迎来到捕鱼世界！" } });
            if (path.EndsWith(MessageFile, StringComparison.Ordinal))
                return Text(new JsonObject { ["0"] = new JsonObject { ["content"] = "欢迎来到捕鱼世界！" } });

            // /source/update/<type>/android/... (both URL forms HotFix.GetDownLoadURL builds start with the type)
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || parts[0] != "source")
                return null;
            string type = parts[2];
            switch (parts[1])
            {
                case "update":
                    string list = Json.Text(List(type, host));
                    return Text(new JsonObject
                    {
                        ["timestamp"] = LastWrite(type).ToString(),
                        ["url"] = "http://" + host + "/source/list/" + Uri.EscapeDataString(type),
                        ["hash"] = Crypto.Md5(list),
                    });
                case "list":
                    return Text(List(type, host));
                case "file":
                    string file = File(type, string.Join("/", parts, 3, parts.Length - 3));
                    return file == null ? null : System.IO.File.ReadAllBytes(file);
            }
            return null;
        }

        static byte[] Text(JsonNode node)
        {
            return Encoding.UTF8.GetBytes(Json.Text(node));
        }

        /// <summary>The version file: this server as account API and hot-fix web, no forced update. The exchange,
        /// recharge, report and download addresses point here too and are not served (no payment succeeds).</summary>
        static JsonObject Version(string host)
        {
            return new JsonObject
            {
                ["serverId"] = 1,
                ["ip"] = host,
                ["exchangeweb"] = "http://" + host + "/exchange",
                ["hotfixweb"] = "http://" + host + "/source",
                ["rechargeRegister"] = "http://" + host + "/recharge",
                ["reportURL"] = "http://" + host + "/report",
                ["extendinfo"] = string.Empty,
                ["versionSwitch"] = new JsonObject(),
                ["hotFix"] = new JsonObject { ["type"] = 0, ["content"] = string.Empty, ["downloadURL"] = "http://" + host + "/download" },
            };
        }

        string TypeDir(string type)
        {
            if (m_dir == null || type.Contains("..") || type.Contains('/'))
                return null;
            string dir = Path.Combine(m_dir, type);
            return Directory.Exists(dir) ? dir : null;
        }

        IEnumerable<string> Files(string type)
        {
            string dir = TypeDir(type);
            if (dir == null)
                return new string[0];
            string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        string File(string type, string relative)
        {
            string dir = TypeDir(type);
            if (dir == null)
                return null;
            string file = Path.GetFullPath(Path.Combine(dir, relative));
            return file.StartsWith(dir + Path.DirectorySeparatorChar, StringComparison.Ordinal) && System.IO.File.Exists(file) ? file : null;
        }

        JsonArray List(string type, string host)
        {
            JsonArray list = new JsonArray();
            string dir = TypeDir(type);
            foreach (string file in Files(type))
            {
                string relative = Path.GetRelativePath(dir, file).Replace(Path.DirectorySeparatorChar, '/');
                byte[] bytes = System.IO.File.ReadAllBytes(file);
                string url = "http://" + host + "/source/file/" + Uri.EscapeDataString(type) + "/" + string.Join("/", Array.ConvertAll(relative.Split('/'), Uri.EscapeDataString));
                list.Add(new JsonObject
                {
                    ["path"] = relative,
                    ["size"] = bytes.Length,
                    ["hash"] = Crypto.Md5(bytes),
                    ["url"] = url,
                    ["timestamp"] = new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(file)).ToUnixTimeMilliseconds().ToString(),
                });
            }
            return list;
        }

        long LastWrite(string type)
        {
            long last = 0;
            foreach (string file in Files(type))
            {
                last = Math.Max(last, new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(file)).ToUnixTimeMilliseconds());
            }
            return last;
        }
    }
}
