/*
 * Fills one reward step from an id and a JSON object: a description, the login and level
 * requirements read from the mission object, and a single award item. Its manager is nested inside
 * this class, so outside code refers to it as FifteenRechargeTemplate.FifteenRechargeTemplateMgr.
 */
using FrameWork;

/// <summary>
/// 十连充奖励
/// </summary>
public class FifteenRechargeTemplate : ITemplate
{
    public void Analysic(int templateId, SimpleJson.JsonObject templateJson)
    {
        TemplateId = templateId;
        Desc = Utils.GetString(templateJson, "desc");

        // Both requirements come from the same mission object, which is fetched again on each
        // line.
        LoginDay = Utils.GetInt(Utils.GetJson(templateJson, "mission"), "login");
        Level = Utils.GetInt(Utils.GetJson(templateJson, "mission"), "level");

        Award = Item.CreateItemFromJson(Utils.GetJson(templateJson, "award"));
    }

    /// <summary>
    /// 模板ID
    /// </summary>
    public int TemplateId { get; private set; }

    /// <summary>
    /// 描述
    /// </summary>
    public string Desc { get; private set; }

    /// <summary>
    /// 登录条件
    /// </summary>
    public int LoginDay { get; private set; }

    /// <summary>
    ///  等级条件
    /// </summary>
    public int Level { get; private set; }

    /// <summary>
    /// 奖励
    /// </summary>
    public Item Award { get; private set; }

    public class FifteenRechargeTemplateMgr : TemplateMgr<FifteenRechargeTemplateMgr, FifteenRechargeTemplate>
    {
        public FifteenRechargeTemplateMgr()
        {
            Load("fifteenRecharge");
        }
    }
}
