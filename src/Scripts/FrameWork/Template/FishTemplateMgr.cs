/*
 * Manager for FishTemplate entries, passing fishtemplate to the base Load.
 */
using FrameWork;
using Debuger = FrameWork.Debuger;

public class FishTemplateMgr : TemplateMgr<FishTemplateMgr, FishTemplate>
{
    public FishTemplateMgr()
    {
        Load("fishtemplate");
    }
}
