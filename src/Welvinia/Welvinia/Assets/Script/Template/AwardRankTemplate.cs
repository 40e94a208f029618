/*
 * Fills one rank entry: a localized name, two floats, and a string-to-float table built from the
 * awardRate object.
 */
using System.Collections.Generic;
using FrameWork;

public class AwardRankTemplate : ITemplate
{
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        RankName = Localization.Get(Utils.GetString(js, "name"));
        SelectRate = Utils.GetFloat(js, "selectRate");
        BasicPool = Utils.GetFloat(js, "basicPool");
        // A fresh dictionary is made on each Analysic call, so parsing again replaces the table
        // rather than adding to it. Each value is passed through its string form first, for
        // example 0.05 becomes "0.05" before TryParseFloat.
        AwardRate = new Dictionary<string, float>();
        SimpleJson.JsonObject array = Utils.GetJson(js, "awardRate");
        Utils.ForEach(array, (s, o) =>
                {
                    AwardRate.Add(s, Utils.TryParseFloat(o.ToString()));
                });
    }

    /// <summary>
    ///   活动ID
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    ///   礼券名
    /// </summary>
    public string RankName { get; private set; }

    /// <summary>
    ///   选取的几率
    /// </summary>
    public float SelectRate { get; private set; }

    /// <summary>
    ///   基奖池
    /// </summary>
    public float BasicPool { get; private set; }

    /// <summary>
    ///   奖励的亲率
    /// </summary>
    public Dictionary<string, float> AwardRate { get; private set; }
}
