/*
 * Fills one game type, whose class is spelled GametypeTempalte. It reads a localized name, an
 * icon, the uiRank value stored as rank, and entry limits that GameLimit parses from the gameLimit
 * object. Only the name passes through Localization.
 */
using System.Collections.Generic;
using FrameWork;

/// <summary>
///   GameType.Json加载的信附件
/// </summary>
public class GametypeTempalte : ITemplate
{
    #region ITemplate 成员

    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        TemplateId = id;
        Name = Localization.Get(Utils.GetString(js, "name"));
        Icon = Utils.GetString(js, "icon");
        rank=Utils.GetInt(js,"uiRank");
        // The whole gameLimit object is handed to the list factory on GameLimit.
        LimitList = GameLimit.CreateItemListFromJson(Utils.GetJson(js, "gameLimit"));

    }

    #endregion

    /// <summary>
    ///   模板ID
    /// </summary>
    public int TemplateId { get; private set; }

    /// <summary>
    ///   游戏类型名称
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    ///   游戏类型的标示
    /// </summary>
    public string Icon { get; private set; }

    /// <summary>
    ///   在叶面中的显示权重
    /// </summary>
    public int rank { get; private set; }
    /// <summary>
    /// 进入游戏中的限制
    /// </summary>
    public List<GameLimit> LimitList { get; private set; }
}
