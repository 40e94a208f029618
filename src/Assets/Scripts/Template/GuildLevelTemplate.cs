/*
 * Reads one guild level row: experience and the red-packet limit as ulong, the member limit as
 * int, each with a default of 0, and a single cost item built from the cost object.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 公会等级模板
/// </summary>
public class GuildLevelTemplate : ITemplate
{
	public ulong Experience { private set; get; }
	public int MemberTopLimit { private set; get; }
	public ulong RedPacketTopLimit { private set; get; }
	public Item CostItem { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		Experience = Utils.GetULong (js, "experience", 0);
		MemberTopLimit = Utils.GetInt (js, "memberTopLimit", 0);
		RedPacketTopLimit = Utils.GetULong (js, "redPacketTopLimit", 0);
		CostItem = Item.CreateItemFromJson (Utils.GetJson (js, "cost"));
	}
}
