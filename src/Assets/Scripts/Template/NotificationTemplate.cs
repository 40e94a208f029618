/*
 * Reads one local notification: hour and minute as ints with 0 as default, a loop flag, and the
 * message stored localized.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 本地推送模板
/// </summary>
public class NotificationTemplate : ITemplate
{
	public bool IsLoop { private set; get; }
	public int Hour { private set; get; }
	public int Minute { private set; get; }
	public string Msg { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		IsLoop = Utils.GetBool (js, "isLoop", false);
		Hour = Utils.GetInt (js, "hour", 0);
		Minute = Utils.GetInt (js, "minute", 0);
		Msg = Localization.Get (Utils.GetString (js, "msg", string.Empty));
	}
}
