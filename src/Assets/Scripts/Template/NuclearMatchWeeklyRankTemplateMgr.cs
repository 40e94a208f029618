/*
 * On construction, calls the TemplateMgr base Load with the "nuclearMatchWeeklyRank" key for
 * weekly rank templates.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class NuclearMatchWeeklyRankTemplateMgr : TemplateMgr<NuclearMatchWeeklyRankTemplateMgr,NuclearMatchWeeklyRankTemplate>
{
	public NuclearMatchWeeklyRankTemplateMgr()
	{
		Load("nuclearMatchWeeklyRank");
	}
}
