/*
 * Its constructor calls the inherited Load with the key "inviteRoomScoreLevel".
 */
using FrameWork;

public class InviteRoomScoreLevelTemplateMgr : TemplateMgr<InviteRoomScoreLevelTemplateMgr,InviteRoomScoreLevelTemplate>
{
	public InviteRoomScoreLevelTemplateMgr()
	{
		Load ("inviteRoomScoreLevel");
	}
}
