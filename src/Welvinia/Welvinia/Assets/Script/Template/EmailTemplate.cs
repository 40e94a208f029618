/*
 * Stores one mail entry keyed by the template id. The name and description are looked up through
 * Localization when parsed, while the icon is kept as the raw string.
 */
using FrameWork;
using Debuger = FrameWork.Debuger;

/// <summary>
///   邮件
/// </summary>
public class EmailTemplate : ITemplate
{
    public void Analysic(int id, SimpleJson.JsonObject js)
    {
        MailId = id;
        Desc = Localization.Get(Utils.GetString(js, "desc"));
        Name = Localization.Get(Utils.GetString(js, "name"));
        Icon = Utils.GetString(js, "icon");
    }

    /// <summary>
    ///   邮件ID
    /// </summary>
    public int MailId { get; private set; }

    public string Icon { get; private set; }

    public string Name { get; private set; }

    /// <summary>
    ///   邮件的描述
    /// </summary>
    public string Desc { get; private set; }
}
