/*
 * Holds a player's invite code, invite count, recommend-award flag and box-status JSON.
 */
using SimpleJson;
using OrgLitJson;

public class InviteFriendsDetail
{
	public string inviteCode;
	public int inviteNum;
	public int isGainRecommedAward;
	public JsonObject boxStatus;
}
