/// <summary>
/// 玩家排行信息
/// </summary>
public class MatchRoomSelfInfo
{
    /// <summary>
    /// 玩家排行
    /// </summary>
    public int DayRank { get; set; }
    /// <summary>
    /// 玩家分数
    /// </summary>
    public ulong DayScore { get; set; }
    /// <summary>
    /// 周排行
    /// </summary>
    public int WeekRank { get; set; }
    /// <summary>
    /// 周积分
    /// </summary>
    public ulong WeekScore { get; set; }
}
