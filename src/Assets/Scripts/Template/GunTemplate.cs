/*
 * Reads one gun row. The born-skill array and the price object stay as raw JSON, and the approach
 * text is stored localized.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 炮台模板
/// </summary>
public class GunTemplate : ITemplate
{
	public int ID { private set; get; }
	public int order { private set; get; }
	public int star { private set; get; }
	public int maxLevel { private set; get; }
	public string gunPath { private set; get; }
	public int gunPrefId { private set; get; }
	public string approach { private set; get; }
	public int normalSkill { private set; get; }
	public JsonArray bornSkillid { private set; get; }
	public JsonObject price { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		// order falls back to the template id, so rows without it sort by id. star and maxLevel
		// default to 1, and gunPrefId and normalSkill default to -1.
		order = Utils.GetInt (js, "order", templateId);
		star = Utils.GetInt (js, "star", 1);
		maxLevel = Utils.GetInt (js, "maxLevel", 1);
		gunPath = Utils.GetString (js, "gunPath", string.Empty);
		gunPrefId = Utils.GetInt (js, "gunPrefId", -1);
		approach = Localization.Get (Utils.GetString (js, "approach", string.Empty));
		normalSkill = Utils.GetInt (js, "normalSkill", -1);
		bornSkillid = Utils.GetArray (js, "bornSkillid");
		price = Utils.GetJson (js, "price");
	}
}
