// Stands in for OrgLitJson (a LitJson build: JsonMapper, JsonData). The game's files only import
// the namespace; the mapper reads and writes JSON through SimpleJson.
using System.Collections.Generic;

namespace OrgLitJson
{
    public class JsonData
    {
        readonly object m_value;

        public JsonData(object value)
        {
            m_value = value;
        }

        public JsonData this[string key]
        {
            get { return new JsonData(((IDictionary<string, object>)m_value)[key]); }
        }

        public JsonData this[int index]
        {
            get { return new JsonData(((IList<object>)m_value)[index]); }
        }

        public int Count
        {
            get { return m_value is IDictionary<string, object> d ? d.Count : ((IList<object>)m_value).Count; }
        }

        public string ToJson()
        {
            return SimpleJson.SimpleJson.SerializeObject(m_value);
        }

        public override string ToString()
        {
            return m_value is string s ? s : ToJson();
        }
    }

    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            return SimpleJson.SimpleJson.SerializeObject(obj);
        }

        public static JsonData ToObject(string json)
        {
            return new JsonData(SimpleJson.SimpleJson.DeserializeObject(json));
        }
    }
}
