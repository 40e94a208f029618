// Stands in for the game's servers: the hot-fix web HotFix reads: the check {timestamp, url, hash} and the file
// list it points to. There are no hot-fix files here: every list is empty.
using System;
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
    internal static class HotFixWeb
    {
        const string EmptyList = "[]";

        /// <summary>The answer to GET path, or null when there is none. host is host:port as the client asked it.</summary>
        public static byte[] Get(string path, string host)
        {
            // /source/update/<type>/android/... (both URL forms HotFix.GetDownLoadURL builds start with the type)
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || parts[0] != "source")
                return null;
            switch (parts[1])
            {
                case "update":
                    return Encoding.UTF8.GetBytes(Json.Text(new JsonObject
                    {
                        ["timestamp"] = "0",
                        ["url"] = "http://" + host + "/source/list/" + Uri.EscapeDataString(parts[2]),
                        ["hash"] = Crypto.Md5(EmptyList),
                    }));
                case "list":
                    return Encoding.UTF8.GetBytes(EmptyList);
            }
            return null;
        }
    }
}
