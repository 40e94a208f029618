using Debuger = FrameWork.Debuger;
/// <summary>
/// BOSS模板
/// </summary>
public class BossTemplate : FrameWork.ITemplate
{
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        TemplateId = id;
        Name = Localization.Get(Utils.GetString(js, "name"));
        // "openTime" is kept as an unparsed string in GetTime. Only Name is localized.
        GetTime = Utils.GetString(js, "openTime");
        ShedNum = Utils.GetInt(js, "shedNum");
    }

    /// <summary>
    /// BOSS模板ID
    /// </summary>
    public int TemplateId { get; private set; }
    /// <summary>
    /// BOSS名
    /// </summary>
    public string Name { get; private set; }
    /// <summary>
    /// 时间
    /// </summary>
    public string GetTime { get; private set; }
    /// <summary>
    /// BOSS出现的弹幕
    /// </summary>
    public int ShedNum { get; private set; }
}
