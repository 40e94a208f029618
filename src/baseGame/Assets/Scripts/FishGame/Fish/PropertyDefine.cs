using UnityEngine;
using DragonBones;
using System;
using System.ComponentModel;
using FrameWork;


public enum FlyTweenType
{
    WORLDPOSITON,
    LOCALPOSITON,
    WORLDROTATION,
    LOCALROTATION,
    SCALE,
    VALUE
}

#region 夺宝房间
/// <summary>
/// 开放类型
/// </summary>
public enum PrizeMatchType
{
    WHOLE_DAY_OPEN = 1, //全天开放型
    DEPEND_TIME_OPEN = 2,   //时间依赖型
    DEPEND_PEOPLE_OPEN = 3  //报名人数依赖型
}

/// <summary>
/// 每日固定开始房间的状态
/// </summary>
public static class PrizeRoomStatus
{
    public const int INVALID = -1;  //无效值
    public const int CLOSED = -2;   //房间没开，或者已经被关闭

    public static class AllDaysStatus
    {
        public const int NONE_PROTECTED = 1;  //无保护
        public const int PROTECTED = 2; //保护期
        public const int CONCLUDE = 3;  //结算
        public const int UN_KNOWN = -100;  //未知的状态
    }

    public static class DependTimeStatus
    {
        public const int REGISTRATION = 1;  //报名
        public const int AFTER_REGISTRATION = 2;    //报名截止后
        public const int NONE_PROTECTED = 3;    //无保护
        public const int PROTECTED = 4; //保护期
        public const int UN_KNOWN = -100;  //未知的状态
    }

    public static class DependPeopleStatus
    {
        public const int REGISTRATION = 1;  //报名
        public const int NONE_PROTECTED = 2;    //无保护
        public const int PROTECTED = 3; //保护期
        public const int UN_KNOWN = -100;  //未知的状态
        public const int PREPARE_CLOSE = -200;    //房间即将关闭，保证房间关闭前玩家能体验
    }
}

public enum Gender
{
    UNKNOW = 0,
    MALE,
    FEMALE,
}

public struct PrizeWinnerData{
    public string name;
    public int itemID;
    public int itemNum;
}
#endregion

public struct Insert
{
    public int bottomInset;
    public int topInset;
    public int leftInset;
    public int rightInset;
}

#region 魔炮相关
/// <summary>核武器（魔炮）状态</summary>
public enum NuclearPaoStatus
{
    Locked = 1, //没有解锁
    UnLock  = 2, //已经解锁
}

public enum MatchAwardStatus
{
    Finish = 1, //完成
    Gained = 2  //领取过奖励
}

public enum MatchChallengeStatus
{
    Free = 1,//可以假发送免费的挑战
    Diamond = 2,  //需要发送钻石的挑战
    OnRacing = 3  //正在比赛
}

public enum MatchAwardType
{
    Daily = 1,
    Weekly = 2
}
public enum MatchRoomStatus
{
    OPEN = 1,   //房间开放，正常玩耍
    Maintain = 2,  //开放，但正在维护，不允许玩。(客户端如何查找自己未开放的房间)
    Close = 3  //大师赛暂时关闭
}

// 购买精力的途径
public enum JingliFeeType
{
    AliPay = 1,         //支付宝
    WeChat = 2          //微信
}
#endregion

public delegate bool HotFixFileNameCheck(string fileName);

/// <summary>在线礼包的状态</summary>
enum ONLINE_TYPE
{
    GETTED = 0,
    CANGET = 1,
    CANNOTGET = 2
}

public enum GrowBtnSatues
{
    None = 0,//不显示
    HAS_GET = 1,//已经领取过了
    CAN_GET = 2,//没有时，点击能够领取
    NOT_ATTAIN = 3,//没有时，点击提示没达成
    HAS_MAX = 4,//等级已经达到最大值了
}

public enum GuildPost
{
    Member = 0,
    President,
    Admin,
 }
public struct LineAward
{
    public bool isWin;
    public EN_AWARD_TYPE fromLeft;
    public EN_AWARD_TYPE fromRight;
}
public enum MissionType
{
    SHARE_MISSION = 1,      //分享运营任务
    DAILY_MISSION = 2,      //每日任务
    ACHIEVE_MISSION = 3,    //成就任务
    REAL_TIME_MISSION = 4,  //实时任务
    TITLE_MISSION = 5,      //称呼任务
    ROOKIE_MISSION = 6      //新手任务
}

public enum MissionStatus
{
    FREEGOLDLIMIT = -1, // 超过可领取的范围
    INVALID = 0,
    VALID = 1,          // 有效的，即未完成
    FINISHED = 2,       //已完成，未领取
    GAINED = 3,          //已领取
}

public enum MissionGainResult
{
    Mission_Device_Limit = -2,//当前Mac地址已经领取过此奖励
    Mission_Error = -1,//操作失败
    Mission_Gain_Success = 0,//操作成功 领取成功
    Mission_Gain_Failed = 1,//操作失败
    Mission_Gain_Repeat = 2,//重复操作/已经领取了奖励
    Mission_Gain_UnFinished = 3,// 没有完成任务
    Mission_Gain_Unactivated = 4,//任务没有激活
}

[Flags]
public enum tk2dTileFlags
{
    None = 0,

    FlipX = 1 << 24,
    FlipY = 1 << 25,
    Rot90 = 1 << 26,
}

public struct RobotFire
{
    public int RobotId;
    public Vector3 TargetFishPos;
}

public enum Toggle
{
    [Description("音乐")]
    Music,
    [Description("音效")]
    Sound,
    [Description("弹幕")]
    pmd,
    [Description("打印")]
    debug
}

