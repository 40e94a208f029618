/*
 * Holds the session state as a singleton: the local player, players and UI players keyed by chair
 * id, room kind, room, table and scene ids, and a play flag. InitPlayer must run before Self is
 * used. Player entries arrive as JSON through RefreshPlyerList and AddPlayer, and robot status is
 * kept in step with RobotMgr whenever a chair changes hands or a player leaves. Logout and
 * QuitRoom reset or hand off this state and then load the Login or MainMenu scene. A small message
 * hub lets Unity objects register callbacks per UIGameMsgType, and Notify drops listeners whose
 * object is gone before dispatching.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;
using UnityEngine.SceneManagement;

/// <summary>
/// @GameMgr.游戏核心计数器
/// </summary>
public class GameMgr : Singleton<GameMgr>
{
    /// <summary>
    /// Null until InitPlayer runs and again after Logout; IsRotated, CheckUserPlayerChairId and
    /// AddPlayer all depend on it.
    /// </summary>
    private Player m_player;                         //玩家信息
    /// <summary>
    /// Multicast delegate built up by AddIntoLogoutDelegate and invoked on each Logout.
    /// </summary>
    private Action m_LogoutDeleg;
    private int m_curSenceId;
    private GameType m_roomKind;                      //款类别名称id：与RoomKind表对应
    private int m_roomId;                             //房间id：与Room表对应
    private int m_tableId;                             //桌子ID：玩家数据

    /// <summary>
    /// Both lists start empty, and IsPlaying starts false, so RoomKindId can be set before the
    /// first game begins.
    /// </summary>
    public GameMgr()
    {
        PlayerList = new Dictionary<int, Player>();
        UIPlayerList = new Dictionary<int, UIPlayer>();
        IsPlaying = false;
    }

    /// <summary>
    /// 当前游戏所有玩家数据
    /// </summary>
    public Dictionary<int, Player> PlayerList { get; set; }

    /// <summary>
    /// Keyed by chair id like PlayerList; HasPlayer needs an entry in both.
    /// </summary>
    public Dictionary<int, UIPlayer> UIPlayerList { get; set; }

    /// <summary>
    /// 当前场景类型
    /// </summary>
    public EN_SCENE_TYPE CurScene
    {
        get
        {
            // Any scene name not listed here falls to FISHING.
            switch (SceneManager.GetActiveScene().name)
            {
                case "Loading":
                    return EN_SCENE_TYPE.LOADING;
                case "Login":
                    return EN_SCENE_TYPE.LOGIN;
                case "MainMenu":
                    return EN_SCENE_TYPE.HALL;
                case "FishGame":
                    return EN_SCENE_TYPE.FISHING;
                case "MajorGame":
                    return EN_SCENE_TYPE.MAJOR;
                case "PopGame":
                    return EN_SCENE_TYPE.POP;
                default:
                    return EN_SCENE_TYPE.FISHING;
            }
        }
    }

    /// <summary>
    /// 游戏是否在游戏状态
    /// </summary>
    public bool IsPlaying { get; set; }

    /// <summary>
    /// Replaces any previous local player with a fresh one marked as the player.
    /// </summary>
    public void InitPlayer()
    {
        m_player = new Player();
        m_player.IsPlayer = true;
    }

    #region 玩家登录信息
    //玩家登录信息
    public Player Self
    {
        get
        {
            return m_player;
        }
    }
    #endregion

    //当前游戏的款类别
    public GameType RoomKindId
    {
        get { return m_roomKind; }
        set
        {
            // Changes are ignored while IsPlaying is true, so the room kind stays fixed for the
            // length of a game.
            if (value != m_roomKind && IsPlaying == false)
            {
                m_roomKind = value;
            }
        }
    }

    public int TableId
    {
        get { return m_tableId; }
        set { m_tableId = value; }
    }
    //当前游戏的场次
    public int RoomId
    {
        get { return m_roomId; }
        set
        {
            // Negative room ids are dropped and the previous id is kept.
            if (value >= 0)
            {
                m_roomId = value;
            }
        }
    }

    //是否旋转
    public bool IsRotated
    {
        // True when the local player sits in chair 2 or 3; false when there is no local player.
        get { if (m_player != null) return m_player.ChairId > 1; return false; }
    }

    //获取下一把位置
    /// <summary>
    /// 获取下一把位置
    /// </summary>
    /// <returns>下一把位置</returns>
    public int GetPlayerPos(int chairId)
    {
        // When rotated, chairs swap in pairs, so chairId must be 0 to 3: with the local player in
        // chair 2, GetPlayerPos(0) returns 2 and GetPlayerPos(2) returns 0. Unrotated, the id
        // comes back unchanged.
        int[] ids = new int[] { 2, 3, 0, 1 };
        return IsRotated ? ids[chairId] : chairId;
    }

    /// <summary>
    /// 检测是否播放者
    /// </summary>
    /// <param name="chairId">分体</param>
    /// <returns>检测结果</returns>
    public bool CheckUserPlayerChairId(int chairId)
    {
        // With no local player, no chair matches.
        if (m_player == null)
        {
            return false;
        }
        else if (m_player.ChairId == chairId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 清楚列表
    /// </summary>
    public void ClrearList()
    {
        PlayerList.Clear();
    }

    //退出游戏
    public void Logout()
    {
        // State is cleared before the logout callbacks run, so callbacks see no local player and
        // an empty PlayerList.
        m_player = null;
        ClrearList();
        m_curSenceId = 0;
        IsPlaying = false;
        UIMainScene.BackFromAnotherGame = GameType.Room_Max;

        // A throwing callback is logged and stops the remaining handlers in the delegate, but the
        // finally block still loads the Login scene.
        try { if (m_LogoutDeleg != null) m_LogoutDeleg(); }
        catch (Exception ex) { TimeDebug.Log("LogOut Exception" + ex); }
        finally { MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow("Login"); }
    }

    /// <summary>
    /// 退出游戏提示对话框
    /// </summary>
    public void InstantiateQuitGameUI()
    {
        // Nothing happens while a two-button pop is shown, so a second call opens no second
        // dialog.
        if (!MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.TWOBUTTONPOPVIEW))
        {
            PopObj obj = new PopObj();
            obj.Type = PopType.Button2PopViewButtonSpecial;
            obj.TextKey = "TEXT_LEAVE_GAME";
            obj.CallBack = (x) =>
            {
                // Confirming quits the application except when the version type is Cptest.
                if (Define.VERSION_TYPE != VersionType.Cptest)
                {
                    UnityEngine.Application.Quit();
                }
            };
            Singleton<UIPopsMgr>.Instance().CreatePop(obj);
        }
    }

    public void InstantiateLogOutGameUI()
    {
        // A pending next-day award takes priority: its view opens with LEAVE_GAME instead of the
        // logout dialog.
        if (Singleton<UITommorrowMgr>.Instance().hasTommorrowAward)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotigy_Open_Tomorrow_View, UITomorrowAward.INIT_TYPE.LEAVE_GAME);
        }
        else if (!MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.TWOBUTTONPOPVIEW))
        {
            PopObj obj = new PopObj();
            obj.Type = PopType.Button2PopViewButtonSpecial;
            obj.TextKey = "TEXT_LOGOUT";
            obj.CallBack = (x) =>
            {
                // Confirmation hands the logout to SDKManager rather than calling Logout here.
                MonoSingleton<SDKManager>.Instance().Logout();
            };
            Singleton<UIPopsMgr>.Instance().CreatePop(obj);
        }
    }

    public void ExitGame()
    {
        // The exit report is sent before either path; with GAME_HAS_EXIT set the SDK's Quit runs,
        // otherwise the game's own quit dialog is shown.
        MonoSingleton<SDKManager>.Instance().Report(SDKReportType.EXIT);
        if (MonoSingleton<SDKManager>.Instance().GAME_HAS_EXIT)
        {
            MonoSingleton<SDKManager>.Instance().Quit();
        }
        else
        {
            Singleton<GameMgr>.Instance().InstantiateQuitGameUI();
        }
    }

    /// <summary>
    /// 推出当前桌子
    /// </summary>
    public void InstantiateQuitRoomUI()
    {
        // As with logout, a pending next-day award opens its view, here with QUIT_ROOM, instead of
        // the dialog.
        if (Singleton<UITommorrowMgr>.Instance().hasTommorrowAward)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotigy_Open_Tomorrow_View, UITomorrowAward.INIT_TYPE.QUIT_ROOM);
        }
        else
        {
            PopObj obj = new PopObj();
            // Major_Room gets the special two-button style, and every other kind gets the plain
            // one.
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Major_Room) obj.Type = PopType.Button2PopViewButtonSpecial;
            else obj.Type = PopType.Button2PopView;
            obj.TextKey = "TEXT_LEAVE_ROOMLIST";
            obj.CallBack = (x) =>
            {
                QuitRoom();

            };

            Singleton<UIPopsMgr>.Instance().CreatePop(obj);
        }
    }

    /// <summary>
    /// 将对象的退出处理添加到退出游戏的回调中
    /// </summary>
    /// <param name="action">所需执行的动作接口</param>
    public void AddIntoLogoutDelegate(Action action)
    {
        // Null actions are ignored; the same action added twice runs twice on logout.
        if (null == action)
        {
            return;
        }

        m_LogoutDeleg += action;
    }

    /// <summary>
    /// 退出房间
    /// </summary>
    public void QuitRoom(GameType newType = GameType.Room_Max)
    {
        // The network layer is told first, then the type the main menu came back from is recorded:
        // the passed type, or the current RoomKindId when the default Room_Max is given, so
        // QuitRoom() from a Major_Room records Major_Room.
        MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        UIMainScene.BackFromAnotherGame = newType != GameType.Room_Max ? newType : Singleton<GameMgr>.Instance().RoomKindId;
        MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow("MainMenu");
    }

    /// <summary>
    /// 刷新玩家信息（清后重写）
    /// </summary>
    /// <param name="newPlayerListData"></param>
    public void RefreshPlyerList(List<object> newPlayerListData)
    {

        // The foreach casts each element to JsonObject, so every element must be one; each builds
        // a fresh Player stored under its chair id.
        foreach (JsonObject data in newPlayerListData)
        {
            Player player = new Player();
            player.SetPlayerData(data);
            AddPlayer(player, data);
        }
    }

    /// <summary>
    /// 加载所有的玩家信息
    /// </summary>
    public void AddPlayer(Player player, JsonObject data = null)
    {
        // For the local player's chair, the existing Self object is updated and stored, so other
        // holders of Self see the new data.
        if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(player.ChairId))
        {
            Self.SetPlayerData(data);
            PlayerList[player.ChairId] = Self;
        }
        else
        {
            // Before another player takes the chair, the previous occupant loses robot status and
            // is removed from RobotMgr, then is overwritten.
            RemoveRobot(player.ChairId);
            PlayerList[player.ChairId] = player;

        }

    }

    #region 机器人相关接口

    /// <summary>
    /// 创建机器人
    /// </summary>
    public void CreateAllRobot()
    {
        // Mounts every robot player in PlayerList, whatever the scene or play state, unlike
        // MountRobot.
        Utils.ForEach(PlayerList, (c, p) =>
        {
            if (p != null && p.IsRobot)
            {
                Singleton<RobotMgr>.Instance().MountRobots(p);
            }
        });
    }

    /// <summary>
    /// 转换用户为机器人
    /// </summary>
    /// <param name="id"></param>
    public void MountRobot(int id)
    {
        // Unknown chair ids are ignored.
        if (!PlayerList.ContainsKey(id))
        {
            return;
        }
        PlayerList[id].IsRobot = true;
        // The flag is always set, but RobotMgr only receives the player while a game runs in the
        // fishing scene; otherwise CreateAllRobot or InitRobot can mount it later.
        if (Singleton<GameMgr>.Instance().IsPlaying && Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.FISHING)
        {
            Singleton<RobotMgr>.Instance().MountRobots(PlayerList[id]);
        }
    }

    /// <summary>
    /// 创建机器人
    /// </summary>
    /// <param name="id"></param>
    public void InitRobot(int id)
    {
        if (!PlayerList.ContainsKey(id))
        {
            return;
        }
        // Unlike MountRobot, this mounts whatever the scene or play state.
        PlayerList[id].IsRobot = true;
        Singleton<RobotMgr>.Instance().MountRobots(PlayerList[id]);
    }

    /// <summary>
    /// 删除机器人
    /// </summary>
    public void RemoveRobot(int id)
    {
        if (PlayerList.ContainsKey(id))
        {
            PlayerList[id].IsRobot = false;
            // The delete call is made only if RobotMgr has that chair, so chairs without a robot
            // cause no delete.
            if (Singleton<RobotMgr>.Instance().Check(id))
            {
                Singleton<RobotMgr>.Instance().Delete(id);
            }
        }
    }
    #endregion

    /// <summary>
    /// 获取一个玩家数据
    /// </summary>
    /// <param name="chairId"></param>
    public Player GetPlayer(int chairId)
    {
        if (!PlayerList.ContainsKey(chairId))
        {
            // A missing chair is logged and gives null, so callers must check the result.
            Debuger.Log("@GameMgr.GetOnePlayer : chairId = " + chairId + " dose not exist!!!");
            return null;
        }
        return PlayerList[chairId];
    }

    /// <summary>
    /// 移除一个玩家数据
    /// </summary>
    /// <param name="chairId"></param>
    public void RemovePlayer(int chairId)
    {
        if (PlayerList.ContainsKey(chairId))
        {
            // The robot entry goes before the player entry, so RobotMgr is left with no chair that
            // PlayerList lacks.
            if (Singleton<RobotMgr>.Instance().Check(chairId))
            {
                Singleton<RobotMgr>.Instance().Delete(chairId);
            }
            PlayerList.Remove(chairId);
        }
        else
        {
            Debuger.LogError("@GameMgr.RemovePlayer" + chairId + "dose not exist!!!");
        }

    }

    //判断是否存在玩家信息
    public bool HasPlayer(int chairId)
    {
        // A chair counts only when both its data and its UI entry exist.
        return PlayerList.ContainsKey(chairId) && UIPlayerList.ContainsKey(chairId);
    }

    public int CurSenceId
    {
        get { return m_curSenceId; }
        set { m_curSenceId = value; }
    }

    /// <summary>
    /// 是否都是在基本房中
    /// </summary>
    public bool IsInRegularRooms
    {
        get
        {
            // True for the Regular_Room kind, or for room ids 1050 and 1060 whatever the room
            // kind.
            return Singleton<GameMgr>.Instance().RoomKindId == GameType.Regular_Room ||
                Singleton<GameMgr>.Instance().RoomId == 1050 || Singleton<GameMgr>.Instance().RoomId == 1060;
        }
    }

    #region 消息

    public void Register(UIGameMsgType type, UnityEngine.Object obj, NotifyCallBack callBack)
    {
        // The set for a message type is created on its first registration.
        if (!m_notifys.ContainsKey(type))
        {
            m_notifys[type] = new HashSet<NotifyObject>();
        }

        NotifyObject nobj = new NotifyObject();
        nobj.Instance = obj;
        nobj.CallBack = callBack;
        // obj decides how long the entry lives: once it is null or destroyed, the entry is dropped
        // at the next Notify for this type.
        m_notifys[type].Add(nobj);
    }

    public void Notify(UIGameMsgType Type, object obj = null)
    {
        ClearInvalidNotify(Type);        // IMPORTANT：发送前清理无效的注册监听
        if (!m_notifys.ContainsKey(Type)) return;
        HashSet<NotifyObject> set = m_notifys[Type];
        // Every listener gets the same payload; HashSet enumeration does not guarantee
        // registration order.
        foreach (var nobj in set)
        {
            if (null != nobj.Instance)
            {
                nobj.CallBack(obj);
            }
        }
    }

    private void ClearInvalidNotify(UIGameMsgType Type)       // 清理无效的注册监听
    {
        if (!m_notifys.ContainsKey(Type)) return;
        // UnityEngine.Object's overloaded equality treats destroyed objects as null, so listeners
        // whose object was destroyed are removed too.
        m_notifys[Type].RemoveWhere(n => { return n.Instance == null; });
    }
    /// <summary>
    /// Initialized with the instance, so Register and Notify work right after construction; a type
    /// has no key until its first Register.
    /// </summary>
    private Dictionary<UIGameMsgType, HashSet<NotifyObject>> m_notifys = new Dictionary<UIGameMsgType, HashSet<NotifyObject>>();    // UI通知者注册表
    #endregion
}
