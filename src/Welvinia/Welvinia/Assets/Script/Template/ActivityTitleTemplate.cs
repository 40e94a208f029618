/*
 * Stores an activity title entry: the id plus the name and icon strings exactly as read, with the
 * name not passed through Localization.
 */
using FrameWork;

public class ActivityTitleTemplate : ITemplate
{
    #region ITemplate 成员

    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        Name = Utils.GetString(js, "name");
        Icon = Utils.GetString(js, "icon");
    }

    #endregion ITemplate 成员

    /// <summary>
    ///   活动ID
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    ///   活动起名
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    ///   活动图片
    /// </summary>
    public string Icon { get; private set; }
}
