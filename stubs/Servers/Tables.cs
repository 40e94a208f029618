// Stands in for the game's servers: the game's config tables (Resources/Json/<name>.json), which the servers read
// as the client does: costs, awards, targets and limits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace Servers
{
    internal static class Tables
    {
        static readonly Dictionary<string, JsonObject> s_tables = new Dictionary<string, JsonObject>();

        /// <summary>The table by its file name, read once from the nearest Resources/Json above this program.</summary>
        public static JsonObject Get(string name)
        {
            lock (s_tables)
            {
                JsonObject table;
                if (!s_tables.TryGetValue(name, out table))
                {
                    string dir = AppContext.BaseDirectory;
                    while (!Directory.Exists(Path.Combine(dir, "Resources", "Json")))
                        dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                    table = Json.Parse(File.ReadAllText(Path.Combine(dir, "Resources", "Json", name + ".json")));
                    s_tables[name] = table;
                }
                return table;
            }
        }

        /// <summary>A row of a table by its id, or null.</summary>
        public static JsonObject Row(string name, int id)
        {
            return Get(name)[id.ToString()] as JsonObject;
        }
    }
}
