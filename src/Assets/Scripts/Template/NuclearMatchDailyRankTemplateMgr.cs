/*
 * On construction, calls the TemplateMgr base Load with the "nuclearMatchDailyRank" key for daily
 * rank templates.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class NuclearMatchDailyRankTemplateMgr : TemplateMgr<NuclearMatchDailyRankTemplateMgr,NuclearMatchDailyRankTemplate>
{
	public NuclearMatchDailyRankTemplateMgr()
	{
		Load("nuclearMatchDailyRank");
	}
}
