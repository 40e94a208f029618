/*
 * Reads a lucky packet row: an int type and a start time kept as an unparsed string.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 红包模板
/// </summary>
public class LuckyPacketTemplate : ITemplate
{
	public int Type { private set; get; }
	public string StartTime { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		Type = Utils.GetInt (js, "type", 0);
		StartTime = Utils.GetString (js, "startTime", string.Empty);
	}
}
