/*
 * Fills one jackpot entry: a localized name, a rate, the basicPool object kept as raw JSON, and a
 * key-to-float table from awardRate. Unlike AwardRankTemplate, each value is passed to
 * TryParseFloat directly rather than through ToString.
 */
using System.Collections.Generic;

/// <summary>
/// 彩金
/// </summary>
public class CaiJinTemplate : FrameWork.ITemplate
{
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        Name = Localization.Get(Utils.GetString(js, "name"));
        Rate = Utils.GetFloat(js, "rate");
        BasicPool = Utils.GetJson(js, "basicPool");
        AwardRate = new Dictionary<string, float>();
        Utils.ForEach(Utils.GetJson(js, "awardRate"), (k, v) =>
         {
             AwardRate.Add(k, Utils.TryParseFloat(v));
         });
    }

    public int ID { get; private set; }

    public string Name { get; private set; }

    public float Rate { get; private set; }

    public SimpleJson.JsonObject BasicPool { get; private set; }

    /// <summary>
    /// 奖励的概率
    /// </summary>
    public Dictionary<string, float> AwardRate { get; private set; }
}
