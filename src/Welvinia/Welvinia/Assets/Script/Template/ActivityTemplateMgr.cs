/// <summary>
///   活动模板管理器
/// </summary>
public class ActivityTemplateMgr : FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>
{
    /// <summary>
    /// Constructor passes active to the base Load for ActivityTemplate entries.
    /// </summary>
    public ActivityTemplateMgr()
    {
        Load("active");
    }
}
