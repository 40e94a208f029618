using SimpleJson;

/// <summary>
/// 限量能量兑换信息
/// </summary>
public class LimitEnergyMessage
{
    /// <summary>
    /// 活动时间
    /// </summary>
    /// <value>The time of the activity.</value>
    public string ActivityTime { get; set; }
    /// <summary>
    /// 兑换物品
    /// </summary>
    /// <value>消耗物品.</value>
    public Item CostItem { get; set; }
    /// <summary>
    /// 获取物品
    /// </summary>
    /// <value>输出物品.</value>
    public Item OutItem { get; set; }
    /// <summary>
    /// 在线宝箱奖励
    /// </summary>
    /// <value>在线宝箱奖励.</value>
    public Item OtherItem { get; set; }
    /// <summary>
    /// 已兑换能量
    /// </summary>
    /// <value>已兑换能量.</value>
    public Item CurrentRawItem { get; set; }
    /// <summary>
    /// 已兑换核弹
    /// </summary>
    /// <value>已兑换核弹.</value>
    public Item CurrentOutItem { get; set; }
    /// <summary>
    /// 创建限量能量兑换信息
    /// </summary>
    /// <returns>兑换信息.</returns>
    /// <param name="js">接收服务器端的信息.</param>
    public static LimitEnergyMessage CreateFromJsonObject(JsonObject js)
    {
        var item = new LimitEnergyMessage();
        // These are null when the matching object has no entries.
        item.CostItem = Item.CreateItemFromJson(Utils.GetJson(js, "rawItem"));
        item.OutItem = Item.CreateItemFromJson(Utils.GetJson(js, "outItem"));
        item.OtherItem = Item.CreateItemFromJson(Utils.GetJson(js, "otherItem"));
        // Keeps only the first 10 characters. A shorter string throws ArgumentOutOfRangeException.
        var beginTime = Utils.GetString(js, "beginTime").Substring(0, 10);
        var endTime = Utils.GetString(js, "endTime").Substring(0, 10);
        item.ActivityTime = beginTime + " 至 " + endTime;
        // Reads the "itemId" and "num" fields instead of an id-to-count pair. It is built through
        // the constructor, so it is never null, even when the object is missing.
        item.CurrentRawItem = new Item(Utils.GetInt(Utils.GetJson(js, "currentRawItem"), "itemId"),Utils.GetInt(Utils.GetJson(js, "currentRawItem"),"num"));
        item.CurrentOutItem = new Item(Utils.GetInt(Utils.GetJson(js, "currentOutItem"), "itemId"), Utils.GetInt(Utils.GetJson(js, "currentOutItem"), "num"));
        return item;
    }
}
