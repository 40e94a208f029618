/*
 * Reads one mission row. The name and the description key are localized, and the award object
 * becomes an Item list.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 任务模板
/// </summary>
public class MissionTemplate : ITemplate
{
	public int TemplateId { private set; get; }
	public MissionType Type { private set; get; }
	public string Name { private set; get; }
	public string Desc { private set; get; }
	public int Progress { private set; get; }
	public int Next { private set; get; }
	public int Time { private set; get; }
	public int FishType { private set; get; }
	public int RookieMissionType { private set; get; }
	public int useItemId { private set; get; }
	public List<Item> Awards { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		TemplateId = templateId;
		// A missing type means MissionType.DAILY_MISSION. next, fishType, rookieMissionType and
		// useItemId default to -1, while progress and time default to 0.
		Type = (MissionType)Utils.GetInt (js, "type", (int)MissionType.DAILY_MISSION);
		Name = Localization.Get (Utils.GetString (js, "name", string.Empty));
		Desc = Localization.Get (Utils.GetString (js, "description", string.Empty));
		Progress = Utils.GetInt (js, "progress", 0);
		Next = Utils.GetInt (js, "next", -1);
		Time = Utils.GetInt (js, "time", 0);
		FishType = Utils.GetInt (js, "fishType", -1);
		RookieMissionType = Utils.GetInt (js, "rookieMissionType", -1);
		useItemId = Utils.GetInt (js, "useItemId", -1);
		Awards = Item.CreateItemListFromJson (Utils.GetJson (js, "award"));
	}
}
