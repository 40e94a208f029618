/*
 * Reads one invite-room score level: the fish score and coin award as ulong and the prop award
 * amount as int, with 0 passed as each default, plus the template id.
 */
using FrameWork;
using SimpleJson;

/// <summary>
/// 邀请房积分等级模板
/// </summary>
public class InviteRoomScoreLevelTemplate : ITemplate
{
	public int Id { private set; get; }
	public ulong FishScore { private set; get; }
	public ulong CoinAward { private set; get; }
	public int PropAwardAmount { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		Id = templateId;
		FishScore = Utils.GetULong (js, "fishScore", 0);
		CoinAward = Utils.GetULong (js, "coinAward", 0);
		PropAwardAmount = Utils.GetInt (js, "propAwardAmount", 0);
	}
}
