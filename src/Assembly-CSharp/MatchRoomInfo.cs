/*
 * Builds a match room's state from server JSON. This covers the room status, whether joining is
 * allowed, the challenge count, the entry cost as an Item, the current bullets and the score.
 * ChangeStatus reads just the status, using the same Close fallback as the full parse.
 */
using SimpleJson;

/// <summary>
/// 比赛房间信息
/// </summary>
public class MatchRoomInfo
{
    public static MatchRoomInfo CreateFromJsonObject(JsonObject jo)
    {
        var info = new MatchRoomInfo();
        // An unknown status code is passed to ParseEnum with Close as the fallback.
        info.Status = Utils.ParseEnum<MatchRoomStatus>(Utils.GetInt(jo, "status"), MatchRoomStatus.Close);
        info.IsAllow = Utils.GetBool(jo, "allow");
        info.ChallengeTimes = Utils.GetInt(jo, "times");
        info.JoinCost = Item.CreateItemFromJson(Utils.GetJson(jo, "cost"));
        // CurrentBullet is read from the "token" key, not from a bullet-named key.
        info.CurrentBullet = Utils.GetInt(jo, "token");
        info.CurrentScore = Utils.GetULong(jo, "score");
        return info;
    }
    /// <summary>
    /// 比赛状态
    /// </summary>
    public MatchRoomStatus Status { get; set; }
    /// <summary>
    ///能否参加比赛
    /// </summary>
    public bool IsAllow { get; set; }
    /// <summary>
    /// 比赛次数
    /// </summary>
    public int ChallengeTimes { get; set; }
    /// <summary>
    /// 参加比赛消耗
    /// </summary>
    public Item JoinCost { get; set; }
    /// <summary>
    /// 当前子弹
    /// </summary>
    public int CurrentBullet { get; set; }
    /// <summary>
    /// 积分
    /// </summary>
    public ulong CurrentScore { get; set; }

    public static MatchRoomStatus ChangeStatus(JsonObject jo)
    {
        return Utils.ParseEnum<MatchRoomStatus>(Utils.GetInt(jo, "status"), MatchRoomStatus.Close);
    }
}
