/*
 * Maps one guild exchange record from server JSON onto flat properties, reading every key without
 * checking for null first. Consume and Income go through Item.CreateItemFromJson, so each is null
 * when its sub-object has no pairs and holds only the last id–count pair when it has several.
 */
using SimpleJson;


public class GuildExchangeRecord
{
    public int Id { get; set; }

    public int Uid { get; set; }

    public int Gid { get; set; }

    public int Status { get; set; }

    public string Date { get; set; }

    public Item Consume { get; set; }

    public Item Income { get; set; }

    public int Customer { get; set; }

    public static GuildExchangeRecord ExRecCreateFromJsonObject(JsonObject jo)
    {
        GuildExchangeRecord record = new GuildExchangeRecord();
        record.Id = Utils.GetInt(jo, "id");
        record.Uid = Utils.GetInt(jo, "uid");
        record.Gid = Utils.GetInt(jo, "gid");
        record.Status = Utils.GetInt(jo, "status");
        record.Date = Utils.GetString(jo, "date");
        record.Consume = Item.CreateItemFromJson(Utils.GetJson(jo, "consume"));
        record.Income = Item.CreateItemFromJson(Utils.GetJson(jo, "income"));
        record.Customer = Utils.GetInt(jo, "customer");
        return record;
    }
}
