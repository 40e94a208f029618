/*
 * Builds match award records from server JSON, one per array element in CreateListFromJsonObject.
 * Unknown type or status codes are passed to ParseEnum with the fallbacks Daily and Finish. Award
 * comes from Item.CreateItemFromJson, so it is null when the "award" object has no pairs and keeps
 * only the last pair when there are several.
 */
using SimpleJson;
using System.Collections.Generic;
/// <summary>
/// 参加比赛奖励信息
/// </summary>
public class MatchRoomAward
{
    public static MatchRoomAward CreateFromJsonObject(JsonObject jo)
    {
        // Date keeps only the first ten characters of "date"; a string shorter than ten characters
        // makes Substring throw ArgumentOutOfRangeException.
        return new MatchRoomAward()
        {
            AwardId = Utils.GetInt(jo, "id"),
            RankType = Utils.ParseEnum<MatchAwardType>(Utils.GetInt(jo, "type"), MatchAwardType.Daily),
            Rank = Utils.GetInt(jo, "rank"),
            Date = Utils.GetString(jo, "date").Substring(0, 10),
            Status = Utils.ParseEnum<MatchAwardStatus>(Utils.GetInt(jo, "status"), MatchAwardStatus.Finish),
            Award = Item.CreateItemFromJson(Utils.GetJson(jo, "award")),
        };
    }

    /// <summary>
    /// 奖励id
    /// </summary>
    public int AwardId { get; set; }
    /// <summary>
    /// 类型
    /// </summary>
    public MatchAwardType RankType { get; set; }
    /// <summary>
    /// 排行
    /// </summary>
    public int Rank { get; set; }
    /// <summary>
    /// 日期时间
    /// </summary>
    public string Date { get; set; }
    /// <summary>
    /// 奖励状态
    /// </summary>
    public MatchAwardStatus Status { get; set; }
    /// <summary>
    /// 奖励
    /// </summary>
    public Item Award { get; set; }

    /// <summary>
    /// 创建奖励列表
    /// </summary>
    /// <returns>The list from json object.</returns>
    /// <param name="js">Js.</param>
    public static List<MatchRoomAward> CreateListFromJsonObject(JsonArray js)
    {
        var ret = new List<MatchRoomAward>();
        js.ForEach((item) =>
        {
            // Each element is serialised and reparsed as a JsonObject before CreateFromJsonObject
            // reads it.
            var json = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
            ret.Add(MatchRoomAward.CreateFromJsonObject(json));
        });
        return ret;
    }
}
