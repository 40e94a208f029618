/*
 * One entry requirement stored as a pair of strings. CreateItemListFromJson turns each key and
 * value of a JSON object into a GameLimit, storing the value through ToString.
 */
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// 进入游戏的一条限制：Key 为限制类型（1001 等级，1002 VIP 等级...），Value 为要求的值
/// </summary>
public class GameLimit
{
    public string Key { get; private set; }
    public string Value { get; private set; }

    public GameLimit(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public static List<GameLimit> CreateItemListFromJson(JsonObject js)
    {
        var lt = new List<GameLimit>();
        Utils.ForEach(js, (k, v) =>
        {
            lt.Add(new GameLimit(k, v.ToString()));
        });
        return lt;
    }
}
