/*
 * Shared framework constants: enums for render order, fish kinds, formations, room and scene
 * kinds, server result codes, item and prop ids and network states, plus string keys for scenes,
 * pools, languages, room limits and log formats. No member has a body; other code compares, casts
 * or passes these values, so changing a number or string changes every place that uses it. Several
 * enums rely on implicit numbering, and a few give one value more than one name.
 */
namespace FrameWork
{
    public enum RENDER_LAYER
    {
        /// <summary>
        /// The only negative member, so it sorts before every other layer.
        /// </summary>
        RENDER_LAYER_BACKGROUND = -1,
        RENDER_LAYER_WAVE = 10,
        RENDER_SHADOW = 20,
        RENDER_LAYER_FISH = 640,
        /// <summary>
        /// Members without a value count up from the one before: this is 641 and
        /// RENDER_LAYER_ROLLBG is 642, so 643 has no member.
        /// </summary>
        RENDER_FISHNET,
        RENDER_LAYER_ROLLBG,
        RENDER_DEAD_FISH = 1200,
        /// <summary>
        /// Declared after RENDER_DEAD_FISH but set to 644, so it and RENDER_NUMBER (645) sit below
        /// dead fish at 1200, just above RENDER_LAYER_ROLLBG.
        /// </summary>
        RENDER_EFFECT = 644,
        RENDER_NUMBER,
    }

    public enum FISH_FORMATION
    {
        Formation_Normal = 0,
        Formation_Gun,
        Formation_Sharks,
        Formation_SixCircles,
        Formation_Pool,
        Formation_Ray1,
        Formation_RedCarpet,
        Formation_TwoCircles,
        Formation_BigFishes,
        Formation_Noname1,
        Formation_NineCircle,
        Formation_Roatete,
        /// <summary>
        /// Counts to 12, the number of formations before it, so valid formations run from 0 to 11.
        /// </summary>
        Formation_Max
    }

    public enum FishType
    {
        Fish_TYPE_NONE = 0,
        Fish_Shrimp,//虾
        Fish_Grass,//水草
        Fish_Zebra,//斑马
        Fish_BigEars,//大耳朵
        Fish_YellowSpot,//黄点
        Fish_Ugly,//丑鱼
        Fish_Hedgehog,//刺猬
        Fish_BlueAlgae,//蓝藻
        Fish_Lamp,//灯笼
        Fish_Turtle,//海龟
        Fish_Trailer,//拖船
        Fish_Butterfly,//蝴蝶
        Fish_Beauty,//美女
        Fish_Arrow,//箭头
        Fish_Bat,//蝙蝠
        Fish_HeadSilverShark,//头银鲨
        Fish_HeadGoldenShark,//头金鲨
        Fish_GoldShark,//金鲨
        Boss,//boss
        BossPart,
        BlueBird_Fish,
        Angry_Fish,//愤怒的美人
        Sea_Wolf,//海狼
        Sea_Dragon, //海龙

        /// <summary>
        /// Implicit counting continues from Sea_Dragon at 24, so the similarBomb group runs from 25
        /// to 34. Inserting or removing a member anywhere above Fish_Dolphin shifts every later
        /// implicit value.
        /// </summary>
        similarBomb_Shrimp,
        similarBomb_Grass,
        similarBomb_Zebra,
        similarBomb_BigEars,
        similarBomb_YellowSpot,
        similarBomb_Ugly,	//丑鱼
        similarBomb_Hedgehog,   //刺猬
        similarBomb_BlueAlgae,   //蓝藻
        similarBomb_Lamp,   //灯笼
        similarBomb_Turtle,   //海龟

        /// <summary>
        /// The combination_ members are 35 to 40, and the coralReef_ members after them are 41 to
        /// 48.
        /// </summary>
        combination_BigEars,   //大耳朵
        combination_YellowSpot,   //黄点
        combination_Ugly,   //丑鱼
        combination_Hedgehog,   //刺猬
        combination_BlueAlgae,   //蓝藻
        combination_Turtle,   //海龟

        coralReef_Turtle,   //海龟
        coralReef_Trailer,   //拖船
        coralReef_Butterfly,   //蝴蝶
        coralReef_Beauty,   //美女
        coralReef_Arrow,   //箭头
        coralReef_Bat,   //蝙蝠
        coralReef_SilverShark,   //银鲨
        coralReef_GoldenShark,   //金鲨

