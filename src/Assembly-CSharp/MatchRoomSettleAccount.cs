/*
 * Builds a match settlement from server JSON. The round score and the VIP and times bonuses come
 * from the top level, while the daily rank, top score and award come from the nested "dailyRank"
 * object. Award is null when that award object has no pairs.
 */
using SimpleJson;
/// <summary>
/// 比赛房间结算信息
/// </summary>
public class MatchRoomSettleAccount
{
    public static MatchRoomSettleAccount CreateFromJsonObject(JsonObject jo)
    {
        // The dailyRank object is fetched once and reused for the three rank fields below.
        JsonObject rank = Utils.GetJson(jo, "dailyRank");
        return new MatchRoomSettleAccount()
        {
            RoundScore = Utils.GetULong(jo, "finalScore"),
            VipAdd = Utils.GetFloat(jo, "vip_add"),
            TimesAdd = Utils.GetFloat(jo, "times_add"),
            DayRank = Utils.GetInt(rank, "rank"),
            DayTopScore = Utils.GetULong(rank, "score"),
            Award = Item.CreateItemFromJson(Utils.GetJson(rank, "award")),
        };
    }
    /// <summary>
    /// 积分
    /// </summary>
    public ulong RoundScore { get; set; }
    /// <summary>
    /// VIP加成
    /// </summary>
    public float VipAdd { get; set; }
    /// <summary>
    /// 比赛次数加成
    /// </summary>
    public float TimesAdd { get; set; }
    /// <summary>
    /// 最高积分
    /// </summary>
    public ulong DayTopScore { get; set; }
    /// <summary>
    /// 玩家当前排行
    /// </summary>
    public int DayRank { get; set; }
    /// <summary>
    /// 玩家奖励
    /// </summary>
    public Item Award { get; set; }
}
