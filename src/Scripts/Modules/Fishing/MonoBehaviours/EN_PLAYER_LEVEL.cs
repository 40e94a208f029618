/// <summary>
/// 玩家等级
/// </summary>
public enum EN_PLAYER_LEVEL
{
    LEVEL_1 = 1,
    LEVEL_2 = 2,
    LEVEL_4 = 4,
    LEVEL_5 = 5,
    LEVEL_6 = 6,
    LEVEL_7 = 7,
    LEVEL_8 = 8,
    LEVEL_10 = 10,
}

/// <summary>
/// 场景背景模板 ID（BGTemplate）
/// </summary>
public enum EN_SCENE_ID
{
    SCENE_MATCH = FrameWork.RoomType.NUCLEAR_MATCH,    //核弹比赛房
}
