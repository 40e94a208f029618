// Stands in for NGUI's Localization: a key -> text table read from the game's language file
// (Resources/<Language of the settings' [Define] section>, or the hot-fix copy given to LoadCSV).
// The file is CSV: a header line (KEY,<language>...) then one "key,text" line per entry;
// a field may be quoted ("..."), with "" for a quote and line breaks kept inside the quotes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization
{
    static Dictionary<string, string> m_dic = new Dictionary<string, string>();
    static bool m_loaded;

    // The game makes one at start, once the settings are read: the language they name is loaded then.
    public Localization()
    {
        Init();
    }

    // Until a language file is loaded, each look-up tries the settings' language again.
    static void Init()
    {
        if (m_loaded)
        {
            return;
        }
        TextAsset config = Resources.Load<TextAsset>("DefineConfig");
        string lang = null;
        if (config != null)
        {
            foreach (string line in config.text.Split('\n'))
            {
                if (line.StartsWith("Language|"))
                {
                    lang = line.Substring(9).Trim();
                    break;
                }
            }
        }
        TextAsset ta = string.IsNullOrEmpty(lang) ? null : Resources.Load<TextAsset>(lang);
        if (ta != null)
        {
            LoadCSV(ta.bytes);
        }
    }

    public static bool LoadCSV(byte[] bytes)
    {
        if (bytes == null)
        {
            return false;
        }
        m_loaded = true;
        string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        List<List<string>> rows = ReadRows(text);
        if (rows.Count == 0)
        {
            return false;
        }
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row.Count < 2 || string.IsNullOrEmpty(row[0]))
            {
                continue;
            }
            m_dic[row[0]] = row[1];
        }
        return true;
    }

    public static string Get(string key, bool warnIfMissing = true)
    {
        Init();
        string val;
        if (key != null && m_dic.TryGetValue(key, out val))
        {
            return val;
        }
        return key;
    }

    static List<List<string>> ReadRows(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                {
                    sb.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    sb.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(sb.ToString());
                sb.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(sb.ToString());
                sb.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                sb.Append(c);
            }
        }
        if (sb.Length > 0 || row.Count > 0)
        {
            row.Add(sb.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
