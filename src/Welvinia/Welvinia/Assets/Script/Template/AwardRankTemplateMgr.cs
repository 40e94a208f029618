/*
 * Loads rankAwardPool, the same name CaiJinTemplateMgr passes to Load.
 */
using FrameWork;

public class AwardRankTemplateMgr : TemplateMgr<AwardRankTemplateMgr, AwardRankTemplate>
{
    public AwardRankTemplateMgr()
    {
        Load("rankAwardPool");
    }
}
