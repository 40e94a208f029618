/*
 * Bridges the Net connection and the game's managers: NetEvents registers a handler for each
 * server push route. The Request methods build JSON messages, send them through Net, apply the
 * answers to the player, bag, room, match, boss and achievement managers, and then notify the UI
 * through Utils.Notify. Entering a room is a chain: RequestSitdown asks to enter,
 * RequestEnterRoomBack sends the sit-down request, and the server's sit-down push in OnSitDown
 * sets the seat state and loads the scene or opens the room view. Shots and hits are sent as
 * notifies without answers. The local seat's balance is debited locally on firing and credited
 * from kill awards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork;
using UnityEngine;
using SimpleJson;

/// <summary>
/// 网络消息管理：请求服务器、处理返回和推送，把数据写入玩家、背包、房间等管理器并通知界面
/// </summary>
public class NetMgr : MonoSingleton<NetMgr>
{
    /// <summary>
    /// Route for bug reports; because no key is passed, Net also uses it as the duplicate-request
    /// key.
    /// </summary>
    const string COMMIT_BUG = "gameFrame.playerHandler.commitBug";

    private JsonObject m_annouceJson;
    private JsonObject m_paoMaDengJson;
    /// <summary>
    /// Set from the clear-fish push and reset to 0 on every sit-down.
    /// </summary>
    private int m_fishArray;
    private InviteFriendsDetail m_inviteFriendsDetail = new InviteFriendsDetail();

    /// <summary>
    /// 公告
    /// </summary>
    public JsonObject AnnouceJson
    {
        get { return m_annouceJson; }
        set { m_annouceJson = value; }
    }

    /// <summary>
    /// 跑马灯
    /// </summary>
    public JsonObject PaoMaDengJson
    {
        get { return m_paoMaDengJson; }
        set { m_paoMaDengJson = value; }
    }

    /// <summary>
    /// 当前鱼阵
    /// </summary>
    public int FishArray
    {
        get { return m_fishArray; }
    }

    /// <summary>
    /// 邀请好友信息
    /// </summary>
    public InviteFriendsDetail GetInviteFriendsDetail
    {
        get { return m_inviteFriendsDetail; }
    }

    /// <summary>
    /// Resolved on each access, so the Net singleton is looked up at call time.
    /// </summary>
    Net Net
    {
        get { return MonoSingleton<Net>.Instance(); }
    }

    /// <summary>
    /// Can be null before login data arrives; OnInitBag and OnModifyPlayers return early in that
    /// case.
    /// </summary>
    Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    #region 推送注册
    /// <summary>
    /// 注册服务器推送
    /// </summary>
    public void NetEvents()
    {
        // Net.On skips a delegate already in the list, so calling NetEvents again does not double
        // the method-group handlers. Several routes share one handler; for example, both the
        // modify-players-on-table push and the fresh-money push go to OnModifyPlayersOnTable.
        Net.On(NotifyPro.ON_SitDown, OnSitDown);
        Net.On(NotifyPro.ON_ADDFISH, OnAddFish);
        Net.On(NotifyPro.ON_DELETEFISH, OnDeleteFish);
        Net.On(NotifyPro.ON_ClearFISH, OnClearFish);
        Net.On(NotifyPro.ON_OTHERSHOOT, OnOtherShoot);
        Net.On(NotifyPro.ON_PlayerUseSkill, OnOtherSkill);
        Net.On(NotifyPro.ON_NewPlayerEnter, OnNewPlayerEnter);
        Net.On(NotifyPro.ON_UserLeaveRoom, OnUserLeaveRoom);
        Net.On(NotifyPro.ON_AdminRobot, OnAdminRobot);
        Net.On(NotifyPro.ON_UseProps, OnUseProps);
        Net.On(NotifyPro.ON_QuitGame, OnQuitGame);
        Net.On(NotifyPro.ON_OtherPlayerLevelUp, OnOtherPlayerLevelUp);
        Net.On(NotifyPro.ON_ModifyPlayersOnTable, OnModifyPlayersOnTable);
        Net.On(NotifyPro.ON_FreshMoney, OnModifyPlayersOnTable);
        Net.On(NotifyPro.ON_NotifyRageSkill, OnNotifyRageSkill);
        Net.On(NotifyPro.ON_RageSkillFish, OnRageSkillFish);
        Net.On(NotifyPro.ON_DealLateAction, OnDealLateAction);

        Net.On(NotifyPro.ON_RecievePlayerInfo, OnModifyPlayers);
        Net.On(NotifyPro.ON_ModifyPlayers, OnModifyPlayers);
        Net.On(NotifyPro.ON_ChangeGold, OnModifyPlayers);
        Net.On(NotifyPro.ON_ModifyBag, OnInitBag);
        Net.On(NotifyPro.ON_KickByServer, OnKickByServer);
        Net.On(NotifyPro.ON_NotifyNewMail, OnNotifyNewMail);
        Net.On(NotifyPro.ON_Mission, OnMission);
        Net.On(NotifyPro.ON_AddAchieve, OnAddAchieve);
        Net.On(NotifyPro.ON_ModAchieve, OnModAchieve);
        Net.On(NotifyPro.ON_DelAchieve, OnDelAchieve);
        Net.On(NotifyPro.ON_RefLuckyAward, OnRefLuckyAward);
        Net.On(NotifyPro.ON_SysChargeResult, OnSysChargeResult);
        Net.On(NotifyPro.ON_ActivityTitleOnline, OnActivityTitle);
        Net.On(NotifyPro.ON_ActivityTitleSitDown, OnActivityTitle);
        Net.On(NotifyPro.ON_LoopMessage, OnPaoMaDengMsg);
        Net.On(NotifyPro.ON_NotifyMaintainTime, OnPaoMaDengMsg);
        Net.On(NotifyPro.ON_SendChatMsgNew, OnChatMsg);
        // Guild pushes are converted inline and passed straight to GuildMgr.
        Net.On(NotifyPro.ON_GuildMessage, js => Singleton<GuildMgr>.Instance().AddMessageQueue(GuildMessage.CreateFromJsonObject(js)));
        Net.On(NotifyPro.ON_GuildTask, js => Singleton<GuildMgr>.Instance().ChangeMissionList(GuildMissionInfo.CreateListFromJsonObject(js)));

        Net.On(NotifyPro.ON_ChangeBossRoomState, OnChangeBossRoomState);
        Net.On(NotifyPro.ON_ChangePrizeRoomStatus, OnChangePrizeRoomStatus);
        Net.On(NotifyPro.ON_ChangePrizeRoomPeople, OnChangePrizeRoomPeople);
        Net.On(NotifyPro.ON_RefPrizeRankValue, OnRefPrizeRankValue);
        Net.On(NotifyPro.ON_RefreshMatch, OnRefreshMatch);
        Net.On(NotifyPro.ON_PrizeRoomRankPlayers, OnPrizeRoomRankPlayers);
        Net.On(NotifyPro.ON_SysMatchTime, OnSysMatchTime);
        Net.On(NotifyPro.ON_PrizeRoomLastRank, OnPrizeRoomLastRank);
        Net.On(NotifyPro.ON_GetBOSSAward, OnGetBossAward);
        Net.On(NotifyPro.ON_MatchRoomSettle, js => Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearRaceSettle, MatchRoomSettleAccount.CreateFromJsonObject(js)));
        Net.On(NotifyPro.ON_CreateBoss, OnCreateBoss);
        Net.On(NotifyPro.ON_GetGoldByShootBOSS, OnGetGoldByShootBoss);
        Net.On(NotifyPro.ON_ShootDownBossPart, OnShootDownBossPart);
        Net.On(NotifyPro.ON_CatchBossPart, OnCatchBossPart);
        Net.On(NotifyPro.ON_CatchBoss, OnCatchBoss);
        Net.On(NotifyPro.ON_Skill, OnBossSkill);
        Net.On(NotifyPro.ON_bossFled, OnBossFled);
        Net.On(NotifyPro.ON_NewGameStart, OnNewGameStart);
    }
    #endregion

    #region 登录数据
    /// <summary>
    /// 登录时的玩家数据
    /// </summary>
    public void OnInitPlayerInfo(JsonObject js)
    {
        // The player is initialized first and equipment is refreshed before SetPlayerData runs,
        // then the nuclear gun data; each optional block is skipped when its key is absent.
        Singleton<GameMgr>.Instance().InitPlayer();
        if (js.ContainsKey("equipment"))
        {
            Singleton<Equipments>.Instance().Refresh(Utils.GetJson(js, "equipment"));
        }
        Self.SetPlayerData(js);
        if (js.ContainsKey("nuclearGun"))
        {
            Singleton<NuclearWarMgr>.Instance().RefreshGunInfo(Utils.GetJson(js, "nuclearGun"));
        }
        Utils.Notify(UIGameMsgType.UINotify_Change_Info);
    }

    /// <summary>
    /// 背包数据（登录和背包推送）
    /// </summary>
    public void OnInitBag(JsonObject js)
    {
        // Bag data that arrives empty, or before the local player exists, is ignored.
        if (js == null || Self == null)
        {
            return;
        }
        Singleton<Bag>.Instance().Refresh(js);
    }
    #endregion

    #region 进入、离开房间
    /// <summary>
    /// 请求房间列表
    /// </summary>
    public void RequestEnterRoom(GameType kind, Action<JsonObject> callBack = null)
    {
        JsonObject js = new JsonObject();
        js["kindID"] = (int)kind;
        // Shows the waiting indicator, and with isRepeat false a second list request for the same
        // route is refused while one is pending.
        Net.Request(RequestPro.getRoomList, js, (res) =>
        {
            // A caller's callback replaces the default handling entirely, so the room list views
            // are not updated when one is given.
            if (callBack != null)
            {
                callBack(res);
                return;
            }
            // An answer without a room list shows nothing.
            JsonArray list = new getRoomList(res).roomList;
            if (list == null)
            {
                return;
            }
            switch (kind)
            {
                case GameType.Regular_Room:
                    Singleton<RoomMgr>.Instance().OnShowRegularRoomList(list, true);
                    break;
                case GameType.Boss_room:
                    Singleton<RoomMgr>.Instance().OnShowBossRoomList(list, true);
                    break;
                // Prize and free rooms share the prize room list; other kinds fall through without
                // action.
                case GameType.Prize_Room:
                case GameType.Free_Room:
                    Singleton<RoomMgr>.Instance().OnShowPrizeRoomList(list, true);
                    break;
                case GameType.Major_Room:
                    Singleton<RoomMgr>.Instance().OnShowMajorRoomList(list, true);
                    break;
            }
        }, true, false);
    }

    /// <summary>
    /// 请求进入房间并入座
    /// </summary>
    public void RequestSitdown(int roomId, Action<JsonObject> callBack = null, int tableId = RoomType.INVALID, string gameFrameId = "", int zoneId = -1)
    {
        // An unset table, frame id and zone (INVALID, empty, -1) are sent as they are;
        // RequestEnterRoomBack prefers the server's values and falls back to these.
        JsonObject js = new JsonObject();
        js["roomID"] = roomId;
        js["tableID"] = tableId;
        js["gameFrameId"] = gameFrameId;
        js["zoneID"] = zoneId;
        Net.Request(RequestPro.entryRoom, js, (res) =>
        {
            RequestEnterRoomBack(res, roomId, callBack, tableId, gameFrameId, zoneId);
        }, true, false);
    }

    /// <summary>
    /// 进入房间的返回：成功则请求入座，入座成功由推送sitDownSuccess进入场景
    /// </summary>
    public void RequestEnterRoomBack(JsonObject res, int roomId, Action<JsonObject> callBack, int tableId, string gameFrameId, int zoneId)
    {
        // The caller's callback sees every result, failures included, before anything else is
        // decided.
        entryRoom msg = new entryRoom(res);
        if (callBack != null)
        {
            callBack(res);
        }
        // A prize room that can be challenged again stops the chain here and lets the UI offer a
        // retry for roomId.
        if (msg.result == EnterRoomResult.CHALLENGE_AGAIN)
        {
            Utils.Notify(UIGameMsgType.UINotify_EnterPrizeRoomAgain, roomId);
            return;
        }
        if (msg.result != EnterRoomResult.SUCCESS)
        {
            OnEnterRoomFail(msg.result, msg.kindId);
            return;
        }
        GameMgr gameMgr = Singleton<GameMgr>.Instance();
        // Server values win when they are valid. For example, an answer roomId of -1 with a
        // requested 5 gives RoomId 5, while an answer tableId of 3 overrides the requested table.
        if (msg.kindId > 0)
        {
            gameMgr.RoomKindId = (GameType)msg.kindId;
        }
        gameMgr.RoomId = msg.roomId >= 0 ? msg.roomId : roomId;
        gameMgr.TableId = msg.tableId >= 0 ? msg.tableId : tableId;
        // Prize and free rooms start their rank display with the rank and score from the answer.
        if (msg.kindId == (int)GameType.Prize_Room || msg.kindId == (int)GameType.Free_Room)
        {
            Singleton<GrandPrixMgr>.Instance().InitRank(0, string.Empty, msg.rank, msg.score);
        }

        JsonObject js = new JsonObject();
        js["roomID"] = gameMgr.RoomId;
        js["tableID"] = gameMgr.TableId;
        js["chairID"] = msg.chairId;
        // The frame id and zone also fall back to the caller's values when the answer leaves them
        // empty or negative.
        js["gameFrameId"] = string.IsNullOrEmpty(msg.gameFrameId) ? gameFrameId : msg.gameFrameId;
        js["zoneID"] = msg.zoneId >= 0 ? msg.zoneId : zoneId;
        Net.Request(RequestPro.requestSitDown, js, (sit) =>
        {
            requestSitDown ret = new requestSitDown(sit);
            // Only a nonzero sit-down result is handled here; it reuses the enter-room failure
            // path with the kind from the first answer.
            if (ret.result != 0)
            {
                OnEnterRoomFail((EnterRoomResult)ret.result, msg.kindId);
            }
        }, true, false);
    }

    /// <summary>
    /// The reaction depends on where the player is. Prize and free rooms show a tip named after the
    /// result, the hall gets the numeric result, and a failure while already fishing quits the
    /// room. In any other scene the failure is only logged.
    /// </summary>
    void OnEnterRoomFail(EnterRoomResult result, int kindId)
    {
        Debuger.Log("Enter room failed: " + result);
        if (kindId == (int)GameType.Prize_Room || kindId == (int)GameType.Free_Room)
        {
            Utils.Notify(UIGameMsgType.UINotify_PrizeRoom_JumpAnother_Tip, result.ToString());
        }
        else if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.HALL)
        {
            Utils.Notify(UIGameMsgType.UINotify_Enter_Ragular_Result, (int)result);
        }
        else if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.FISHING)
        {
            Singleton<GameMgr>.Instance().QuitRoom(GameType.Room_Max);
        }
    }

    /// <summary>
    /// 推送：入座成功
    /// </summary>
    void OnSitDown(JsonObject js)
    {
        ON_SitDown msg = new ON_SitDown(js);
        GameMgr gameMgr = Singleton<GameMgr>.Instance();
        // Read before IsPlaying is set to true below, so a sit-down push that arrives while
        // already playing counts as a reconnect.
        bool isReconnect = gameMgr.IsPlaying;
        // A negative room id in the push keeps the one set by RequestEnterRoomBack; the table id
        // is always taken from the push.
        if (msg.roomID >= 0)
        {
            gameMgr.RoomId = msg.roomID;
        }
        gameMgr.TableId = msg.tableId;
        gameMgr.CurSenceId = msg.senceID;
        Self.ChairId = msg.chairID;
        // The seat list is rebuilt: it is cleared, the local player is placed at its chair, and
        // then the others are filled in from the push.
        gameMgr.ClrearList();
        gameMgr.PlayerList[Self.ChairId] = Self;
        if (msg.playerlist_msg != null)
        {
            gameMgr.RefreshPlyerList(msg.playerlist_msg);
        }
        Singleton<InviteRoomMgr>.Instance().TotalFishScore = msg.totalFishScore;
        Singleton<InviteRoomMgr>.Instance().OwnerUid = msg.ownerUid;
        if (msg.skillID > 0)
        {
            Self.CurSkill.skillId = msg.skillID;
        }
        gameMgr.IsPlaying = true;
        // A new seat starts with fish array 0 until a clear-fish push sets it.
        m_fishArray = 0;
        if (isReconnect)
        {
            // 断线重连回到原桌：重连成功
            MonoSingleton<Main>.Instance().ChangeGameStatus(GameStatus.GameStatus_Reconnected);
        }

        // Major and pop rooms have their own scenes; every other kind uses the fish scene.
        string scene = SceneName.FISH;
        if (gameMgr.RoomKindId == GameType.Major_Room)
        {
            scene = SceneName.MAJOR;
        }
        else if (gameMgr.RoomKindId == GameType.Pop_Room)
        {
            scene = SceneName.POP;
            Singleton<PopGame.PopGameMgr>.Instance().CurMaxLevel = msg.popGameLevelId;
        }
        // If the fish scene is already loaded, the room view opens at once without reloading;
        // otherwise the scene is loaded and no room view is opened here.
        if (scene == SceneName.FISH && gameMgr.CurScene == EN_SCENE_TYPE.FISHING)
        {
            EnterFishRoom(isReconnect);
        }
        else
        {
            MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow(scene);
        }
    }

    /// <summary>
    /// 捕鱼场景加载完毕，打开房间界面
    /// </summary>
    public void EnterFishRoom(bool isReconnect)
    {
        GameMgr gameMgr = Singleton<GameMgr>.Instance();
        // The nuclear war room is matched by room id before the kind switch and opens its own
        // view; robots are created on both paths.
        if (gameMgr.RoomId == RoomType.NUCLEAR_WAR)
        {
            Utils.Notify(UIGameMsgType.UINotify_Open_NuclearWarRoom, isReconnect);
            gameMgr.CreateAllRobot();
            return;
        }
        switch (gameMgr.RoomKindId)
        {
            case GameType.Boss_room:
                Utils.Notify(UIGameMsgType.UINotify_Open_BossRoom, isReconnect);
                break;
            case GameType.Prize_Room:
            case GameType.Free_Room:
                Utils.Notify(UIGameMsgType.UINotify_Open_GrandPrixRoomView, isReconnect);
                break;
            default:
                Utils.Notify(UIGameMsgType.UINotify_Open_RegularRoom, isReconnect);
                break;
        }
        gameMgr.CreateAllRobot();
    }

    /// <summary>
    /// 离开房间
    /// </summary>
    public void OnQuitFromRoom(Action callBack)
    {
        GameMgr gameMgr = Singleton<GameMgr>.Instance();
        JsonObject js = new JsonObject();
        js["roomID"] = gameMgr.RoomId;
        js["tableID"] = gameMgr.TableId;
        // Local state is cleared before the leave request is sent, so the client leaves the room
        // even if the server never answers.
        gameMgr.IsPlaying = false;
        Utils.Notify(UIGameMsgType.UINotify_Player_Quit_Room);
        gameMgr.ClrearList();
        // The waiting indicator is shown only when a callback is given, and isRepeat true lets a
        // leave go out even if an earlier one is still pending.
        Net.Request(RequestPro.leaveRoom, js, (res) =>
        {
            if (callBack != null)
            {
                callBack();
            }
        }, callBack != null, true);
    }

    /// <summary>
    /// 回到大厅（离开房间列表）
    /// </summary>
    public void RequestBackToMain()
    {
        // No callback and no waiting indicator, and repeats are allowed.
        Net.Request(RequestPro.leaveServer, new JsonObject(), null, false, true);
    }

    /// <summary>
    /// 比赛场再次挑战
    /// </summary>
    public void OnEnterPrizeRoomAgain(int roomId, Action<JsonObject> callBack)
    {
        JsonObject js = new JsonObject();
        js["roomID"] = roomId;
        Net.Request(RequestPro.enterPrizeRoomAgain, js, (res) =>
        {
            // A retry answer goes through the same path as a normal entry, with no table, frame or
            // zone preference.
            RequestEnterRoomBack(res, roomId, callBack, RoomType.INVALID, string.Empty, -1);
        }, true, false);
    }
    #endregion

    #region 比赛场
    /// <summary>
    /// 比赛场详情
    /// </summary>
    public void RequestGetPrizeRoomDetail(int roomId)
    {
        JsonObject js = new JsonObject();
        js["roomID"] = roomId;
        Net.Request(RequestPro.getRoomDetail, js, (res) =>
        {
            Singleton<RoomMgr>.Instance().RequestGetPrizeRoomDetail(new getRoomDetail(res), roomId);
        }, true, false);
    }

    /// <summary>
    /// 比赛场报名，isEnterRoom为true时报名成功后直接入座
    /// </summary>
    public void RequestRegistration(int roomId, bool isEnterRoom)
    {
        JsonObject js = new JsonObject();
        js["roomID"] = roomId;
        Net.Request(RequestPro.registration, js, (res) =>
        {
            registration msg = new registration(res);
            // Any result other than success shows a tip named after the REGISTER_RES value and
            // leaves the room's registration flag unchanged.
            if (msg.result != (int)REGISTER_RES.SUCCESS)
            {
                Utils.Notify(UIGameMsgType.UINotify_PrizeRoom_JumpAnother_Tip, ((REGISTER_RES)msg.result).ToString());
                return;
            }
            // The cached room is marked registered (1) only if RoomMgr knows it; the UI is
            // notified either way.
            PrizeRoom room = Singleton<RoomMgr>.Instance().PrizeRoomById(roomId);
            if (room != null)
            {
                room.IsRegistration = 1;
            }
            Utils.Notify(UIGameMsgType.UINotify_Registration_Success, roomId);
            if (isEnterRoom)
            {
                // Entering right after registering starts the RequestSitdown chain with the
                // default table, frame and zone.
                RequestSitdown(roomId);
            }
        }, true, false);
    }

    /// <summary>
    /// 取消报名
    /// </summary>
    public void RequestCancelRegistration(int roomId)
    {
        JsonObject js = new JsonObject();
        js["roomID"] = roomId;
        Net.Request(RequestPro.cancelRegistration, js, (res) =>
        {
            // A false result changes nothing and shows nothing.
            if (new cancelRegistration(res).result)
            {
                PrizeRoom room = Singleton<RoomMgr>.Instance().PrizeRoomById(roomId);
                if (room != null)
                {
                    room.IsRegistration = 0;
                }
                Utils.Notify(UIGameMsgType.UINotify_Cancel_Registration_Success, roomId);
            }
        }, true, false);
    }
    #endregion

    #region 开炮、击中
    /// <summary>
    /// 发射子弹
    /// </summary>
    public void RequestFireToSerVer(Bullet bullet)
    {
        // Only the local seat is debited here, before the server sees the shot; other seats'
        // balances come from the server's pushes.
        Player player = Singleton<GameMgr>.Instance().GetPlayer(bullet.ChairId);
        if (player != null && player.IsPlayer)
        {
            GameType kind = Singleton<GameMgr>.Instance().RoomKindId;
            // Which balance pays depends on the room: prize and free rooms spend bullet.Rate
            // chips, the nuclear match spends one chip per shot, the nuclear war room spends
            // nuclear energy, and all other rooms spend money.
            if (kind == GameType.Prize_Room || kind == GameType.Free_Room)
            {
                player.Chips = Math.Max(0, player.Chips - bullet.Rate);
            }
            else if (Singleton<GameMgr>.Instance().RoomId == RoomType.NUCLEAR_MATCH)
            {
                player.Chips = Math.Max(0, player.Chips - 1);
            }
            else if (Singleton<GameMgr>.Instance().RoomId == RoomType.NUCLEAR_WAR)
            {
                // The unsigned balances are clamped, because a plain subtraction would wrap
                // around. For example, money 30 and rate 50 gives 0, while money 100 and rate 50
                // gives 50.
                player.NuclearEnergy = player.NuclearEnergy > (ulong)bullet.Rate ? player.NuclearEnergy - (ulong)bullet.Rate : 0;
            }
            else
            {
                player.Money = player.Money > (ulong)bullet.Rate ? player.Money - (ulong)bullet.Rate : 0;
            }
        }
        JsonObject js = new JsonObject();
        js["chairID"] = bullet.ChairId;
        js["gunID"] = bullet.Id;
        js["gunAngleValue"] = bullet.Angle;
        js["gunTypeValue"] = bullet.EquipmentId;
        js["gunValue"] = bullet.Rate;
        // -1 marks a shot without a rage skill.
        js["rageSkillId"] = bullet.RageSkill != null ? bullet.RageSkill.ID : -1;
        // Sent as a notify, so there is no answer, no timeout and no waiting indicator.
        Net.Notify(RequestPro.gunShoot, js);
    }

    /// <summary>
    /// 发射技能子弹
    /// </summary>
    public void RequestSkillToSerVer(Bullet bullet)
    {
        JsonObject js = new JsonObject();
        js["chairID"] = bullet.ChairId;
        // -1 when the bullet carries no skill; a skill shot sends its click distance in place of a
        // gun id and rate.
        js["skillID"] = bullet.Skill != null ? bullet.Skill.ID : -1;
        js["gunAngleValue"] = bullet.Angle;
        js["gunTypeValue"] = bullet.EquipmentId;
        js["clickDistance"] = bullet.ClickDistance;
        Net.Notify(RequestPro.gunSkill, js);
    }

    /// <summary>
    /// 子弹击中鱼
    /// </summary>
    public void OnHitFishToSever(Dictionary<int, int> fishList, Bullet bullet, Dictionary<int, int> bombFishList, Dictionary<int, int> rageFishList, int baoJiFish)
    {
        // Starts from the shared room, table, chair and fish fields, then adds the gun id, the
        // rate, the rage skill id (-1 when none), the rage fishes and baoJiFish.
        JsonObject js = HitMessage(fishList, bullet.ChairId, bombFishList);
        js["gunID"] = bullet.Id;
        js["gunValue"] = bullet.Rate;
        js["rageSkillId"] = bullet.RageSkill != null ? bullet.RageSkill.ID : -1;
        js["rageFishes"] = ToJson(rageFishList);
        js["baoJiFish"] = baoJiFish;
        Net.Notify(RequestPro.hurtFish, js);
    }

    /// <summary>
    /// 技能子弹击中鱼
    /// </summary>
    public void OnHitFishToSeverBySkill(Dictionary<int, int> fishList, int chairId, Dictionary<int, int> bombFishList)
    {
        Net.Notify(RequestPro.hurtFishBySkill, HitMessage(fishList, chairId, bombFishList));
    }

    /// <summary>
    /// 子弹击中boss或boss部件
    /// </summary>
    public void OnHitBossToSever(Dictionary<int, int> fishList, Bullet bullet)
    {
        // An empty boss hit list sends nothing; the bomb fishes go out as an empty object.
        if (fishList.Count == 0)
        {
            return;
        }
        JsonObject js = HitMessage(fishList, bullet.ChairId, null);
        js["gunID"] = bullet.Id;
        js["gunValue"] = bullet.Rate;
        Net.Notify(RequestPro.hurtFish, js);
    }

    /// <summary>
    /// Builds the fields every hit message shares; room and table are read from GameMgr at send
    /// time.
    /// </summary>
    JsonObject HitMessage(Dictionary<int, int> fishList, int chairId, Dictionary<int, int> bombFishList)
    {
        JsonObject js = new JsonObject();
        js["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        js["tableID"] = Singleton<GameMgr>.Instance().TableId;
        js["chairID"] = chairId;
        js["fishes"] = ToJson(fishList);
        js["bombFishes"] = ToJson(bombFishList);
        return js;
    }

    /// <summary>
    /// Turns an int-to-int dictionary into a JSON object with string keys, since JSON object keys
    /// are strings; for example {12: 3, 40: 1} becomes {"12":3,"40":1}, and null gives {}.
    /// </summary>
    static JsonObject ToJson(Dictionary<int, int> list)
    {
        JsonObject js = new JsonObject();
        if (list != null)
        {
            foreach (KeyValuePair<int, int> kv in list)
            {
                js[kv.Key.ToString()] = kv.Value;
            }
        }
        return js;
    }
    #endregion

    #region 房间推送
    void OnAddFish(JsonObject js)
    {
        // the room's scene still loading: its fish pool comes in a few frames before the paths (GameUtils) fish swim on
        if (FishPoolMngr.Instance() == null || FishPathMngr.Instance() == null)
        {
            return;
        }
        // Every id in the list shares one Fish description (type, path, time); the ids arrive as
        // boxed JSON numbers and are converted with Convert.ToInt32.
        ON_ADDFISH msg = new ON_ADDFISH(js);
        Fish fish = new Fish();
        fish.FishType = msg.FishType;
        fish.PthType = msg.PthType;
        fish.FishTime = msg.FishTime;
        List<int> ids = new List<int>();
        foreach (object id in msg.fishIdList)
        {
            ids.Add(Convert.ToInt32(id));
        }
        FishPoolMngr.Instance().CreateFishAndRuning(fish, ids);
    }

    void OnDeleteFish(JsonObject js)
    {
        ON_DELETEFISH msg = new ON_DELETEFISH(js);
        Player player = Singleton<GameMgr>.Instance().GetPlayer(msg.chairId);
        List<Fish> fishes = new List<Fish>();
        List<int> awards = new List<int>();
        // Each list entry is either an object with fishID, fishType and award, or a bare id; a
        // bare id gives fish type 0 and award 0.
        if (msg.list != null)
        {
            foreach (object o in msg.list)
            {
                JsonObject item = o as JsonObject;
                Fish fish = new Fish();
                fish.ChairId = msg.chairId;
                fish.FishId = item != null ? Utils.GetInt(item, "fishID", -1) : Convert.ToInt32(o);
                fish.FishType = (FishType)(item != null ? Utils.GetInt(item, "fishType", 0) : 0);
                fishes.Add(fish);
                awards.Add(item != null ? Utils.GetInt(item, "award", 0) : 0);
            }
        }
        // The loop stops as soon as the fish pool is gone; the balance updates below still run
        // whenever the chair has a player.
        for (int i = 0; i < fishes.Count && FishPoolMngr.Instance() != null; i++)
        {
            Fish fish = fishes[i];
            switch (fish.FishType)
            {
                case FishType.fullScreen_Bomb:
                    FishPoolMngr.Instance().OnFullScreenBombDie(fish, awards[i]);
                    break;
                case FishType.local_Bomb:
                    // A local bomb receives every other fish from the same push.
                    FishPoolMngr.Instance().OnLocalBombDie(fish, fishes.FindAll(f => f != fish), awards[i]);
                    break;
                case FishType.fixScreen_Bomb:
                    // The freeze duration is the EffectTime of the Frezon_Screen_Bomb item
                    // template.
                    FishPoolMngr.Instance().OnFixScreenBombDie(fish, TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[(int)PropType.Frezon_Screen_Bomb].EffectTime, awards[i]);
                    break;
                case FishType.Fish_Poker:
                    FishPoolMngr.Instance().OnhitDie(fish, awards[i]);
                    // The poker popup is queued only for the local seat. Its type defaults to 1
                    // and its rate to 0 when missing, and the money shown is the kill's award.
                    if (player != null && player.IsPlayer)
                    {
                        FishPokerData poker = new FishPokerData();
                        poker.TypeId = Utils.GetInt((JsonObject)msg.list[i], "pokerType", 1);
                        poker.Rate = Utils.GetInt((JsonObject)msg.list[i], "rate", 0);
                        poker.Money = awards[i];
                        poker.Awards = new List<Item>() { new Item(1001, awards[i]) };
                        Singleton<FishActionMgr>.Instance().Add(() => FishActionMgr.PlayFishPokerAction(poker));
                    }
                    break;
                case FishType.similarBomb_Shrimp:
                case FishType.similarBomb_Grass:
                case FishType.similarBomb_Zebra:
                case FishType.similarBomb_BigEars:
                case FishType.similarBomb_YellowSpot:
                case FishType.similarBomb_Ugly:
                case FishType.similarBomb_Hedgehog:
                case FishType.similarBomb_BlueAlgae:
                case FishType.similarBomb_Lamp:
                case FishType.similarBomb_Turtle:
                    // Maps a similar-bomb type to an ordinary fish type by offset: the bomb's
                    // distance from similarBomb_Shrimp is added to Fish_Shrimp, so
                    // similarBomb_Grass (offset 1) becomes Fish_Shrimp + 1. Both enum runs must
                    // stay in the same order.
                    FishPoolMngr.Instance().OnSimilarBombDie(fish, fish.FishType - FishType.similarBomb_Shrimp + FishType.Fish_Shrimp, awards[i]);
                    break;
                default:
                    FishPoolMngr.Instance().OnhitDie(fish, awards[i]);
                    break;
            }
            // Every removed fish is also sent to the UI, whatever its type.
            Utils.Notify(UIGameMsgType.UINotify_Hit_To_Client, fish);
        }
        if (player == null)
        {
            return;
        }
        // the own seat paid its shots as it fired them, and the answer's values miss those still on their way: the seat
        // gains the kill's award instead (the nuclear match's bullets gain none)
        int award = awards.Sum();
        // For example, with awards of 20 and 30 the award is 50, so the local seat's money of 1000
        // becomes 1050 whatever gold value the push holds; another seat simply takes the pushed
        // gold. Each field is touched only when its key is in the push.
        if (js.ContainsKey("gold")) player.Money = player.IsPlayer ? player.Money + (ulong)award : msg.money;
        if (js.ContainsKey("token")) player.Chips = !player.IsPlayer ? msg.chips : Singleton<GameMgr>.Instance().RoomId == RoomType.NUCLEAR_MATCH ? player.Chips : player.Chips + award;
        if (js.ContainsKey("score")) player.Score = msg.score;
        if (js.ContainsKey("exp")) player.Exp = msg.exp;
        // Nuclear energy follows the gold rule: the local seat adds the award, and other seats
        // take the pushed value.
        if (js.ContainsKey("nuclear")) player.NuclearEnergy = player.IsPlayer ? player.NuclearEnergy + (ulong)award : msg.nuclear;
        if (js.ContainsKey("totalFishScore"))
        {
            Singleton<InviteRoomMgr>.Instance().TotalFishScore = msg.totalFishScore;
        }
        // The dead-fish action manager gets the whole push only for the local seat, and only when
        // the push carries actions.
        if (player.IsPlayer && msg.actionList.Count > 0)
        {
            Singleton<FishDeadActionMgr>.Instance().Refresh(js);
        }
        // 技能子弹的收获结束技能；击杀激活技能
        if (player.IsPlayer && (msg.isSkill || msg.skillID > 0))
        {
            // isSkill wins when both are set: the skill just used ends; otherwise skillID becomes
            // the active skill with its rate and is marked as not bought.
            if (msg.isSkill)
            {
                player.CurSkill.curType = EN_SKILL_STATUS.END;
            }
            else
            {
                player.CurSkill.skillId = msg.skillID;
                player.CurSkill.skillRate = msg.skillRate;
                player.CurSkill.isGetFromBuy = false;
                player.CurSkill.curType = EN_SKILL_STATUS.ACTIVE;
            }
            Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, player.ChairId);
        }
    }

    void OnClearFish(JsonObject js)
    {
        ON_ClearFISH msg = new ON_ClearFISH(js);
        // Stores the fish array exposed by FishArray and the new scene id, then tells the UI to
        // clear with that scene id.
        m_fishArray = msg.fishArry;
        Singleton<GameMgr>.Instance().CurSenceId = msg.senceId;
        Utils.Notify(UIGameMsgType.UINotify_Clear_To_Client, msg.senceId);
    }

    void OnOtherShoot(JsonObject js)
    {
        ON_OTHERSHOOT msg = new ON_OTHERSHOOT(js);
        Player player = Singleton<GameMgr>.Instance().GetPlayer(msg.ChairId);
        // Unknown chairs and the local seat are skipped; the local seat's shots go out through
        // RequestFireToSerVer. Balances are set before the bullet is shown, each only when its key
        // is present.
        if (player == null || player.IsPlayer)
        {
            return;
        }
        if (js.ContainsKey("gold")) player.Money = msg.money;
        if (js.ContainsKey("token")) player.Chips = msg.token;
        Bullet bullet = new Bullet();
        bullet.ChairId = msg.ChairId;
        bullet.Angle = msg.Angle;
        bullet.EquipmentId = msg.EquipmentId;
        bullet.Id = msg.Id;
        bullet.Rate = msg.rate;
        // A rage skill id of 0 or below means none; a positive id must exist in the rage skill
        // table.
        if (msg.rageSkillId > 0)
        {
            bullet.RageSkill = TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic[msg.rageSkillId];
        }
        Utils.Notify(UIGameMsgType.UINotify_Fire_Bullet, bullet);
    }

    void OnOtherSkill(JsonObject js)
    {
        int chairId = Utils.GetInt(js, "chairID", -1);
        Player player = Singleton<GameMgr>.Instance().GetPlayer(chairId);
        SkillTemplate skill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[Utils.GetInt(js, "skillID", -1)];
        // Skill shots are replayed only for known seats other than the local one, and only with a
        // known skill.
        if (player == null || player.IsPlayer || skill == null)
        {
            return;
        }
        Bullet bullet = new Bullet();
        bullet.Skill = skill;
        bullet.ChairId = chairId;
        bullet.Angle = Utils.GetFloat(js, "gunAngleValue", 0f);
        bullet.EquipmentId = Utils.GetInt(js, "gunTypeValue", -1);
        bullet.ClickDistance = Utils.GetFloat(js, "clickDistance", 0f);
        bullet.Id = -1;
        Utils.Notify(UIGameMsgType.UINotify_Skill_Bullet, bullet);
    }

    void OnNewPlayerEnter(JsonObject js)
    {
        Player player = new Player();
        player.SetPlayerData(js);
        // Pushes for the user's own chair are dropped; the player is built first so its chair can
        // be read.
        if (Singleton<GameMgr>.Instance().CheckUserPlayerChairId(player.ChairId))
        {
            return;
        }
        // AddPlayer receives the raw push as well as the parsed player.
        Singleton<GameMgr>.Instance().AddPlayer(player, js);
        Utils.Notify(UIGameMsgType.UINotify_New_Player_Enter, player);
    }

    void OnUserLeaveRoom(JsonObject js)
    {
        ON_UserLeaveRoom msg = new ON_UserLeaveRoom(js);
        // Leaves are ignored for chairs not in the list and for the user's own chair.
        if (!Singleton<GameMgr>.Instance().PlayerList.ContainsKey(msg.chairId) || Singleton<GameMgr>.Instance().CheckUserPlayerChairId(msg.chairId))
        {
            return;
        }
        Singleton<GameMgr>.Instance().RemovePlayer(msg.chairId);
        Utils.Notify(UIGameMsgType.UINotify_Player_Quit, msg.chairId);
    }

    void OnAdminRobot(JsonObject js)
    {
        ON_AdminRobot msg = new ON_AdminRobot(js);
        if (msg.robotlist == null)
        {
            return;
        }
        // Robot ids arrive as boxed JSON numbers and are mounted one by one.
        foreach (object id in msg.robotlist)
        {
            Singleton<GameMgr>.Instance().MountRobot(Convert.ToInt32(id));
        }
    }

    void OnUseProps(JsonObject js)
    {
        Utils.Notify(UIGameMsgType.UINotify_onUseProp, js);
    }

    void OnQuitGame(JsonObject js)
    {
        // Acts only while playing; a push without a type counts as FORCE_QUITGAME and is stored in
        // UIMainScene.ForceQuitType before the room is left.
        if (!Singleton<GameMgr>.Instance().IsPlaying)
        {
            return;
        }
        UIMainScene.ForceQuitType = (QuitRoomType)Utils.GetInt(js, "type", (int)QuitRoomType.FORCE_QUITGAME);
        Singleton<GameMgr>.Instance().QuitRoom(GameType.Room_ForceQuit);
    }

    void OnOtherPlayerLevelUp(JsonObject js)
    {
        ON_OtherPlayerLevelUp msg = new ON_OtherPlayerLevelUp(js);
        Player player = Singleton<GameMgr>.Instance().GetPlayer(msg.chairId);
        if (player != null)
        {
            player.Exp = msg.exp;
            player.Level = msg.level;
        }
    }

    void OnModifyPlayersOnTable(JsonObject js)
    {
        // Shared by the table-modify and fresh-money pushes; the push is ignored when GetPlayer
        // finds no player at the chair (-1 when the id is missing).
        Player player = Singleton<GameMgr>.Instance().GetPlayer(Utils.GetInt(js, "chairID", -1));
        if (player != null)
        {
            player.SetPlayerData(js);
        }
    }

    void OnNotifyRageSkill(JsonObject js)
    {
        Singleton<RageSkillMgr>.Instance().NotifyRageSkill(js);
    }

    void OnRageSkillFish(JsonObject js)
    {
        if (FishPoolMngr.Instance() == null)
        {
            return;
        }
        // Each key of fishIDs is a fish id, and its value is parsed as a float for AddBuffOnFish;
        // the per-fish buff loop runs only when the skill id is in the rage skill table.
        JsonObject fishes = Utils.GetJson(js, "fishIDs");
        FishPoolMngr.Instance().AddThunderBuff(fishes, (EN_RAGESKILL_TYPE)Utils.GetInt(js, "skillType", 0), Utils.GetInt(js, "fishID", -1));
        RageSkillTemplate rage = TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic[Utils.GetInt(js, "skillID", -1)];
        if (rage != null)
        {
            Utils.ForEach(fishes, (k, v) => FishPoolMngr.Instance().AddBuffOnFish(Utils.TryParseInt(k), rage, Utils.TryParseFloat(v)));
        }
    }

    void OnDealLateAction(JsonObject js)
    {
        // The same manager refreshed from kill pushes, here without any seat check.
        Singleton<FishDeadActionMgr>.Instance().Refresh(js);
    }
    #endregion

    #region 玩家推送
    void OnModifyPlayers(JsonObject js)
    {
        // Three pushes use this handler, and all of them rewrite the local player; nothing happens
        // before the local player exists.
        if (Self == null)
        {
            return;
        }
        Self.SetPlayerData(js);
        Utils.Notify(UIGameMsgType.UINotify_Change_Info);
    }

    /// <summary>
    /// 新邮件：邮件按钮提示并重新获取邮件
    /// </summary>
    void OnNotifyNewMail(JsonObject js)
    {
        Utils.Notify(UIGameMsgType.UINotify_New_Email, true);
    }

    void OnKickByServer(JsonObject js)
    {
        // Being kicked logs the account out through the SDK manager; no other state is cleared
        // here.
        MonoSingleton<SDKManager>.Instance().Logout();
    }

    void OnMission(JsonObject js)
    {
        Singleton<MissionMgr>.Instance().ChangeMissionStatus(js);
    }

    void OnAddAchieve(JsonObject js)
    {
        Singleton<AchieveMgr>.Instance().addAchieve(Utils.GetInt(js, "achievementID", -1));
    }

    void OnModAchieve(JsonObject js)
    {
        Singleton<AchieveMgr>.Instance().modAchieve(Utils.GetInt(js, "achievementID", -1));
    }

    void OnDelAchieve(JsonObject js)
    {
        Singleton<AchieveMgr>.Instance().delAchieve(Utils.GetInt(js, "achievementID", -1));
    }

    void OnRefLuckyAward(JsonObject js)
    {
        Singleton<LuckyPaketMgr>.Instance().OnRefLuckyPacket(js);
    }

    void OnSysChargeResult(JsonObject js)
    {
        MonoSingleton<RechargeCommonApi>.Instance().ResponseRechargeData(js);
    }

    void OnActivityTitle(JsonObject js)
    {
        Singleton<TitleOnlineQueryMgr>.Instance().AddQuery(js);
    }

    /// <summary>
    /// 广播、世界聊天、维护倒计时：交给跑马灯
    /// </summary>
    void OnPaoMaDengMsg(JsonObject js)
    {
        Utils.Notify(UIGameMsgType.UINotify_PaoMaDengMsg, js);
    }

    /// <summary>
    /// 同桌玩家聊天
    /// </summary>
    void OnChatMsg(JsonObject js)
    {
        int chairId = Utils.GetInt(js, "chairID", -1);
        // Chat bubbles appear only while seated and never for the user's own chair; a missing
        // message shows an empty bubble.
        if (Singleton<GameMgr>.Instance().IsPlaying && !Singleton<GameMgr>.Instance().CheckUserPlayerChairId(chairId))
        {
            Singleton<UIPopsMgr>.Instance().CreateActionPop(chairId, Utils.GetString(js, "chatInfo", string.Empty));
        }
    }
    #endregion

    #region 比赛场、boss场推送
    void OnChangeBossRoomState(JsonObject js)
    {
        Singleton<RoomMgr>.Instance().OnChangeBossRoomState(js);
    }

    void OnChangePrizeRoomStatus(JsonObject js)
    {
        Singleton<RoomMgr>.Instance().OnChangePrizeRoomState(js);
    }

    void OnChangePrizeRoomPeople(JsonObject js)
    {
        Singleton<RoomMgr>.Instance().OnChangePrizeRoomPeople(js);
    }

    void OnRefPrizeRankValue(JsonObject js)
    {
        Singleton<RoomMgr>.Instance().OnRefPrizeRankValue(js);
    }

    void OnRefreshMatch(JsonObject js)
    {
        Singleton<RoomMgr>.Instance().OnRefreshMatch(js);
    }

    void OnPrizeRoomRankPlayers(JsonObject js)
    {
        Singleton<RoomMgr>.Instance().OnChangePrizeRoomRank(js);
    }

    void OnSysMatchTime(JsonObject js)
    {
        ON_SysMatchTime msg = new ON_SysMatchTime(js);
        // The challenge count and remaining time are stored before the UI is told how much time is
        // left.
        Singleton<GrandPrixMgr>.Instance().ChallengeNum = msg.challengeTime;
        Singleton<GrandPrixMgr>.Instance().CurRoomLeftTime = msg.time;
        Utils.Notify(UIGameMsgType.UINotify_SysMatchTimeComing, msg.time);
    }

    void OnPrizeRoomLastRank(JsonObject js)
    {
        ON_PrizeRoomLastRank msg = new ON_PrizeRoomLastRank(js);
        // The last round's rank, top score and award are stored before the UI is notified with the
        // room id.
        Singleton<GrandPrixMgr>.Instance().RoomRank = msg.selfrank;
        Singleton<GrandPrixMgr>.Instance().RoomTopScore = msg.selfscore;
        Singleton<GrandPrixMgr>.Instance().Award = msg.award;
        Utils.Notify(UIGameMsgType.UINotify_LastRankPrizeRoom, msg.roomId);
    }

    /// <summary>
    /// 比赛即将开始的提示
    /// </summary>
    void OnNewGameStart(JsonObject js)
    {
        ON_NewGameStart msg = new ON_NewGameStart(js);
        // Only the id and name are filled; the PrizeRoom object just carries them to the UI.
        PrizeRoom room = new PrizeRoom();
        room.RoomID = msg.RoomID;
        room.RoomName = msg.RoomName;
        Utils.Notify(UIGameMsgType.UINotify_MatchStart, room);
    }

    void OnGetBossAward(JsonObject js)
    {
        Utils.Notify(UIGameMsgType.UINotify_BossAwardMessage, js);
    }

    /// <summary>
    /// boss出场：部件数、剩余时间，boss从它的路线游入
    /// </summary>
    void OnCreateBoss(JsonObject js)
    {
        ON_CreateBoss msg = new ON_CreateBoss(js);
        BossRoomMgr boss = Singleton<BossRoomMgr>.Instance();
        // The part count set here is counted down by OnShootDownBossPart.
        boss.PartNum = msg.partNum;
        boss.CurBossId = msg.bossId;
        boss.BossRoomTime = msg.leftTime;
        // The boss state is recorded even when no fish pool exists; only the spawn is skipped.
        if (FishPoolMngr.Instance() != null)
        {
            FishPoolMngr.Instance().CreateBossFish(msg.bossId, Vector3.zero, false, 0);
        }
    }

    void OnGetGoldByShootBoss(JsonObject js)
    {
        ON_GetGoldByShootBOSS msg = new ON_GetGoldByShootBOSS(js);
        // The gold from hitting the boss is shown only while the pool holds a boss.
        if (FishPoolMngr.Instance() != null && FishPoolMngr.Instance().CurBoss != null)
        {
            FishPoolMngr.Instance().OnGetOnGetMoneyByShootBoss(msg.chairId, msg.money, msg.score, msg.exp, msg.award);
        }
    }

    /// <summary>
    /// boss被打掉一个部件，部件飞出
    /// </summary>
    void OnShootDownBossPart(JsonObject js)
    {
        ON_ShootDownBossPart msg = new ON_ShootDownBossPart(js);
        // Counts down the PartNum set by OnCreateBoss, once per push.
        Singleton<BossRoomMgr>.Instance().PartNum--;
        Utils.Notify(UIGameMsgType.UINotify_Shoot_Down_Part, msg.partId);
        if (FishPoolMngr.Instance() != null)
        {
            FishPoolMngr.Instance().CreateBossPart(msg.partId, Vector3.zero, false, 0);
        }
    }

    void OnCatchBossPart(JsonObject js)
    {
        ON_CatchBossPart msg = new ON_CatchBossPart(js);
        Player player = Singleton<GameMgr>.Instance().GetPlayer(msg.ChairId);
        if (player != null)
        {
            // Catching a part overwrites the catcher's money and score with the pushed values,
            // unlike OnDeleteFish, which adds the award for the local seat.
            player.Money = msg.money;
            player.Score = msg.score;
        }
        Fish fish = new Fish();
        fish.FishId = msg.FishId;
        fish.ChairId = msg.ChairId;
        if (FishPoolMngr.Instance() != null)
        {
            // A missing item object is replaced by an empty one.
            FishPoolMngr.Instance().OnCatchPart(fish, msg.award, msg.item ?? new JsonObject());
        }
    }

    /// <summary>
    /// boss被捕获
    /// </summary>
    void OnCatchBoss(JsonObject js)
    {
        ON_CatchBoss msg = new ON_CatchBoss(js);
        Player player = Singleton<GameMgr>.Instance().GetPlayer(msg.ChairId);
        if (player != null)
        {
            player.Money = msg.money;
            player.Score = msg.score;
        }
        // The boss is marked dead before the catch is shown, and the caught fish uses the
        // CurBossId stored by OnCreateBoss.
        Singleton<BossRoomMgr>.Instance().IsBossAlive = false;
        Fish fish = new Fish();
        fish.FishId = Singleton<BossRoomMgr>.Instance().CurBossId;
        fish.ChairId = msg.ChairId;
        if (FishPoolMngr.Instance() != null)
        {
            FishPoolMngr.Instance().OnBossHitDie(fish, msg.award);
        }
    }

    /// <summary>
    /// boss对某个座位放技能
    /// </summary>
    void OnBossSkill(JsonObject js)
    {
        ON_Skill msg = new ON_Skill(js);
        // The skill is built from the push's chair and skill id, and it plays only when a fish
        // pool exists.
        Skill skill = new Skill();
        skill.ChairId = msg.ChairId;
        skill.SkillId = msg.SkillId;
        if (FishPoolMngr.Instance() != null)
        {
            FishPoolMngr.Instance().OnBossFire(skill);
        }
    }

    /// <summary>
    /// boss逃走
    /// </summary>
    void OnBossFled(JsonObject js)
    {
        Singleton<BossRoomMgr>.Instance().IsBossAlive = false;
        if (FishPoolMngr.Instance() != null)
        {
            FishPoolMngr.Instance().OnBossEscape();
        }
    }
    #endregion

    #region 道具
    /// <summary>
    /// 使用道具
    /// </summary>
    public void RequestUseProps(int itemId, int num, JsonObject data, Action action = null)
    {
        // Room, table and chair are read from the current game state, so Self must exist; a null
        // data value becomes an empty object.
        JsonObject js = new JsonObject();
        js["itemID"] = itemId;
        js["num"] = num;
        js["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        js["tableID"] = Singleton<GameMgr>.Instance().TableId;
        js["chairID"] = Self.ChairId;
        js["data"] = data ?? new JsonObject();
        // No waiting indicator and repeats are allowed, so rapid uses all go out; action runs only
        // on result 0.
        Net.Request(RequestPro.UseProp, js, (res) =>
        {
            if (new UseProp(res).result == 0 && action != null)
            {
                action();
            }
        }, false, true);
    }

    /// <summary>
    /// 一次使用多个道具
    /// </summary>
    public void OnUseMoreThanOneProps(int itemId, int num, Action action = null)
    {
        JsonObject js = new JsonObject();
        js["itemID"] = itemId;
        js["num"] = num;
        js["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        js["tableID"] = Singleton<GameMgr>.Instance().TableId;
        js["chairID"] = Self.ChairId;
        // Same request shape as RequestUseProps without data; action runs only on SUCCESS.
        Net.Request(RequestPro.useMultiProps, js, (res) =>
        {
            if (new useMultiProps(res).result == EN_USEMULTIPROPS_RESULT.SUCCESS && action != null)
            {
                action();
            }
        }, false, true);
    }
    #endregion

    #region 玩家信息
    /// <summary>
    /// 修改昵称、性别、头像（不修改的传空或-1）
    /// </summary>
    public void RequestChangeInfo(string nickName, int sex, int faceId)
    {
        JsonObject js = new JsonObject();
        js["nickName"] = nickName;
        js["sex"] = sex;
        js["faceID"] = faceId;
        Net.Request(RequestPro.ModifyPlayerInfo, js, (res) =>
        {
            ModifyPlayerInfo msg = new ModifyPlayerInfo(res);
            // Results 0 and 1 both count as accepted for the face id, which is applied only when
            // faceId is 0 or more; the result reaches the UI in every case.
            if ((msg.result == 0 || msg.result == 1) && faceId >= 0)
            {
                Self.Icon = faceId;
            }
            // A returned playerInfo overwrites local data after the icon change.
            if (res.ContainsKey("playerInfo"))
            {
                Self.SetPlayerData(Utils.GetJson(res, "playerInfo"));
            }
            Utils.Notify(UIGameMsgType.UINotify_Change_Info_Result, msg.result);
        }, true, false);
    }

    /// <summary>
    /// 改名前检查：回调参数为改名是否要花费
    /// </summary>
    public void CheckPlayer(string nickName, Action<bool> callBack)
    {
        JsonObject js = new JsonObject();
        js["nickName"] = nickName;
        Net.Request(RequestPro.checkPlayerNickName, js, (res) =>
        {
            checkPlayerNickName msg = new checkPlayerNickName(res);
            // The callback receives needCost; when it is null the request is still sent.
            if (callBack != null)
            {
                callBack(msg.needCost);
            }
        }, true, false);
    }

    /// <summary>
    /// 获取称号列表
    /// </summary>
    public void RequestGetAchievementList(bool isOpenView)
    {
        // The waiting indicator is shown only when the view is being opened, and isOpenView is
        // passed on to the UI.
        Net.Request(RequestPro.getAchievementList, new JsonObject(), (res) =>
        {
            Singleton<AchieveMgr>.Instance().Refresh(Utils.GetJson(res, "achievementList"));
            Utils.Notify(UIGameMsgType.UINotify_GetAchievementList_Success, isOpenView);
        }, isOpenView, false);
    }

    /// <summary>
    /// 装备称号
    /// </summary>
    public void RequestChangeAchievement(int achievementId)
    {
        JsonObject js = new JsonObject();
        js["achievementID"] = achievementId;
        Net.Request(RequestPro.changeAchievement, js, (res) =>
        {
            // The title changes only on a true result.
            if (new changeAchievement(res).result)
            {
                Self.Title = achievementId;
                Utils.Notify(UIGameMsgType.UINotify_ChangeAchievement_Success, achievementId);
            }
        }, true, false);
    }

    /// <summary>
    /// 新称号已播放
    /// </summary>
    public void RequestAchievePlayed()
    {
        Net.Request(RequestPro.achievementPlayed, new JsonObject(), (res) =>
        {
            if (new achievementPlayed(res).result)
            {
                // Iterates a copy of NewAchieveIds, so marking ids as tipped can change the
                // collection during the loop.
                foreach (object id in Singleton<AchieveMgr>.Instance().NewAchieveIds.ToArray())
                {
                    Singleton<AchieveMgr>.Instance().newAchieveTipped((int)id);
                }
            }
        }, false, false);
    }

    /// <summary>
    /// 月卡信息
    /// </summary>
    public void ReqeustGetPlayerMonthCardInfo(Action<JsonObject> callBack)
    {
        // callBack gets the raw answer; with isRepeat false, a second call while one is pending
        // returns without sending.
        Net.Request(RequestPro.getMonthCardData, new JsonObject(), callBack, false, false);
    }

    /// <summary>
    /// 反馈问题
    /// </summary>
    public void RequestCommitBug(string content)
    {
        JsonObject js = new JsonObject();
        js["content"] = content;
        Net.Request(COMMIT_BUG, js, (res) =>
        {
            // The popup text is CommitBugTip followed by the result number, or -1 when the answer
            // has none.
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(Define.CommitBugTip + Utils.GetInt(res, "result", -1));
        }, true, false);
    }

    /// <summary>
    /// 兑换礼包码
    /// </summary>
    public void RequestExchangeCDkey(string cdkey, string deviceId)
    {
        JsonObject js = new JsonObject();
        js["code"] = cdkey;
        js["deviceID"] = deviceId;
        Net.Request(RequestPro.packageCode, js, (res) =>
        {
            // The popup receives "cdkey_" plus the result; for example, result 2 gives cdkey_2.
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("cdkey_" + new packageCode(res).result);
        }, true, false);
    }
    #endregion

    #region 推荐好友
    /// <summary>
    /// 邀请好友主页
    /// </summary>
    public void RequesInviteFriendsHomePage()
    {
        Net.Request(RequestPro.recommendHomePage, new JsonObject(), (res) =>
        {
            recommendHomePage msg = new recommendHomePage(res);
            // Copies the answer into the shared InviteFriendsDetail exposed by
            // GetInviteFriendsDetail, then hands that same object to the UI.
            m_inviteFriendsDetail.inviteCode = msg.inviteCode;
            m_inviteFriendsDetail.inviteNum = msg.inviteNum;
            m_inviteFriendsDetail.isGainRecommedAward = msg.isGainRecommedAward;
            m_inviteFriendsDetail.boxStatus = msg.boxStatus;
            Utils.Notify(UIGameMsgType.UINotify_InviteFriendsHomePage_Success, m_inviteFriendsDetail);
        }, true, false);
    }

    /// <summary>
    /// 填写邀请人的邀请码，领取奖励
    /// </summary>
    public void RequestThanktoInviter(string inviteCode, string deviceId)
    {
        JsonObject js = new JsonObject();
        js["inviteCode"] = inviteCode;
        js["deviceID"] = deviceId;
        Net.Request(RequestPro.beRecommend, js, (res) =>
        {
            beRecommend msg = new beRecommend(res);
            if (msg.result)
            {
                Utils.Notify(UIGameMsgType.UINotify_Invite_GetAward_Success);
            }
            else
            {
                // On failure, the server's tip text is shown.
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(msg.tip);
            }
        }, true, false);
    }

    /// <summary>
    /// 兑换推广码
    /// </summary>
    public void RequestExchangeADCode(string code)
    {
        JsonObject js = new JsonObject();
        js["inviteCode"] = code;
        Net.Request(RequestPro.recommendToFriends, js, (res) =>
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(new recommendToFriends(res).tip);
        }, true, false);
    }
    #endregion

    #region 手机绑定
    /// <summary>
    /// 获取绑定手机的验证码
    /// </summary>
    public void RequestSendCode(string phone, string password)
    {
        // Sends the code request through Main with the local player's uid, the phone number and
        // type 0.
        MonoSingleton<Main>.Instance().OnSendIdentifyCode(Self.Uid.ToString(), phone, 0);
    }

    /// <summary>
    /// 绑定手机
    /// </summary>
    public void RequestBindingPhoneNum(string phone, string password, string code)
    {
        // Binds using the last login account and the given password, phone and code; the UI is
        // notified when Main calls back.
        MonoSingleton<Main>.Instance().OnBindPhone(EN_BINDTYPE.HASACCOUNTBIND, Singleton<AccountMgr>.Instance().LastLoginAccount, password, phone, code, (isNew) =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Player_BindPhone);
        });
    }
    #endregion
}