        /// <summary>
        /// The bombs are 49 to 51, and the bill members after them are 52 to 57.
        /// </summary>
        local_Bomb,
        fixScreen_Bomb,
        fullScreen_Bomb,

        oneY_Bill,
        fiveY_Bill,
        tenY_Bill,
        twentyY_Bill,
        fiftyY_Bill,
        oneHundredY_Bill,
        /// <summary>
        /// Values are explicit from here, so 58 to 60 have no member.
        /// </summary>
        Fish_Dolphin = 61, //海豚
        Gold_Toad = 62, //金蛤蟆
        PangXie = 63, //螃蟹
        Puzzle_Fish_01 = 64,
        Puzzle_Fish_02 = 65,
        Puzzle_Fish_03 = 66,
        Fish_RedPacket = 67,

        //以下大赛鱼
        FishKing_Gold = 68,
        FishKing_Diamond = 69,
        FishKing_Bomb = 70,
        FishKing_Nuclear = 71,

        Ancient_Tortoise = 72, //古代龟

        Fish_Poker = 73,

        /// <summary>
        /// Set to 75 after Fish_Poker at 73, so 74 has no member.
        /// </summary>
        NWBoss_MadShark = 75, //核战Boss狂鲨
        
        NWFish_Swordfish = 76, //核战鲨鱼  剑鱼
        NWFish_MantaRay = 77,    //核战鳐鱼  蝠鱼
        NWFish_SilverShark = 78, //核战鲨鱼  银鲨鱼
        NWFish_GiantCrocodile = 79, //核战巨型鳄鱼
        NWFish_GoldenShark = 80, //核战鲨鱼 金鲨鱼
        NWFish_GiantWhale = 81,  //核战巨型鲸鱼

        /// <summary>
        /// Counts to 82, one past NWFish_GiantWhale at 81.
        /// </summary>
        FishMax
    }

    public enum BuyType
    {
        Illegal = 0,    //非法
        Gold,           //金币
        Diamod,         //钻石
        VIP             //VIP商品
    }

    public enum GameType
    {
        Boss_room = 1001,
        Prize_Room = 1002,
        Regular_Room = 1003,
        Free_Room = 1004,
        Major_Room = 1006,
		Pop_Room = 1007,
        Inivite_Room = 1013,
        Match_Room = 1014,
        Nuclear_War = 1015,
        /// <summary>
        /// Room_Bankrupt (1017) and Room_ForceQuit (1018) lie above Room_Max, so a check such as
        /// value &lt; Room_Max leaves them out. The values 1005 and 1008 to 1012 have no member.
        /// </summary>
        Room_Max = 1016,
        Room_Bankrupt = 1017,
        Room_ForceQuit = 1018,
    }

    public static class GameTag
    {
        public const string Fish = "fish";
        public const string BossPart = "bosspart";
    }

    public static class RoomType
    {
        /// <summary>
        /// These are plain int constants rather than an enum, so they compare with integer values
        /// without a cast.
        /// </summary>
        public const int VIP_INVITE = 1050;
        public const int NUCLEAR_MATCH = 1060;
        public const int NUCLEAR_WAR = 1070;
        public const int INVALID = 65535;   //不指定桌子
    }

    public enum FISH_COMING
    {
        bossFish,
        fishFormation,
    }

    public static class SceneName
    {
        public const string LOGIN = "Login";
        public const string LOADING = "Loading";
        public const string MAIN = "MainMenu";
        public const string FISH = "FishGame";
        public const string MAJOR = "MajorGame";
        public const string POP = "PopGame";
    }

    public enum EN_SCENE_TYPE
    {
        /// <summary>
        /// Values run from 0 to 5 in declaration order, so default(EN_SCENE_TYPE) is LOADING.
        /// </summary>
        LOADING = 0,
        LOGIN,
        HALL,
        FISHING,
        MAJOR,
        POP
    }

    /// <summary>排序类型枚举</summary>
    public enum GRADEUP_TYPE
    {
        level = 0,
        vipLevel
    }

    public enum CHARGEBTN_TYPE
    {
        /// <summary>
        /// None is 0 and Default is 5, so the zero value is None, not Default.
        /// </summary>
        None,
        QuickCharge,
        DoubleCharge,
        OnlyBattery,
        Crit,
        Default
    }

