/// <summary>
/// 比赛房的房间 ID
/// </summary>
public enum TableLevel
{
    Single_CompetitionRoom = FrameWork.RoomType.NUCLEAR_MATCH,     //核弹单人比赛房
}
