/*
 * Builds rank-list entries from server JSON. An entry's name comes from "nickName", or failing
 * that from "rank", and its score comes from "score". CreateListFromJsonObject parses each array
 * element and adds the result in array order.
 */
using SimpleJson;
using System.Collections.Generic;

/// <summary>
/// 玩家排行榜
/// </summary>
public class MatchRankPlayerInfo
{
    /// <summary>
    /// 玩家名称或排名
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 玩家分数
    /// </summary>
    public ulong Score { get; set; }

    /// <summary>
    /// 创建排行榜信息
    /// </summary>
    /// <returns>The from json object.</returns>
    /// <param name="jo">Jo.</param>
    public static MatchRankPlayerInfo CreateFromJsonObject(JsonObject jo)
    {
        var info = new MatchRankPlayerInfo();
        // nickName takes precedence. Without it, a rank of 3 gives the label "第3名积分". With neither
        // key, Name stays null.
        if (jo.ContainsKey("nickName"))
        {
            info.Name = Utils.GetString(jo, "nickName");
        }
        else if (jo.ContainsKey("rank"))
        {
            info.Name = "第" + Utils.GetString(jo, "rank") + "名积分";
        }
        if (jo.ContainsKey("score"))
        {
            info.Score = Utils.GetULong(jo, "score");
        }
        else
        {
            // An entry without "score" returns null, and the list builder adds it as it is, so the
            // list can hold null elements that callers must skip.
            return null;
        }
        return info;
    }
    /// <summary>
    /// 玩家排行榜列表
    /// </summary>
    /// <returns>The from json object.</returns>
    /// <param name="js">Js.</param>
    public static List<MatchRankPlayerInfo> CreateListFromJsonObject(JsonArray js)
    {
        var ret = new List<MatchRankPlayerInfo>();
        js.ForEach((item) =>
        {
            var json = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(item.ToString());
            ret.Add(MatchRankPlayerInfo.CreateFromJsonObject(json));
        });
        return ret;
    }
}
