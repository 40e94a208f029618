/*
 * Reads one room row. The gun value fields come from the keys minGunType, maxGunType,
 * defaultGunType and changeGunRange, and limit stays raw JSON.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 房间模板，奖励房由房间列表消息补充（RoomMgr.AddIntoDic）
/// </summary>
public class RoomTemplate : ITemplate
{
	public int TemplateId { private set; get; }
	public string Name { private set; get; }
	public string Desc { private set; get; }
	public int MinGunValue { private set; get; }
	public int MaxGunValue { private set; get; }
	public int DefaultGunValue { private set; get; }
	public int ChangeStep { private set; get; }
	public JsonObject Limit { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		TemplateId = templateId;
		Name = Localization.Get (Utils.GetString (js, "name", string.Empty));
		Desc = Localization.Get (Utils.GetString (js, "desc", string.Empty));
		MinGunValue = Utils.GetInt (js, "minGunType", 1);
		MaxGunValue = Utils.GetInt (js, "maxGunType", 1);
		// This must come after the MinGunValue line, because a missing default takes the minimum
		// just read; for example, a min of 10 gives a default of 10.
		DefaultGunValue = Utils.GetInt (js, "defaultGunType", MinGunValue);
		ChangeStep = Utils.GetInt (js, "changeGunRange", 0);
		Limit = Utils.GetJson (js, "limit");
	}
}