    /// <summary>打开充值界面的来源</summary>
    public enum CHARGE_TYPE
    {
        None,       // 从充值界面金币按钮
        /// <summary>
        /// NONE_ERROR and SUCCESS are aliases of None (0), so switch case labels on two of them
        /// collide, and ToString on 0 may return any of the three names. Gold continues from 0 as
        /// 1.
        /// </summary>
        NONE_ERROR = None,
        SUCCESS = None,
        Gold,       // 金币不足
        Diamod,     // 钻石不足
        Vip,        // 充值换取VIP产品
        Exchange,   // 兑换界面的话费充值
        Shop,        //商城界面购买
        Equipment,    //游戏内户钮购买
        EntityConversion, //电话充值
    }

    /// <summary>
    /// 游戏事件类型
    /// </summary>
    public enum EventsCausation
    {
        /// <summary>
        /// The identifiers are the names themselves, numbered 0 to 13 in order, so reordering them
        /// renumbers the values.
        /// </summary>
        每日分享 = 0,
        BOSS房消息,  //boss房
        大奖赛消息,  //大奖赛
        历练场消息,  //历练厂
        玩家VIP等级, //vip等级
        玩家注册消息, //注册
        每日签到奖励,//签到
        在线时常奖励, //在线时长奖励
        游戏相关按钮点击消息, //非支线事件按钮点击
        定点红包消息,//定点红包
        连连消进入,//连连消进入
        连连消强退, //连连消游戏内强退
        设置开关消息, //音效开关
        更换炮台消息,   //设置更换炮台消息
    }

    public static class PoolName
    {
        public const string FISHPOOL            = "FishPool";           //getpool有GameObject的时候用
		public const string LILIANCHANGEFFECTPOOL = "LiLianChangEffect";//getpool有GameObject的时候用
		public const string POPJIANGLIPOOL      = "PopJiangLi";         //新手红包
        public const string CANNONEFFECTPOOL    = "CannonEffect";       //发射器気泡
        /// <summary>
        /// The value ends in "Pools" although the constant ends in POOL, and a lookup goes by the
        /// string.
        /// </summary>
        public const string BOSSEFFECTPOOL      = "BossEffectPools";    //boss特效
        public const string PARTICLEPOOL        = "ParticlePool";       //特效
        public const string COINPOOL            = "CoinPool";           //金币
        public const string NETPOOL             = "NetPool";            //getpool有GameObject的时候用
        public const string SOUNDPOOL           = "SoundPool"; 			//getpool有GameObject的时候用
        public const string NETPARTICLEPOOL     = "NetParticlePool";    //getpool有GameObject的时候用
        public const string BULLETPOOL          = "BulletPool";         //getpool有GameObject的时候用
        public const string POPPOOL             = "PopPool";            //看广告
		public const string CHATPOOL            = "ChatPool";
		public const string PAOMADENGPOOL       = "PaoMaDengPool";      //跑马灯
    }

    public static class Language
	{
		public const string China = "Language_zh";
		public const string XinJiang = "Language_xj";
	}

    /// <summary>弹窗奖励类型</summary>
    public enum PopJiangLiEnum
    {
        FaDaLe = 0,      //获得奖励
        ZhuanQianLe,     //赚钱啦
        ZhuanFanLe,	    //转翻啦
        YiYeBaoFu,	    //一夜爆富
    }

    /// <summary>弹窗类型</summary>
    public enum PopType
    {
        /// <summary>
        /// Values run from 0 to 6 in order, and PopObj.Type holds one of them.
        /// </summary>
        Button2PopView,        //两个按钮弹框
        Button2MajorPopView,   //两个按钮弹框 大奖赛房间专用
        Button2PopGameView,    //两个按钮弹框
		Button2PopViewButtonSpecial,  //两个按钮弹框 ， 带有 判断关闭游戏（窗口） 的特殊事件
        Button1PopView,        //一个按钮弹框
        NormalPopView,         //无按钮弹框
        UIBigMessageBox        //无按钮弹框特殊的UI样式
    }

    public enum RegisterResult
    {
        SUCCESS = 0,
        FAIL = 1,
        REPETITION= 2,
        /// <summary>
        /// Jumps from 2 to 100, so 3 to 99 have no member.
        /// </summary>
        DEVICELIMIT = 100
    }

    public enum LoginResult
    {
        SUCCESS = 0,
        DisConnected = 1,

