// Stands in for the SimpleJson library (namespace SimpleJson: JsonObject, JsonArray,
// SimpleJson.SerializeObject / DeserializeObject) that the game reads every config table
// and every server message with. Integers come out as long, fractions as double,
// objects as JsonObject, arrays as JsonArray; ToString() of a JsonObject/JsonArray is its compact JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }

    public class JsonArray : List<object>
    {
        public JsonArray() { }

        internal JsonArray(int capacity) : base(capacity) { }

        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }

    public static class SimpleJson
    {
        static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 256 };

        public static object DeserializeObject(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), s_options))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException e)
            {
                throw new System.Runtime.Serialization.SerializationException("Invalid JSON string", e);
            }
        }

        public static T DeserializeObject<T>(string json)
        {
            // This only casts the parsed value. SimpleJson maps a JsonObject onto the fields and
            // properties of T; here a class type throws InvalidCastException. So does asking for
            // int when the number was parsed as long.
            return (T)DeserializeObject(json);
        }

        public static bool TryDeserializeObject(string json, out object obj)
        {
            try
            {
                obj = DeserializeObject(json);
                return true;
            }
            catch (Exception)
            {
                obj = null;
                return false;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = ToObject(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JsonArray arr = new JsonArray(e.GetArrayLength());
                    foreach (JsonElement v in e.EnumerateArray()) arr.Add(ToObject(v));
                    return arr;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    ulong u;
                    if (e.TryGetUInt64(out u)) return u;
                    return e.GetDouble();
                default: return null;
            }
        }

        public static string SerializeObject(object json)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, json);
            return sb.ToString();
        }

        internal static void Write(StringBuilder sb, object v)
        {
            if (v == null) { sb.Append("null"); return; }
            if (v is string s) { WriteString(sb, s); return; }
            if (v is bool b) { sb.Append(b ? "true" : "false"); return; }
            if (v is char c) { WriteString(sb, c.ToString()); return; }
            if (v is Enum) { sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (v is double d) { sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return; }
            if (v is float f) { sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return; }
            if (v is IConvertible && v.GetType().IsPrimitive || v is decimal) { sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture)); return; }
            // JsonObject, Dictionary and Hashtable alike
            if (v is IDictionary dic)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry kv in dic)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, Convert.ToString(kv.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, kv.Value);
                }
                sb.Append('}');
                return;
            }
            if (v is IEnumerable list)
            {
                sb.Append('[');
                bool first = true;
                foreach (object o in list)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, o);
                }
                sb.Append(']');
                return;
            }
            // a plain object: its public fields and readable properties
            sb.Append('{');
            bool firstMember = true;
            foreach (MemberInfo m in v.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                object value;
                if (m is FieldInfo fi) value = fi.GetValue(v);
                else if (m is PropertyInfo pi && pi.CanRead && pi.GetIndexParameters().Length == 0) value = pi.GetValue(v, null);
                else continue;
                if (!firstMember) sb.Append(',');
                firstMember = false;
                WriteString(sb, m.Name);
                sb.Append(':');
                Write(sb, value);
            }
            sb.Append('}');
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
