/*
 * Its constructor calls the inherited Load with the key "rank".
 */
using FrameWork;

public class RankTemplateMgr : TemplateMgr<RankTemplateMgr,RankTemplate>
{
	public RankTemplateMgr()
	{
		Load ("rank");
	}
}
