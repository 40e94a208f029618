/*
 * Reads one quick chat line: the template id and the text, taken without Localization.Get.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 快捷聊天模板
/// </summary>
public class QuickchatTemplate : ITemplate
{
	public int ID { private set; get; }
	public string Text { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		Text = Utils.GetString (js, "text", string.Empty);
	}
}
