/*
 * Manager for AwardTemplate, passing awardConfig to the base Load.
 */
using FrameWork;

public class AwardTemplateMgr : TemplateMgr<AwardTemplateMgr, AwardTemplate>
{
    public AwardTemplateMgr()
    {
        Load("awardConfig");
    }
}
