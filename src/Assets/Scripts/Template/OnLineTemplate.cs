/*
 * Reads one online reward row: the id, a times count, and a single award item built from the award
 * object.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 在线奖励模板
/// </summary>
public class OnLineTemplate : ITemplate
{
	public int ID { private set; get; }
	public int Times { private set; get; }
	public Item AwardItem { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		ID = templateId;
		Times = Utils.GetInt (js, "times", 0);
		AwardItem = Item.CreateItemFromJson (Utils.GetJson (js, "award"));
	}
}
