/*
 * Keeps the client's lists of regular, boss and prize rooms plus a single major room, rebuilt from
 * server room-list arrays by the OnShow* methods, which filter entries by gameKind and pass each
 * one to a *DataProc builder. Push handlers then patch rooms in place by id and raise GameMgr
 * notifications so the UI can refresh. Quick start and the major room go from these lists, through
 * RoomTemplateMgr templates, to a NetMgr sitdown request. The lists are shared state emptied on
 * logout through a delegate registered in the constructor, and each OnShow* call clears its own
 * list before refilling it.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;
public class RoomMgr:Singleton<RoomMgr>
{
	private List<Room>          m_regularRoomList = new List<Room>(); //普通房间列表，无特殊数据，只要id即可
    private List<BossRoom>      m_bossRoomList = new List<BossRoom>(); //boss房间列表
    private Room                m_majorRoom = new Room();             //大师场只有一个房间
    private List<PrizeRoom>     m_prizeRoomList = new List<PrizeRoom>();//奖金房间列表
    private RoomSortCompares    m_compare = new RoomSortCompares();

    public List<Room> RegularRoomList { get { return m_regularRoomList; } }
    public List<BossRoom> BossRoomList { get { return m_bossRoomList; } }
    public List<PrizeRoom> PrizeRoomList { get { return m_prizeRoomList; } }

    #region  根据房间ID获取指定data信息

    /// <summary>
    /// Linear search by RoomID that returns the first match, or null when no prize room has that
    /// id, including when the list is empty.
    /// </summary>
    public PrizeRoom PrizeRoomById(int id)
    {
        for (int i = 0; i < m_prizeRoomList.Count; i++)
        {
            if(m_prizeRoomList[i].RoomID == id)
            {
                return m_prizeRoomList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same linear lookup over boss rooms, null when absent.
    /// </summary>
    public BossRoom BossRoomById(int id)
    {
        for (int i = 0; i < m_bossRoomList.Count; i++)
        {
            if (m_bossRoomList[i].RoomID == id)
            {
                return m_bossRoomList[i];
            }
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Registers ClearAllRoomList with GameMgr's logout delegate, so the regular, boss and prize
    /// lists are emptied when the player logs out.
    /// </summary>
    public RoomMgr()
    {
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(ClearAllRoomList);
    }

    private void ClearAllRoomList()
    {
        m_bossRoomList.Clear();
        m_regularRoomList.Clear();
        m_prizeRoomList.Clear();
    }

    /// <summary>
    /// Sends the sitdown for the given room and logs a regular-room event through
    /// TalkingDataCommonApi; roomid is not checked against any list.
    /// </summary>
    public void QuickStart(int roomid)
    {
        MonoSingleton<NetMgr>.Instance().RequestSitdown(roomid);
        TalkingDataCommonApi.Instance().PlayerRegularRoomEvents(roomid);
    }

    /// <summary>
    /// Picks a regular room for quick start by looking up each room's template and then scanning
    /// from the last room back to the first. It returns -1 when Money is negative or no template
    /// passes. roomid changes only if Utils.CheckLimit invokes the callback, so the first template
    /// from the end that it accepts wins. Example: rooms 11, 12 and 13 where only 11 and 12 pass
    /// gives 12.
    /// </summary>
    public int GetQuickStartRoom()
    {
        List<RoomTemplate> list = new List<RoomTemplate>();
        foreach (Room room in RegularRoomList)
        {
            // RoomTemplateMgr.Dic must hold a template for every regular room id, since each is
            // read here before any limit check.
            RoomTemplate temp = RoomTemplateMgr.Dic[room.RoomID];
            list.Add(temp);
        }
        Player self = GameMgr.Instance().Self;
        if (self.Money < 0)
            return -1;
        int roomid = -1;
        for (int i = list.Count - 1; i >= 0; i--)
        {
            RoomTemplate temp = list[i];
            Utils.CheckLimit(temp.Limit, () => roomid = temp.TemplateId);
            // Only an id above 0 ends the scan, so a template whose id is 0 or less does not stop
            // it.
            if (roomid > 0)
            {
                return roomid;
            }
        }
        return roomid;
    }

    /// <summary>
    /// Rebuilds the regular list from entries whose gameKind is 1003 and ignores the rest. With
    /// showUI it sets RoomKindId to Regular_Room, then opens the list, or sends the player back to
    /// main when nothing matched.
    /// </summary>
    public void OnShowRegularRoomList(JsonArray roomlist_msg, bool showUI)
    {
        m_regularRoomList.Clear();
        foreach (JsonObject obj in roomlist_msg)
        {
            if (Convert.ToInt32(obj["gameKind"]) == 1003)
            {
                RegularRoomDataProc(obj);
            }
        }

        if (showUI)
        {
            Singleton<GameMgr>.Instance().RoomKindId = GameType.Regular_Room;
            if (m_regularRoomList.Count <= 0)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Back_To_Main);
            }
            else
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RegularRoomList);
            }
        }
    }

    public void OnShowPrizeRoomList(JsonArray roomlist_msg, bool showUI)
    {
        m_prizeRoomList.Clear();
        // gametype ends up holding the kind of the last array entry, not the last accepted one,
        // and stays 0 for an empty array. That value decides below whether the prize screen opens
        // or the "MATCH_NOT_OPEN" pop shows.
        GameType gametype = 0;
        foreach (JsonObject obj in roomlist_msg)
        {
            gametype = (GameType)Utils.GetInt(obj, "gameKind", -1);
            if (gametype == GameType.Prize_Room || gametype == GameType.Free_Room)
            {
                PrizeRoomDataProc(obj);
            }
        }
        if (showUI)
        {
            Singleton<GameMgr>.Instance().RoomKindId = gametype;
            //显示打开比赛场的界面，重选房间也可以打开这个界面 重选界面与比赛场界面复用
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Prize_Room || Singleton<GameMgr>.Instance().RoomKindId == GameType.Free_Room)
            {
                if (MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.AWARDSELECTROOM))//收到该消息时检查选择比赛场界面 是否打开，意味着玩家在等待开赛
                {
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Fresh_Room, null);//重新拉取比赛场 刷新页面
                }
                else
                {
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_PrizeRoom);
                }
            }
            else //比赛场没开启
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("MATCH_NOT_OPEN");
            }
        }
    }

    /// <summary>
    /// A regular room keeps only its id (-1 if missing) and the kind Regular_Room. There is no
    /// duplicate check, so a repeated id adds a second room.
    /// </summary>
    public void RegularRoomDataProc(JsonObject obj)
    {
        Room room = new Room();
        room.RoomID = Utils.GetInt(obj, "id", -1);
        room.KindID = GameType.Regular_Room;

        m_regularRoomList.Add(room);
    }

    /// <summary>
    /// Unlike the prize builder, this reads "id" and "specialPro" directly, so both must be
    /// present. isOpen and isDone become true when their values are above 0.
    /// </summary>
    public void BossRoomDataProc(JsonObject obj)
    {
        Debuger.Log(obj);
        BossRoom broom = new BossRoom();
        broom.KindID = (GameType)Utils.GetInt(obj, "gameKind", -1);
        broom.RoomID = Convert.ToInt32(obj["id"]);
        JsonObject Bossobj = obj["specialPro"] as JsonObject;
        broom.IsOpen = Convert.ToInt32(Bossobj["isOpen"]) > 0;
        broom.IsDone = Convert.ToInt32(Bossobj["isDone"]) > 0;
        m_bossRoomList.Add(broom);
    }

    /// <summary>
    /// Builds a PrizeRoom from the entry and its "specialInfo" object, using -1 or 0 for missing
    /// keys. It also registers a room template for the room in RoomTemplateMgr.Dic, keyed by room
    /// id.
    /// </summary>
    public void PrizeRoomDataProc(JsonObject obj)
    {
        PrizeRoom room = new PrizeRoom();
        JsonObject objson = new JsonObject();
        room.KindID = (GameType)Utils.GetInt(obj, "gameKind", -1);
        room.RoomID = Utils.GetInt(obj, "id", -1);
        room.TabId = Utils.GetInt(obj, "classification", 0);
        room.ChairCount = Utils.GetInt(obj, "chairCount", -1);
        //prize special info
        JsonObject specialInfo = Utils.GetJson(obj, "specialInfo");
        room.PrizeRankValue = Utils.GetInt(specialInfo, "rankValue", 0);
        room.Type = (PrizeMatchType)Utils.GetInt(specialInfo, "type", -1);
        room.Status = Utils.GetInt(specialInfo, "status", -1);
        // With Language_zh the name comes from "name". Otherwise "foreignName" is used unless it
        // is empty, and then "name" is the fallback. Example: foreignName "" and name "A" gives
        // "A".
        if (Define.LAUGUAGEFILE == "Language_zh")
        {
            room.RoomName = Utils.GetString(specialInfo, "name", string.Empty);
        }
        else
        {
            room.RoomName = string.IsNullOrEmpty(Utils.GetString(specialInfo, "foreignName", string.Empty)) ? Utils.GetString(specialInfo, "name", string.Empty) : Utils.GetString(specialInfo, "foreignName", string.Empty) ;
        }
        room.RemainTime = Utils.GetInt(specialInfo, "remainTime", -1);
        room.OpenTime = Utils.GetString(specialInfo, "openTime", string.Empty);
        room.IsRegistration = Utils.GetInt(specialInfo, "isRegistration", -1);
        room.MatchTime = Utils.GetInt(specialInfo, "matchTime", -1);
        room.RestrationNum = Utils.GetInt(specialInfo, "registrationNum", -1);
        room.MaxPlayers = Utils.GetInt(specialInfo, "maxPlayer", -1);
        room.maxRank = Utils.GetInt(specialInfo, "maxRank", 0);
        room.maxScore = Utils.GetInt(specialInfo, "maxScore", 0);

        // token and iconID are assigned only when present, so absent keys leave whatever the
        // PrizeRoom already holds.
        if (specialInfo.ContainsKey("token"))
        {
            room.Token = Utils.GetInt(specialInfo, "token", -1);
        }
        if (specialInfo.ContainsKey("iconID"))
        {
            room.IconId = Utils.GetString(specialInfo, "iconID", string.Empty);
        }



        // The template copies the gun fields and gameKind from the top-level entry and takes its
        // limit from specialInfo.roomLimit, so prize-room templates come from the room-list
        // message itself.
        objson["name"] = room.RoomName;
        objson["maxGunType"] = obj["maxGunType"];
        objson["minGunType"] = obj["minGunType"];
        objson["defaultGunType"] = obj["defaultGunType"];
        objson["changeGunRange"] = obj["changeGunRange"];

        objson["kindID"] = obj["gameKind"];
        objson["limit"] = Utils.GetJson(specialInfo, "roomLimit");
		
		RoomTemplateMgr.Dic.AddIntoDic(room.RoomID, objson);
        // Creates the detail holder, including its roomLimit, when the room has none; otherwise
        // only challengeTimes is refreshed. token and awardList on the detail are filled later by
        // RequestGetPrizeRoomDetail.
        if(room.detail == null)
        {
            PrizeRoomDetail detail = new PrizeRoomDetail();
            detail.challengeTimes = Utils.GetInt(specialInfo, "challengeTimes", -1);
            detail.roomLimit = specialInfo["roomLimit"] as JsonObject;
            room.detail = detail;
        }
        else
        {
            room.detail.challengeTimes = Utils.GetInt(specialInfo, "challengeTimes", -1);
        }
      
		m_prizeRoomList.Add(room);
    }

    /// <summary>
    /// Rebuilds boss rooms from Boss_room entries. As in the prize variant, gametype ends as the
    /// last entry's kind, and only when that is Boss_room does the UI path open the list, or return
    /// to main when it is empty. Otherwise the "MATCH_NOT_OPEN" pop shows.
    /// </summary>
    public void OnShowBossRoomList(JsonArray roomlist_msg, bool ShowUI)
    {
        m_bossRoomList.Clear();
        GameType gametype = 0;
        foreach (JsonObject obj in roomlist_msg)
        {
            gametype = (GameType)Utils.GetInt(obj, "gameKind", -1);
            if (gametype == GameType.Boss_room)
            {
                BossRoomDataProc(obj);
            }
        }
        if (ShowUI)
        {
            Singleton<GameMgr>.Instance().RoomKindId = gametype;
            //显示打开Boss场的界面
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Boss_room)
            {
                if (m_bossRoomList.Count <= 0)
                {
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Back_To_Main);
                }
                else
                {
                    Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_BossRoomList);
                }

            }
            else //Boss场没开启
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("MATCH_NOT_OPEN");
            }
        }


    }

    public void OnShowMajorRoomList(JsonArray roomlist_msg, bool showUI)
    {
        // Stays null when no entry is a Major_Room; if several are, the last one found is kept.
        m_majorRoom = null;
        GameType gametype = 0;
        foreach (JsonObject obj in roomlist_msg)
        {
            gametype = (GameType)Utils.GetInt(obj, "gameKind", -1);
            // Written for every entry, so after the loop RoomKindId holds the last entry's kind.
            Singleton<GameMgr>.Instance().RoomKindId = gametype;
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Major_Room)
            {
                m_majorRoom = new Room();
                m_majorRoom.KindID = (GameType)Utils.GetInt(obj, "gameKind", -1);
                m_majorRoom.RoomID = Convert.ToInt32(obj["id"]);
            }
        }
            
            //进入大师场，直接发sitdown
        if (showUI && m_majorRoom != null)
        {
            // The major room's template must exist. Its limit under key "1004" is read as the
            // money needed to enter, 0 when absent. Example: with needMoney 5000 and Money 3000, a
            // one-button pop appears whose callback opens the gold recharge view; with Money 5000
            // the sitdown is sent.
            RoomTemplate temp = RoomTemplateMgr.Dic[m_majorRoom.RoomID];
            ulong needMoney = 0;
            if (temp.Limit.ContainsKey("1004"))
                needMoney = Utils.GetULong(temp.Limit, "1004", 0);
            if (needMoney > GameMgr.Instance().Self.Money)
            {
                PopObj pop;
                pop = new PopObj();
                pop.Type = PopType.Button1PopView;
                pop.TextKey = string.Format(Localization.Get("TEXT_CHECK_ENTER_MAJOR_GOLD"), needMoney);
                pop.CallBack = (o) => Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
                Singleton<UIPopsMgr>.Instance().CreatePop(pop);
            }
            else
                MonoSingleton<NetMgr>.Instance().RequestSitdown(m_majorRoom.RoomID);
        }

    }

    /// <summary>
    /// 快速开始
    /// </summary>
    /// <param name="kindid"></param>
    public void OnRequireQuickStart(GameType kindid)
    {
        // Does nothing during play.
        if (Singleton<GameMgr>.Instance().IsPlaying == true)
            return;
        // With no regular rooms cached, the list is fetched first and the pick runs in the
        // callback with showUI false, so no list screen opens; otherwise the pick runs at once. In
        // both paths -1 sends nothing, and any other id starts the main-view tween before the
        // sitdown.
        if (Singleton<RoomMgr>.Instance().RegularRoomList.Count <= 0) //为了以防万一，检测获取房间列表
        {
            JsonObject js = new JsonObject();
            js["kindID"] = kindid;
            MonoSingleton<Net>.Instance().Request(RequestPro.getRoomList, js, (JsonObject json) =>
            {
                Singleton<GameMgr>.Instance().RoomKindId = kindid;
                OnShowRegularRoomList(new getRoomList(json).roomList, false);
                int quickroomid = GetQuickStartRoom();
                if (quickroomid == -1)
                {
                    return;
                }
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, true);//开启主界面传送带
                Singleton<RoomMgr>.Instance().QuickStart(quickroomid);
            }, true, true);
        }
        else
        {
            Singleton<GameMgr>.Instance().RoomKindId = kindid;
            int roomid = GetQuickStartRoom();
            if (roomid == -1)
            {
                return;
            }
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Do_MainView_Tweeen, true);//开启主界面传送带

            Singleton<RoomMgr>.Instance().QuickStart(roomid);
        }
    }

    /// <summary>
    /// Sets self rank and score on each prize room with the pushed id and notifies the bottom bar
    /// for each one. GrandPrixMgr is initialised only when that id is GameMgr's current RoomId.
    /// </summary>
    public void OnChangePrizeRoomRank(JsonObject rank_msg)
    {
        ON_PrizeRoomRankPlayers obj = new ON_PrizeRoomRankPlayers(rank_msg);
        foreach (PrizeRoom room in m_prizeRoomList)
        {
            if(room.RoomID == obj.roomId)
            {
                room.maxRank = obj.selfrank;
                room.maxScore = obj.selfscore;
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_PrizeRoom_BottomBar, obj.roomId);
            }
        }
        if(obj.roomId != GameMgr.Instance().RoomId)
        return;
        Singleton<GrandPrixMgr>.Instance().InitRank(obj.championScore,obj.championName,obj.selfrank,obj.selfscore);
     
    }

    /// <summary>
    /// The room must already be in the prize list with a detail, because both are dereferenced.
    /// Stores token and awards, then notifies success with the id.
    /// </summary>
    public void RequestGetPrizeRoomDetail(getRoomDetail msg, int roomId)
    {
        PrizeRoom room = PrizeRoomById(roomId);
        room.detail.token = msg.token;
        room.detail.awardList = msg.awardList;

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_GetRoomDetail_Success,roomId);

    }

    /// <summary>
    /// Outside play it drops the prize list and asks NetMgr to enter the current RoomKindId again;
    /// during play the push is ignored.
    /// </summary>
    public void OnRefreshMatch(JsonObject room_msg)
    {
        if(!Singleton<GameMgr>.Instance().IsPlaying)
        {
            m_prizeRoomList.Clear();
          MonoSingleton<NetMgr>.Instance().RequestEnterRoom(GameMgr.Instance().RoomKindId);
        }
    }

    public void OnChangePrizeRoomPeople(JsonObject room_msg)
    {
        // Updates the registration count of matching rooms. The notification goes out even when no
        // room matches and carries the parsed message.
        ON_ChangePrizeRoomPeople obj = new ON_ChangePrizeRoomPeople(room_msg);
        foreach (PrizeRoom room in m_prizeRoomList)
        {
            if (room.RoomID == obj.RoomID)
            {
                room.RestrationNum = obj.RestrationNum;
            }
        }
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_PrizeRoom_People, obj);
    }

    /// <summary>
    /// 服务器大量推送的时候 收集全部信息后刷新
    /// </summary>
    /// <param name="room_msg"></param>
    public void OnRefPrizeRankValue(JsonObject room_msg)
    {
        // Each key is a room id as text and its value is the new rank value; ids not in the list
        // are skipped. Example: {"7": 3} sets room 7's PrizeRankValue to 3.
        foreach (string key in room_msg.Keys)
        {
            PrizeRoom room = PrizeRoomById(Utils.TryParseInt(key));
            if (room != null)
            {
                room.PrizeRankValue = Utils.GetInt(room_msg, key, -1);
            }
        }
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Fresh_Room, null);
    }

    public void OnChangePrizeRoomState(JsonObject room_msg)
    {
        // Applies a status change according to the room's match type. room.Status is written only
        // after the branches, so any check of room.Status inside them sees the previous status.
        ON_ChangePrizeRoomStatus obj = new ON_ChangePrizeRoomStatus(room_msg);
        foreach (PrizeRoom room in m_prizeRoomList)
        {
            if (room.RoomID == obj.RoomID)
            {
                if (room.Type == PrizeMatchType.WHOLE_DAY_OPEN)
                {
                    // Whole-day rooms: status 1 resets registration, count, rank, score and token
                    // and restarts RemainTime from MatchTime; status 3 sets RemainTime to 60.
                    if (obj.Status == 1)
                    {
                        room.IsRegistration = 0;
                        room.RemainTime = room.MatchTime;
                        room.RestrationNum = 0;
                        room.maxRank = 0;
                        room.maxScore = 0;
                        room.Token = 0;
                        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Hide_RankAndScore, obj.RoomID);
                    }
                    else if (obj.Status == 3)
                    {
                        room.RemainTime = 60;
                    }
                }
                else if (room.Type == PrizeMatchType.DEPEND_TIME_OPEN)
                {
                    // Time-based rooms: status 1 resets registration, count, rank and score;
                    // status 2 sets RemainTime to 180; status 3 sets it to MatchTime.
                    if (obj.Status == 1)
                    {
                        room.IsRegistration = 0;
                        room.RestrationNum = 0;
                        room.maxRank = 0;
                        room.maxScore = 0;
                        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Hide_RankAndScore, obj.RoomID);
                    }
                    else if (obj.Status == 2)//2.开始报名
                    {
                        room.RemainTime = 180;
                    }
                    else if (obj.Status == 3)
                    {
                        room.RemainTime = room.MatchTime;
                    }
                    else if (obj.Status == 4)
                    { 
                    
                    }

                }
                else if (room.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN)
                {
                    if (obj.Status == 1)//1.这状态变为可进入报名 进入的人数为0 重置
                    {
                        room.IsRegistration = 0;
                        room.maxRank = 0;
                        room.maxScore = 0;
                        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Hide_RankAndScore, obj.RoomID);
                        // The registration count is zeroed only when the previous status was 3.
                        if (room.Status == 3)
                        {
                            room.RestrationNum = 0;
                        }
                    }
                    else if (obj.Status == 2)//2.开始报名
                    {
                        room.RemainTime = room.MatchTime;
                    }
                }
                room.Status = obj.Status;
            }
        }
        // Sent once per push, whether or not any room matched.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Change_PrizeRoom_State, obj.RoomID);
    }

    public void OnChangeBossRoomState(JsonObject room_msg)
    {
        // Copies IsOpen onto every boss room with the pushed id and clears IsDone there. The local
        // BossRoom only holds the two pushed values. The state-change notification goes out only
        // when the room opened.
        ON_ChangeBossRoomState obj = new ON_ChangeBossRoomState(room_msg);
        BossRoom room = new BossRoom();
        room.RoomID = obj.RoomID;
        room.IsOpen = obj.IsOpen;
        foreach (BossRoom broom in Singleton<RoomMgr>.Instance().BossRoomList)
        {
            if (broom.RoomID == room.RoomID)
            {
                broom.IsOpen = room.IsOpen;
                if (broom.IsDone == true)
                {
                    broom.IsDone = false;
                }
            }
        }
        if (room.IsOpen == true)
        {
            Utils.Notify(UIGameMsgType.UINotify_Change_BossRoom_State);
        }
    }

    public bool CheckRoomLimits(GameType gameType, bool needPop=false)
    {
        // Checks the player against each limit in the game type's template, in order: key "1001"
        // against Level and "1002" against VIP, while other keys leave the flag as it was. It
        // returns false at the first failed limit, optionally after a pop, and also returns false
        // when no template is found.
        GametypeTempalte temp = GametypeTempalteMgr.Dic[(int)gameType];
        Player self = Singleton<GameMgr>.Instance().Self;
        bool fFlag = true;
        if (temp == null)
        {
            return false;
        }
        foreach (GameLimit limit in temp.LimitList)
        {
            switch (limit.Key)
            {
                case "1001":
                    fFlag = self.Level >= Utils.TryParseInt(limit.Value);
                    break;
                case "1002":
                    fFlag = self.VIP >= Utils.TryParseInt(limit.Value);
                    break;
            }
            if (fFlag == false)
            {
                if (needPop == true)
                {
                    string text = string.Empty;
                    // The text key depends on which limit failed, and for "1001" also on the game
                    // type. The limit value becomes the pop argument. Example: VIP limit "3" with
                    // VIP 1 gives "UNLOCK_VIP_LEVEL" with argument "3".
                    switch (limit.Key)
                    {
                        case "1001":
                            if (gameType == GameType.Boss_room)
                            {
                                text = "UNLOCK_LEVEL_1";//"解锁BOSS场的等级是：{0}";
                            }
                            else if (gameType == GameType.Free_Room)
                            {
                                text = "UNLOCK_LEVEL_2";
                            }
                            else if (gameType == GameType.Match_Room)
                            {
                                text = "UNLOCK_LEVEL_3";
                            }
                            else
                            {
                                text = "UNLOCK_LEVEL";
                            }
                            break;
                        case "1002":
                            text = "UNLOCK_VIP_LEVEL";
                            break;
                        default:
                            break;
                    }
                    PopObj pop;
                    pop = new PopObj();
                    pop.Type = FrameWork.PopType.NormalPopView;
                    pop.TextKey = text;
                    pop.args = new string[] { limit.Value.ToString() };
                    Singleton<UIPopsMgr>.Instance().CreatePop(pop);
                }
                return fFlag;
            }
        }
        return fFlag;//当前房间的门槛和账户等级无关||满足条件
    }
}

/// <summary>
/// Orders RoomTemplate objects by ascending int under key "1004" in their Limit, with a missing key
/// counted as -1. Example: 500 against 200 gives 300, so x sorts after y. Both arguments must be
/// RoomTemplate.
/// </summary>
public class RoomSortCompares : System.Collections.IComparer
{
    public RoomSortCompares()
    {}

    public int Compare(object x, object y)
    {
        return Utils.GetInt((x as RoomTemplate).Limit, "1004", -1) 
            - Utils.GetInt((y as RoomTemplate).Limit, "1004", -1);
    }
}
