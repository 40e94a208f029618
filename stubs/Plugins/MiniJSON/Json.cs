// Stands in for MiniJSON (namespace MiniJSON, Json.Serialize / Json.Deserialize): objects come out as
// Dictionary<string, object>, arrays as List<object>, integers as long, fractions as double.
// The game only imports the namespace; the parsing and writing are SimpleJson's.
namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            object result;
            return json != null && SimpleJson.SimpleJson.TryDeserializeObject(json, out result) ? result : null;
        }

        public static string Serialize(object obj)
        {
            return SimpleJson.SimpleJson.SerializeObject(obj);
        }
    }
}
