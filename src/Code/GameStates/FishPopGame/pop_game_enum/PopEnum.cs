namespace PopGame
{
    //枚举
    public delegate bool CheckInTwoPop(SinglePop sp1, SinglePop sp2);

    public delegate bool CheckInSinglePop(SinglePop sp);

    public enum EN_LINE_TYPE
    {
        HORIZONTAL = 0,//横线
        VERTICAL   = 1,//竖线
    }

    //一局游戏的状态
    public enum EN_POP_GAME_STUTAS
    {
        /// <summary>
        /// WAITING is 0, so an unassigned status field reads as WAITING.
        /// </summary>
        WAITING     = 0,//正在等待,游戏刚初始化，或等待所有球全部完全落下后检查是否存在死局
        TOUCHING    = 1,//玩家触碰
        MOVING      = 2,//正在移动中
        DESTORYING  = 3,//正在消除中
        GAMEEND     = 4,//游戏结束（判定游戏结束）
        GAMEENDSHOW = 5,
        PLAYING     = 6,//正在播放含有特效的动画
    }

    //特效类型，如果有添加特效类型，请写成数组的模式，方便表现特效，如果消除的同时有其他特效需要播放，那么其他特效可以放在
    //QUEUE中顺序播放。一种特效一定一定要对应一个球的类型，不可以出现一个点击位置表现两种特效的动画
    public enum EN_SINGLEPOPPARTICTYPE
    {
        /// <summary>
        /// NONE is the 0 default, so an unset effect type means no effect.
        /// </summary>
        NONE = 0,
        MISS = 1,      //漏网之鱼
        HAIZAO = 2,    //海葱
        LINE_4 = 3,    //十字闪电
        BAOZHA_4 = 4,  //核弹
        LINE_3 = 5,    //横竖闪电
        BAOZHA_3 = 6,  //炸弹
        AREABOOM = 7,//大范围爆炸（有配色）
    }

    //消除模式，UI上播放连击，炸弹，水晶特效的依据
    public enum EN_POPDESTORY_TYPE
    {
        NONE    =  0,
        HOR     =  1,   //横的是一起消除（火焰弹引起）
        VER     =  2,   //竖的是一起消除（火焰弹引起）
        AREA    =  3,   //特殊情况触发的（3*3，相同颜色消除）
        HandV   =  4,   //特殊情况触发的（横+竖，水晶引起）
        SLA     =  5,   //海葱的一斜边特效（闪烁后落下）
        BSL     =  6,   //海葱的反斜边特效（闪烁后落下）
        SandB   =  7,   //大范围爆炸（海葱大爆炸）
        /// <summary>
        /// Combined modes get their own sequential number; these values are not bit flags.
        /// </summary>
        HandVandSadnV = 8,  //横+撇+捺+竖
        SAMECOLOR = 9,     //海葱内所有相同颜色并集
        Distance = 10,      //火焰球周围1，2格球的特效
        SpecialDistance = 11,   //水晶的特效结合火焰球
    }

    //排行榜类型
    public enum RANK_TYPE
    {
        /// <summary>
        /// No member is 0, so default(RANK_TYPE) matches none of these values.
        /// </summary>
        ETERNAL = 50000,//永久排行榜
        WEEK = 50001,//周赛排行榜
        LEVEL = 50002,//段位排行榜
    }
}
