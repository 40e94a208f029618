/*
 * Parses a guild event's kind and user id from server JSON, passing UnDefined to Utils.ParseEnum
 * as the fallback. A null object yields an event whose Kind stays 0, which is no named member
 * because NewApply starts at 1.
 */
using SimpleJson;

public class GuildEvent
{
    public enum Kinds
    {
        NewApply = 1,
        KickedOut,
        UnDefined,
    }

    public Kinds Kind { get; set; }

    public int Userid { get; set; }

    public static GuildEvent CreateFromJsonObject(JsonObject jo)
    {
        var item = new GuildEvent();
        if (jo != null)
        {
            item.Kind = Utils.ParseEnum(Utils.GetInt(jo, "event"), Kinds.UnDefined);
            item.Userid = Utils.GetInt(jo, "uid");
        }
        return item;
    }
}
