/// <summary>
/// 格子的图标类型（服务器下发的格子值）
/// </summary>
public enum CellType
{
    Axe = 0,        //斧头
    Spear = 1,      //银枪
    Blade = 2,      //金刀
    Lu = 3,         //鲁智深
    Lin = 4,        //林冲
    Song = 5,       //宋江
    Sky = 6,        //替天行道
    Hall = 7,       //忠义堂
    Dragon = 8,     //水浒传（龙头）
    None = 9,       //空
}

/// <summary>
/// 中奖类型（服务器下发）：0~26 每种图标三连、四连、五连（值%3 为 0、1、2），27~37 全盘奖，38 没有中奖
/// </summary>
public enum EN_AWARD_TYPE
{
    Award_ThreeAxe = 0,
    Award_FourAxe,
    Award_FiveAxe,
    Award_ThreeSpear,
    Award_FourSpear,
    Award_FiveSpear,
    Award_ThreeSword,
    Award_FourSword,
    Award_FiveSword,
    Award_ThreeLu,
    AWard_FourLu,
    Award_FiveLu,
    Award_ThreeLin,
    Award_FourLin,
    Award_FiveLin,
    Award_ThreeSong,
    AWard_FourSong,
    Award_FiveSong,
    Award_ThreeFlag,
    Award_FourFlag,
    Award_FiveFlag,
    Award_ThreePlaque,
    Award_FourPlaque,
    Award_FivePlaque,
    Award_ThreeDragon,
    Award_FourDragon,
    Award_FiveDragon,

    Award_AllWeapon = 27,   //全盘武器奖
    Award_AllPerson,        //全盘人物奖
    Award_AllAxe,           //全盘斧头奖
    Award_AllSpear,         //全盘银枪奖
    Award_AllSword,         //全盘金刀奖
    Award_AllLu,            //全盘鲁智深
    Award_AllLin,           //全盘林冲奖
    Award_AllSong,          //全盘宋江奖
    AWard_AllFlag,          //全替天行道
    Award_AllPlaque,        //全盘忠义堂
    Award_AllDragon,        //全盘龙头奖

    Award_NULL = 38,        //没有中奖
}

/// <summary>
/// 武器世界的状态
/// </summary>
public enum EN_MAJOR_STATE
{
    NONE,
    WAIT,           //等待开始
    WAITFORNET,     //等待服务器返回
    SHOWRESULT,     //停下格子
    CHECK,          //播放中奖
    SPEEDCHECK,     //快速显示中奖
    GETSCORE,       //显示得分，等待收分
    SCORERUN,       //得分滚动
    SHOWLASTSCORE,  //显示上次得分
}

/// <summary>
/// 格子边框颜色
/// </summary>
public enum EN_BORDER_COLOR
{
    red,
    yellow,
    green,
    blue,
    cyan,
}

/// <summary>
/// 玛丽世界连线闪光的位置
/// </summary>
public enum EN_FLASH_TYPE
{
    NULL,
    LEFT,
    MID,
    RIGHT,
}
