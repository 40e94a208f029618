/*
 * Reads a player icon row: the template id and an icon sprite string that is not localized.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 玩家头像模板
/// </summary>
public class PlayerIconTemplate : ITemplate
{
	public int TemplateId { private set; get; }
	public string Icon { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		TemplateId = templateId;
		Icon = Utils.GetString (js, "icon", string.Empty);
	}
}
