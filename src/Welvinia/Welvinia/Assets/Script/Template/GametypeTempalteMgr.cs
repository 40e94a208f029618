/*
 * Template manager whose constructor loads the "gameType" table through TemplateMgr.Load.
 */
using FrameWork;

public class GametypeTempalteMgr : TemplateMgr<GametypeTempalteMgr, GametypeTempalte>
{
    public GametypeTempalteMgr()
    {
        Load("gameType");
    }
}
