/****************************************************************
 * 
 * 动态加载成就系统配置文件
 * 
 * ***************************************************************/

using FrameWork;
using Debuger = FrameWork.Debuger;

/// <summary>
/// Manager whose constructor passes the name Achieve to the base Load for AchieveTemplate entries.
/// </summary>
public class AchieveTemplateMgr : TemplateMgr<AchieveTemplateMgr, AchieveTemplate>
{
    public AchieveTemplateMgr()
    {
        Load("Achieve");
    }
}
