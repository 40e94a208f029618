/*
 * Reads a month card row: the gain days as an int with 0 as default, and the award object kept as
 * raw JSON.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 月卡模板，id与充值商品id相同
/// </summary>
public class MonthCardTemplate : ITemplate
{
	public int GainDays { private set; get; }
	public JsonObject AwardJson { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		GainDays = Utils.GetInt (js, "gainDays", 0);
		AwardJson = Utils.GetJson (js, "award");
	}
}
