/*
 * Holds one exchange record parsed from JSON: id and time at the top level, and phone, name and
 * address inside its info object, with -1 or empty-string defaults.
 */
using System.Text;
using FrameWork;
using SimpleJson;

public class ExchangeRecord
{
    public int id;
    public string phone;
    public string time;
    public string address;
    public string name;

    public ExchangeRecord(JsonObject js)
    {
        id = Utils.GetInt(js, "id", -1);
        time = Utils.GetString(js, "time", string.Empty);
        JsonObject info = Utils.GetJson(js, "info");
        phone = Utils.GetString(info, "phone", string.Empty);
        name = Utils.GetString(info, "name", string.Empty);
        address = Utils.GetString(info, "address", string.Empty);
    }
}
