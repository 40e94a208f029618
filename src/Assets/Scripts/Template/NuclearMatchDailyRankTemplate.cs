/*
 * Builds one daily rank row from JSON. The award comes from the "award" object as a single Item,
 * and the rank text comes from "show", or is empty if absent.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class NuclearMatchDailyRankTemplate : ITemplate
{
	public int TemplateId { private set;get;}
	public Item Awards{set;get;}
	public string RankRage{set;get;}

	public void Analysic (int templateId, JsonObject templateJson)
	{
		TemplateId = templateId;
		Awards = Item.CreateItemFromJson (Utils.GetJson (templateJson,"award"));
		RankRage = Utils.GetString (templateJson,"show", string.Empty);
	}
}
