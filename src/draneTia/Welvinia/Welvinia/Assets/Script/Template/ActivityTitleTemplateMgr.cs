/*
 * Manager for ActivityTitleTemplate, passing activityTitle to the base Load.
 */
using FrameWork;

/// <summary>
/// 活动模板管理器
/// </summary>
public class ActivityTitleTemplateMgr : TemplateMgr<ActivityTitleTemplateMgr, ActivityTitleTemplate>
{
    public ActivityTitleTemplateMgr()
    {
        Load("activityTitle");
    }
}