public delegate void OnBulletToDo(bool isadd);
public delegate float PercentToValue(float start, float end, float percent);
public delegate Vector3 PercentToVec3(Vector3 start, Vector3 end, float percent);

#region 应开发要求，追回之前的所有登陆流程的弹框
/// <summary>
/// 等待状态
/// </summary>
public enum VerState
{
    None = 0,
    /// <summary>
    ///点击获取按钮
    /// </summary>
    Sent = 1,
    /// <summary>
    /// 获取的时候 时间到了
    /// </summary>
    OverTime = 2
}
#endregion

#region 应开发要求，更改登陆流程
public enum LoginMode
{
    //由玩家选择账号的方式
    QuickLogin,
    
    //服务器强制走账号密码的方式
    NormalLogin,

    SDKLogin,

    SDKPayCheck
}

#if false // duplicate: GameStatus is declared in src/__AAA_Client/Assets/Scripts/Main.cs
public enum GameStatus
{
    GameStatus_AccountUnLogin,//账号没有登录

    GameStatus_AccountLogining,   //账号登录中

    GameStatus_AccountLogined,    //账号登录成功

    GameStatus_GateConnecting,     //主服务器连接中

    GameStatus_GateConnected,      //主服务器连接成功

    GameStatus_ConnectorConnecting,    //游戏服务器连接中

    GameStatus_ConnectorConnected,     //游戏服务器连接成功

    GameStatus_ConnectFailed,     //连接失败,暂停button响应，重试连接

    GameStatus_NetworkException, //网络异常，断线，中断，停止button响应

    GameStatus_Discount,  //掉线，停止button响应

    GameStatus_TimeOut,    //连接超时，停止button响应

    GameStatus_Kicked,    //被服务器T，停止button响应

    GameStatus_Reconnecting, // 正在重连

    GameStatus_Reconnected,  //重连成功

    GameStatus_ReconnectFailed,//重连失败
}
#endif
#endregion

#region 腾讯SDK参数设定
//是否使用腾讯SDK
public enum SDK_PLATFORM
{
    NONE = 0,     //未配置SDK平台：普通方式
    NORMAL = 0,   //普通方式
    TENCENT = 1,   //腾讯SDK方式
}

/// <summary>
/// 快速登录类型
/// </summary>
public enum SDK_QUICKLOGIN_TYPE
{
    NONE = -1,
    quick,              //当天免登陆
    sdk,             //腾讯微信qq登陆的
    quickAndSdk      //当天免登陆和普通固定账号的
}

/// <summary>
/// 腾讯登录方式
/// </summary>
public enum TencentLoginType
{
    None = -1, //问题不要，自动检查Auto，  或者调用 TencentAPI.Instance.teLogin()之前进行赋值
    Auto = 0,   //自动检查,根据本地TOKENS不为空
    QQ = 1,     //手Q
    WeChat = 2, //微信
    Guest = 3,  //游客
    PayCheck = 9    // 充值校验模式
}

/// <summary>
/// 腾讯SDK支付类型
/// </summary>
public enum SDK_PAY_TYPE
{
    none = -1,
    normal,         //腾讯须知边充值边发货      
    clientCheck,    //腾讯后端检查后充值        
    serverCheck     //绕开腾讯后端自己检查后充值     
}
#endregion

public enum SDKResult
{
    SUCCESS,
    SUCCEED = SUCCESS,
    FAILED,
    CANCEL,
    OTHER = 9,
}

public enum SDKInitStatus
{
    None,
    HaveInHand,
    Success,
    Failure,
}

public enum SDKReportType
{
	DEFAULT  = 0,  //通用  默认
	CREATE = 1,    // 创建角色  成功后调用
	LOGIN = 2,   //进入游戏   客户端成功后上报
	EXIT = 3,    //退出游戏    退出之前上报
	LEVELUP = 4, //升级角色  角色级别变化以后上报
	ENTERSCENE = 5,    //进入场景  客户端进入游戏某场景以后上报
	NAMECHANGE = 6    //角色昵称改变  角色昵称变化以后上报
}

public enum PayPlatformTypes
{
	APPSTORE = 0,
	WECHAT = 1,
	ALIPAY = 2,
	NONE = 3
}

public enum LotteryState
{
    CanNotGet = 0,
    CanGet = 1,
}

public enum MAJORANIMEVENT
{
    CELEBRATE_START = 0,
    CELEBRATE_END,
    BROUND_START,
    BROUND_END,
}

public enum PacketStatus
{
    Gained = -1,
    Gain = 0,
    TakeUp = -3,
    NotOpen = -2,
}

public enum PageType
{
    exchange = 0,
    active,
    normalurl,
}

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
    }
}

namespace DragonBones
{
    public enum ActionType
    {
        None = -1,
        Play = 0,
    }

    public enum AnimationFadeOutMode
    {
        None = 0,
        SameLayer,
        SameGroup,
        SameLayerAndGroup,
        All,
    }

    public enum ArmatureType
    {
        None = -1,
        Armature = 0,
        MovieClip,
        Stage,
    }

    internal enum BoneTransformDirty
    {
        None = 0,
        Self,
        All,
    }

    public enum BoundingBoxType
    {
        None = -1,
        Rectangle = 0,
        Ellipse,
        Polygon,
    }

    public enum DisplayType
    {
        None = -1,
        Image = 0,
        Armature,
        Mesh,
        BoundingBox,
    }

    public enum EventType
    {
        None = -1,
        Frame = 10,
        Sound = 11,
    }

    public interface IAnimateble
    {
        void AdvanceTime(float passedTime);

        WorldClock clock { get; set; }
    }

    public delegate void ListenerDelegate<T>(string type, T eventObject);

    internal enum OutCode
    {
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
    }

    internal enum TweenType
    {
        None = 0,
        Once,
        Always,
    }
}
