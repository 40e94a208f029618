using FrameWork;

/// <summary>
/// 背景模板
/// </summary>
public class BGTemplate : ITemplate
{

    #region ITemplate 成员

    public void Analysic(int templateId, SimpleJson.JsonObject templateJson)
    {
        ID = templateId;
        // There are four separate keys: path and netpath feed the main track, and normalpath and
        // normalnetpath feed LightPath and LightNetPath.
        Path = Utils.GetString(templateJson, "path");
        NetPath = Utils.GetString(templateJson, "netpath");
        LightPath = Utils.GetString(templateJson, "normalpath");
        LightNetPath = Utils.GetString(templateJson, "normalnetpath");
    }

    #endregion

    /// <summary>
    /// 背景ID
    /// </summary>
    public int ID { get; private set; }
    /// <summary>
    /// 背景音乐路径
    /// </summary>
    public string Path { get; private set; }
    /// <summary>
    /// 背景音乐网络路径
    /// </summary>
    public string NetPath { get; private set; }
    /// <summary>
    /// 轻音乐路径
    /// </summary>
    public string LightPath { get; private set; }
    /// <summary>
    /// 轻音乐网络路径
    /// </summary>
    public string LightNetPath { get; private set; }
}
