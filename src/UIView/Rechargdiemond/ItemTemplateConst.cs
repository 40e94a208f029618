/// <summary>
/// 背包里固定显示、有专门用法的道具 ID
/// </summary>
public static class ItemTemplateConst
{
    public const int LUCKSTAR = 5003;               //幸运星
    public const int DONG = 5004;
    public const int KING = 5001;                   //冠军奖杯
    public const int HORN = 3101;                   //喇叭（世界聊天）
    public const int CHIP = FrameWork.SpecialItemId.NuclearPiece;               //核弹碎片，合成核弹
    public const int STATE_OF_ACTIVATION = FrameWork.SpecialItemId.RoomVoucher; //激活贵宾房
}