        /// <summary>
        /// The only negative member; the failure codes below run from 11 to 15, and
        /// ServerMaintenance is 100.
        /// </summary>
        Repetition_login = -1,       
        Failure = 11,                
        MisMatch = 12,               
        NoAccount = 13,
        WhiteList = 14,
        BlackList = 15,
        // 以上几个文档里面两个壳子会有，其他的壳子都不影响
        ServerMaintenance = 100
    }

    public enum QuitRoomType
    {
        NONE = 0,   //正常点退出房间
        FORCE_QUITGAME = 1,  //强退
        INVITEROOM_KICKBYROOMOWNER = 2,  //至尊房，被主人踢出
        INVITEROOM_EXPIRE = 3   //至尊房，送的体验时间到了
    }

    public enum MaintenanceType
    {
        /// <summary>
        /// Starts at 1, so default(MaintenanceType) is 0, which has no name.
        /// </summary>
        紧急维护 = 1,
        更新维护 = 2,
        例行维护 = 3
    }

    public enum EnterRoomResult
    {
        /// <summary>
        /// SUCCESS is the only non-negative member; every named failure is negative, from -1 to
        /// -16, with UN_KOWN at -100.
        /// </summary>
        SUCCESS = 0,

        FULL_OF_PEOPLE = -1,        
        GOLD_LIMIT = -2,            
        LEVEL_LIMIT = -3,           
        VIP_LEVEL_LIMIT = -4,      
        DIAMOND_LIMIT = -5,         
        TOKEN_LIMIT = -6,          
        NOT_OPEN = -7,              
        CLOSING = -8,              
        HAS_DONE = -9,              
        NOT_REGIST = -10,           
        OUT_OF_CHALLENGE = -11,    
        CHALLENGE_AGAIN = -12,      
        GOLD_DOWN_LIMIT = -13,      //gold低于下限限制
        STATUS_LIMIT = -14,         //房间处于维护状态
        FATIGUE_LIMIT = -15,        //疲劳值不足
        MASTER_SCORE_LIMIT = -16,    //魔炮升级要求

        UN_KOWN = -100
    }

    public enum REGISTER_RES
    {
        /// <summary>
        /// Uses a numbering separate from EnterRoomResult. GOLD_LIMIT is -2 in both, but
        /// LEVEL_LIMIT is -1 here and -3 there, so casting a code between the two enums changes its
        /// meaning.
        /// </summary>
        SUCCESS        = 0,    // 成功
        LEVEL_LIMIT    = -1,   // 等级不足
        GOLD_LIMIT     = -2,   // 金币不足
        DIAMOND_LIMIT  = -3,   // 钻石不足,
        ADMISSION_LIMIT= -4,   // 大奖赛门票不足
        TOKEN_LIMIT    = -5,   // 代币不足
        VIP_LEVEL_LIMIT= -6,   // VIP等级不足
        TIMES_LIMIT    = -7,   // 次数
        STATUS_LIMIT   = -8,   // 正在 报名/进行过 大奖赛
        PEOPLE_LIMIT   = -9,   // 人数已满
        FATIGUE_LIMIT  = -10,  // 疲劳值不足
        MASTER_SCORE_LIMIT  = -11,  // 大师分不足（至尊房间）
        ROOM_NOT_EXIT  = -100, // 此赛场不存在
    }

    public enum PlayerState
    {
        None,
		Dizzy,
		Clear,
		Burn
    }

    /// <summary>
    /// 道具类型
    /// </summary>
    public enum PropType
    {
        /// <summary>
        /// The values 4015 to 4019 have no member, and UnDefined shares 4022 with
        /// SpecialItemId.NuclearPiece.
        /// </summary>
        Lock_Fish = 4011,       // 锁定鱼
        Energy = 4012,          // Energy
        Frezon_Screen_Bomb = 4013, // 部分冰冻炸弹
        Full_Screen_Bomb = 4014, // 全屏炸弹
        Torpedo = 4020,         // Torpedo
        Nuclear_Bomb = 4021,    // 核弹
        UnDefined = 4022,
    }

    public enum GuideGetAwardType
    {
        NONE = 0,
        TURNTABLE,
        DAILYSIGN,
        LUCKYPACKET,
        MISSION
    }

    /// <summary>
    /// 掉落物类型。为兼容掉落id和奖池类型，和物品中掉落物类型一样
    /// </summary>
    public enum ItemType
    {
        Gold = 0,           //金币
        Diamod,             //钻石
        Kind_Point,         //积分
        Props,              //道具    添加物品时对应奖池中的道具类型
        Kind_Certificate,   //兑换券
        Gun,                //炮台
        Ticket,             //奖券
        /// <summary>
        /// Set to 9, so 7 and 8 have no member.
        /// </summary>
        Puzzle = 9,         //拼图碎片
    }

