/*
 * Its constructor calls the inherited Load with the key "playerIcon".
 */
using FrameWork;

public class PlayerIconTemplateMgr : TemplateMgr<PlayerIconTemplateMgr,PlayerIconTemplate>
{
	public PlayerIconTemplateMgr()
	{
		Load ("playerIcon");
	}
}
