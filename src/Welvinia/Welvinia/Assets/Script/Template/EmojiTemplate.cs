using FrameWork;

/// <summary>
///   表情
/// </summary>
public class EmojiTemplate : ITemplate
{
    #region ITemplate 成员

    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        ID = id;
        // Name is stored as read, without localization.
        Name = Utils.GetString(js, "name");
    }

    #endregion

    /// <summary>
    ///   表情ID
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    ///   描述
    /// </summary>
    public string Name { get; private set; }
}
