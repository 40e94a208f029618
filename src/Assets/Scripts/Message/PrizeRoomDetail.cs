/*
 * Carries a prize room's challenge count, token and raw limit and award JSON.
 */
using OrgLitJson;
using SimpleJson;

public class PrizeRoomDetail
{
	public int challengeTimes ;
	public int token;
	public JsonObject roomLimit;
	public JsonObject awardList;
}
