/*
 * Manager for CaiJinTemplate that loads rankAwardPool, the same name AwardRankTemplateMgr loads.
 */
using FrameWork;
using Debuger = FrameWork.Debuger;

public class CaiJinTemplateMgr : TemplateMgr<CaiJinTemplateMgr, CaiJinTemplate>
{
    public CaiJinTemplateMgr()
    {
        Load("rankAwardPool");
    }
}