    /// <summary>
    /// 特殊道具id，用于签到弹界面显示高级文本
    /// </summary>
    public static class SpecialItemId
    {
        public const int Gold = 1001;
        public const int Tickets = 1101;
        public const int Fatigue = 1201;
        public const int Diamond = 2001;
        public const int ExchangePoint = 3001;
        /// <summary>
        /// Casting a constant enum member to int is a constant expression, so these stay const at
        /// 4013 and 4014 and follow any renumbering of PropType.
        /// </summary>
        public const int FixScreen = (int)PropType.Frezon_Screen_Bomb;
        public const int FullScreen = (int)PropType.Full_Screen_Bomb;
        public const int RoomVoucher = 4601;    //大师房门票(银条)
        public const int AutoFire = 6075;
        public const int PhoneCard = 8201;      //话费
        public const int InitialBattery = 6001;   //初级炮台
        public const int RedPacketPiece = 4701; //红包碎片
        public const int NuclearPiece = 4022;   
    }

    /// <summary>
    /// 转盘dll返回状态码
    /// </summary>
    public enum TurnTableCode
    {
        FAIL = -1,      //请求失败
        SUCCESS = 0,    //成功
        FINISH = 1,     //已完成
        TIMEOFF = 2     //次数不足
    }

    public interface ITemplate
    {
        /// <summary>
        /// Takes an integer id and a SimpleJson object and returns nothing, so the implementer must
        /// keep anything it reads.
        /// </summary>
        void Analysic(int id, SimpleJson.JsonObject js);
    }

    public enum LiLianChangEffect
    {
        /// <summary>
        /// Starts at 1, so 0 is not a named effect.
        /// </summary>
        JuBu_ZhaDan = 1,
        QuanPing_ZhaDan = 2,
        DingPin_ZhaDan = 3,
        XueHua = 4,
        BossFishDie = 5,
        BossFishDieBig = 6,
    }

    public delegate string LoadData(int id);

    public static class LogFormat
    {
        /// <summary>
        /// Composite format strings with a label in {0} and a message in {1}, the message wrapped
        /// in Unity rich-text color tags. For example, string.Format(RED, "Net", "lost") gives
        /// "Net:&lt;color=red&gt;lost&lt;/color&gt;", and passing fewer than two arguments throws
        /// FormatException.
        /// </summary>
        public const string BLUE = "{0}:<color=darkblue>{1}</color>";
        public const string PURPLE = "{0}:<color=purple>{1}</color>";
        public const string RED = "{0}:<color=red>{1}</color>";
    }

    public enum NetworkStates
    {
        /// <summary>
        /// Values run from 0 to 18 in declaration order, so default(NetworkStates) is
        /// Ready_To_Login.
        /// </summary>
        Ready_To_Login = 0,
        Login_Successed,
        Connectting_To_WebSerVer,
        Connected_WebSerVer,
        Connect_WebSerVer_Fialed,
        Connectting_GateSerVer,
        Connectt_GateSerVer_Successed,
        Connectt_GateSerVer_Failed,
        ConnectorConnecting,
        ConnectorConnected,
        ConnectorConnectFailed,
        Connect_Success,
        Connect_Failed,
        Connect_Timeout,
        Connect_Exception,
        Disconect,
        Network_Interrupts,
        Kicked_Offline,
        Reconnectting,
    }

    public static class RoomLimit
    {
        /// <summary>
        /// These are strings, not ints, so they match only string keys. Fatigue2 holds the digits
        /// of SpecialItemId.Fatigue (1201), while Fatigue is a word key.
        /// </summary>
        public const string Level_Min = "1001";
        public const string VipLevel_Min = "1002";
        public const string Golo_Max = "1003";
        public const string Gold_Min = "1004";
        public const string Diamod_Min = "1005";
        public const string Gold = "2001";
        public const string Diamond = "2002";
        public const string Tickets = "2003";
        public const string Fatigue = "fatigue";
        public const string Fatigue2 = "1201";
    }

    public enum SexType
    {
        /// <summary>
        /// MALE is 0, so default(SexType) is MALE.
        /// </summary>
        MALE = 0,
        FEMALE,
    }
}
