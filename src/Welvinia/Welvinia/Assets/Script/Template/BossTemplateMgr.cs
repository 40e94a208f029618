/*
 * Manager for BossTemplate entries, passing Boss to the base Load.
 */
using FrameWork;
using Debuger = FrameWork.Debuger;
/// <summary>
/// BOSS模板管理器
/// </summary>
public class BossTemplateMgr : TemplateMgr<BossTemplateMgr, BossTemplate>
{
    public BossTemplateMgr()
    {
        Load("Boss");
    }
}
