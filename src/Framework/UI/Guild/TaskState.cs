/// <summary>
/// 公会任务状态（服务器 status）
/// </summary>
public enum TaskState
{
    NOTFINISH = 1,  //未完成
    FINISH = 2,     //已完成，可领取
    COMPLETE = 3,   //已领取
}
