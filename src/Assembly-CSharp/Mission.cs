using FrameWork;
using System;

/// <summary>
/// 悬赏信息
/// </summary>
public class Mission
{
    public Mission(int _id)
    {
        this.Id = _id;
        // The id is not checked before the lookup, so it must exist in the mission templates.
        this.Template = TemplateMgr<MissionTemplateMgr, MissionTemplate>.Dic[_id];
    }
    /// <summary>
    /// 进度
    /// </summary>
    /// <value>The progress.</value>
    public int Progress { get; set; }
    /// <summary>
    /// 任务ID
    /// </summary>
    /// <value>The identifier.</value>
    public int Id { get; private set; }
    /// <summary>
    /// 模板信息
    /// </summary>
    /// <value>The template.</value>
    public MissionTemplate Template { get; private set; }
    /// <summary>
    /// 任务状态
    /// </summary>
    /// <value>The status.</value>
    public MissionStatus Status { get; set; }
}
