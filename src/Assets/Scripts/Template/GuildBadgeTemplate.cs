/*
 * Reads a guild badge row: the template id plus a sprite name, with string.Empty passed as its
 * default.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 公会徽章模板
/// </summary>
public class GuildBadgeTemplate : ITemplate
{
	public int ID { private set; get; }
	public string SpriteName { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		SpriteName = Utils.GetString (js, "spriteName", string.Empty);
	}
}
