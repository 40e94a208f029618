/*
 * Reads one leaderboard row. The rank name and both explain texts are localized. AwardTitleName
 * holds the int read from awardTitle, which defaults to -1, rather than text.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 排行榜模板
/// </summary>
public class RankTemplate : ITemplate
{
	public int TemplateID { private set; get; }
	public string RankName { private set; get; }
	public int AwardTitleName { private set; get; }
	public string ExplainTitle { private set; get; }
	public string ExplainContent { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		TemplateID = templateId;
		RankName = Localization.Get (Utils.GetString (js, "rankName", string.Empty));
		AwardTitleName = Utils.GetInt (js, "awardTitle", -1);
		ExplainTitle = Localization.Get (Utils.GetString (js, "explainTitle", string.Empty));
		ExplainContent = Localization.Get (Utils.GetString (js, "explainContent", string.Empty));
	}
}
