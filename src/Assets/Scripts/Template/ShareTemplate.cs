/*
 * Builds one share entry from JSON. Name and Desc pass through Localization.Get, while Icon is
 * stored as given. PlatformType, Count and Refreshtime fall back to -1 when read, and Refreshtime
 * is read from the "time" key. The reward list comes from "shareAward".
 */
using System.Collections.Generic;
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class ShareTemplate : ITemplate
{
	public List<Item> AwardList{ private set; get; }
	public string Desc{ private set; get; }
	public int PlatformType{ private set; get; }
	public int TemplateId { private set; get; }

	public string Name { private set; get; }

	public string Icon { private set; get; }

	public int Count { private set; get; }
	public int Refreshtime { private set; get; }

	public void Analysic (int id, JsonObject templateJson)
	{
		TemplateId = id;
		PlatformType = Utils.GetInt(templateJson, "platformType", -1);
		Name = Localization.Get(Utils.GetString(templateJson, "name", string.Empty));
		Icon = Utils.GetString(templateJson, "icon", string.Empty);
		Desc = Localization.Get(Utils.GetString(templateJson, "desc", string.Empty));
		Count = Utils.GetInt(templateJson, "count", -1);
		Refreshtime = Utils.GetInt(templateJson, "time", -1);
		AwardList = Item.CreateItemListFromJson (Utils.GetJson(templateJson, "shareAward"));
	}
}
