/*
 * Builds one weekly rank row. RankRage is just the id as text, so id 3 gives "3", and the Item is
 * built from the whole JSON object.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class NuclearMatchWeeklyRankTemplate : ITemplate
{
	public int TemplateId { private set;get;}
	public Item Awards{set;get;}
	public string RankRage{set;get;}

	public void Analysic (int templateId, JsonObject templateJson)
	{
		TemplateId = templateId;
		RankRage = templateId.ToString();
		Awards = Item.CreateItemFromJson(templateJson);
	}
}
