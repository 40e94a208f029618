/*
 * Pairs a minimum level and VIP level read from JSON, and holds a promote entry's key, active
 * value and cost item.
 */
using SimpleJson;

public class GuildLimit {
	public int Level { get; set; }
	public int VipLevel { get; set; }
	public static GuildLimit CreateFromJsonObject(JsonObject js) {
		return new GuildLimit() {
			Level = Utils.GetInt(js, "level"),
			VipLevel = Utils.GetInt(js, "vip_level")
		};
	}
}

public class PromoteTemplate
{
    public string ID { get; set; }
    public int Value { get; set; }
    public Item CostItem { get; set; }
}
