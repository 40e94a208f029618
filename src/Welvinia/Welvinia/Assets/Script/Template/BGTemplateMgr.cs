/****************************************************************
 * 动态加载背景模板
 * 
 * ***************************************************************/
using FrameWork;
using Debuger = FrameWork.Debuger;

/// <summary>
/// Manager for BGTemplate entries; its constructor passes bgConfig to the base Load.
/// </summary>
public class BGTemplateMgr : TemplateMgr<BGTemplateMgr, BGTemplate>
{
    public BGTemplateMgr()
    {
        Load("bgConfig");
    }
}
