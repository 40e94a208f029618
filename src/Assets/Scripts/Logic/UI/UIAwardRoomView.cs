/*
 * Drives the prize room list screen. Awake caches child objects, builds the row pool and registers
 * room message handlers with GameMgr. OnEnable resets tab focus, requests room data and shows the
 * list. UpdateListView rebuilds pooled rows from RoomMgr's PrizeRoomList, filtered by the focused
 * tab in prize mode. The message handlers patch single rows, open the description or entry tip
 * panels, and ask NetMgr for fresh data after state or registration changes.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class UIAwardRoomView : MonoBehaviour
{
    public Transform m_matchItemPrefab;
    private Transform m_transform;
    private UIScrollView m_uisv;
    private UIGrid m_Grid;

    /// <summary>
    /// Indexed by tab number; slot 2 is never filled, so every loop over these arrays skips it.
    /// </summary>
    private Transform[] m_tab = new Transform[4];
    private Transform[] m_tabHightlight = new Transform[4];
    private Utils.SimplePool<UIAwardRoomItem> mPool;

    //All Room Values.
    private int m_tabFocus;
    /// <summary>
    /// Rooms matched by the last UpdateListView pass, including not-open ones that get no row; its
    /// count decides whether the list scrolls.
    /// </summary>
    private List<PrizeRoom> m_roomList = new List<PrizeRoom>();

    private Transform m_roomDesc;
    private Transform m_tipEnter;
	Transform m_tabPanel;//点击切换比赛Tab

    void Awake()
    {
        m_transform = transform;
        mPool = new Utils.SimplePool<UIAwardRoomItem>(m_matchItemPrefab);

		//切达Tab
		m_uisv = m_transform.Find("ListBg").GetComponent<UIScrollView>();
		m_Grid = m_transform.Find("ListBg/UIGrid").GetComponent<UIGrid>();
		
        m_roomDesc = m_transform.FindChild("RoomDesc");//底部介绍框
		m_tipEnter = m_transform.FindChild("TipIsOrNot");//入场条件
		
        m_tabPanel = m_transform.FindChild("Tab");//切换Tab
        for (int i = 0; i < 4; i++)
        {
            if (i == 2)
                continue;
            // Child names are the tab indexes, which OnTab parses back into numbers.
            m_tab[i] = m_tabPanel.FindChild(i.ToString());
            m_tabHightlight[i] = m_tabPanel.FindChild( string.Format("{0}/Hightlight",i));
        }
        UIListener();
    }
	//切换Tab菜单成功则以下执行
    void OnEnable()
    {
        // -1 keeps the current focus (forced to 0 in free room mode) and requests free room data.
        FocusTab(-1);
        // Runs the same refresh a UINotify_Fresh_Room message triggers, so the list first shows
        // whatever RoomMgr already holds.
        OnFreshRoom(null);
        m_roomDesc.gameObject.SetActive(false);
        m_tipEnter.gameObject.SetActive(false);

		// Registers a back handler that sends the player to the main screen.
		MonoSingleton<BackEventMgr>.Instance().PushStack (base.transform,(_)=>{Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Back_To_Main,null);});
    }
    void OnDisable()
    {
        DestroyList();
    }

	//其他玩家加入房间成功则刷新当前已报名的人数
    private void OnChangeRoomPeople(object obj)
    {
        // Handlers stay registered while the screen is hidden, so each one returns early when it
        // is inactive.
        if (!gameObject.activeInHierarchy)
            return;
        ON_ChangePrizeRoomPeople js = (ON_ChangePrizeRoomPeople)obj;
        mPool.ForEach((UIAwardRoomItem room) => 
        {
            if (room.m_prizeRoom.RoomID == js.RoomID)
            {
                if (!room.gameObject.activeInHierarchy)
                    return;
                // All-day and time-based rooms show only the count; people-based rooms show count
                // over MaxPlayers, such as 12/50.
                if (room.m_prizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN || room.m_prizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN)
                {
                    room.transform.FindChild("MatcherNum").GetComponent<UILabel>().text = js.RestrationNum.ToString();
                }
                else if (room.m_prizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN)
                {
                    room.transform.FindChild("MatcherNum").GetComponent<UILabel>().text = js.RestrationNum.ToString() + "/" + room.m_prizeRoom.MaxPlayers.ToString();
                }
            }
        });
    }

	//切换Tab菜单成功则刷新界面
    private void OnFreshRoom(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        UpdateListView();
        m_roomDesc.gameObject.SetActive(false);
        m_tipEnter.gameObject.SetActive(false);
    }
    private void UIListener()
    {
        //Tab UI Listener.
        for (int i = 0; i < 4; i++)
        {
            if (i == 2)
                continue;
            // Every tab shares OnTab, which tells them apart by the clicked object's name.
            UIEventListener.Get(m_tab[i].gameObject).onClick = OnTab;
        }
        //Game Logic Listener.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_PrizeRoom_State, this, OnChangeRoomStatus);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Registration_Success,this,OnRegistrationSuccess);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Cancel_Registration_Success, this, OnCancelRegistrationSuccess);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Pop_PrizeRoom_Desc,this,OnDesc);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Pop_PrizeRoom_TipEnter,this,OnTipEnter);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_PrizeRoom_People, this, OnChangeRoomPeople);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Pop_PrizeRoom_CancelMatch, this,OnTipCancelMatch);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Room, this, OnFreshRoom);

    }
    private void DestroyList()
    {
        // The room list and the pooled rows are cleared together so they stay in step.
        m_roomList.Clear();
        mPool.DestoryAll();
    }

	//刷新ListView列表  排序等
    private void UpdateListView()
    {
        Debuger.Log("Start UpdateListView");
        DestroyList();
        List<PrizeRoom> source = Singleton<RoomMgr>.Instance().PrizeRoomList;
        for (int i = 0; i < source.Count; i++)
        {
            // Free room mode takes every room regardless of tab; prize mode keeps only rooms whose
            // TabId equals the focused tab; any other kind adds nothing.
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Free_Room)
            {
                m_roomList.Add(source[i]);
                continue;
            }
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Prize_Room)
            {
                if (source[i].TabId == m_tabFocus)
                    m_roomList.Add(source[i]);
            }
        }
        foreach(PrizeRoom room in m_roomList)
        {
            if (room.Status == -2 || room.Status == -1)//状态为未开放
            {
                // Skipped rooms stay in m_roomList and still count toward the scroll check.
                continue;
            }
            UIAwardRoomItem matchItem = mPool.Create(room.RoomID.ToString(), m_Grid.transform, Vector3.zero, room.PrizeRankValue.ToString());
            matchItem.m_prizeRoom = room;
            matchItem.InitItem();
        }
        // The grid is laid out before ResetPosition so the scroll view measures the new rows.
        m_Grid.Reposition();
        m_uisv.ResetPosition();
		// Scrolling is on only with more than three rooms; with exactly 3 the list stays fixed.
		m_uisv.enabled = m_roomList.Count > 3;
    }
	//状态改变的话相关的改变
    private void OnChangeRoomStatus(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        mPool.ForEach((UIAwardRoomItem room) =>
        {
	        //比赛进行中时 时间转换为开始
            if ((int)obj == room.m_prizeRoom.RoomID)
            {
                Debuger.Log(room.m_prizeRoom.RoomID + "is The Transform is Exist:" + room.gameObject.activeInHierarchy);
                // A visible row is updated in place; otherwise the whole list is rebuilt, which
                // can bring back a room that was skipped as not open.
                if(room.gameObject.activeInHierarchy)
                    room.UpdateItem();
                else
                    UpdateListView();
				// The entry tip closes only when it shows this same room and the room's Status is
				// no longer 1.
				if (m_tipEnter.gameObject.activeSelf && m_tipEnter.GetComponent<UITipView1>().prizeRoom.RoomID == (int)obj && room.m_prizeRoom.Status != 1)
				{
					m_tipEnter.gameObject.SetActive(false);
				}

                //取消报名后 关闭 报名窗口
                MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.TWOBUTTONPOPVIEW);
                // This return ends only the current lambda call; ForEach still visits the later
                // rows.
                return;
            }
        });
        // Tab 0 requests GameType 1004 and any other tab 1002, the same mapping used after
        // registration changes and tab clicks.
        MonoSingleton<NetMgr>.Instance().RequestEnterRoom((GameType)(this.m_tabFocus == 0 ? 1004 : 1002));
    }

	//报名成功 则报名状态改变--Y,刷新房间
    private void OnRegistrationSuccess(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        mPool.ForEach((UIAwardRoomItem room) =>
        {
            if ((int)obj == room.m_prizeRoom.RoomID)
            {
                // The flag is set locally before the server refresh so the row updates at once.
                room.m_prizeRoom.IsRegistration = 1;
                room.UpdateItem();
                return;
            }
        });

		//发有服务器 请求刷新房间列表 刷新未报名时的房间列表
		MonoSingleton<NetMgr>.Instance().RequestEnterRoom((GameType)(this.m_tabFocus == 0 ? 1004 : 1002));
    }
	//取消报名成功 则报名状态改变--N,刷新房间
    private void OnCancelRegistrationSuccess(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        mPool.ForEach((UIAwardRoomItem room) =>
        {
            if ((int)obj == room.m_prizeRoom.RoomID)
            {
                room.m_prizeRoom.IsRegistration = 0;
                room.UpdateItem();
                return;
            }
        });
		
		//发有服务器 请求刷新房间列表 刷新未报名时的房间列表
		MonoSingleton<NetMgr>.Instance().RequestEnterRoom((GameType)(this.m_tabFocus == 0 ? 1004 : 1002));
    }
    private void OnDesc(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        PrizeRoom prizeRoom = (PrizeRoom)obj;
        m_roomDesc.gameObject.SetActive(true);
        // Activating first lets the panel's Awake create its pool and find its list before Init
        // fills them, if that has not yet happened.
        m_roomDesc.GetComponent<UIAwardRoomItemDesc>().Init(prizeRoom);
    }
    private void OnTipEnter(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        PrizeRoom prizeRoom = (PrizeRoom)obj;
        // This prizeRoom is also what OnChangeRoomStatus compares when deciding whether to close
        // the tip.
        m_tipEnter.GetComponent<UITipView1>().prizeRoom = prizeRoom;
        m_tipEnter.gameObject.SetActive(true);
    }

    void OnTipCancelMatch(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        var po2 = new PopObj();
        po2.Type = PopType.Button2PopView;
        po2.TextKey = "TEXT_CANCEL_REGISTER";
        // The cancel request is sent only if the popup's callback runs, using the room captured
        // from the message.
        po2.CallBack = (o) =>
        {
            MonoSingleton<NetMgr>.Instance().RequestCancelRegistration(((PrizeRoom)obj).RoomID);

        };

        Singleton<UIPopsMgr>.Instance().CreatePop(po2);
    }
    private void OnTab(GameObject obj)
    {
        // Tab objects are named by index, so the name parses to the tab number; clicking the
        // focused tab does nothing.
        int result = System.Convert.ToInt32(obj.name);
        if (m_tabFocus == result)
            return;

        FocusTab(result);
        // FocusTab has already emptied the list; it is filled again only when UpdateListView runs,
        // for example through OnFreshRoom.
        MonoSingleton<NetMgr>.Instance().RequestEnterRoom((GameType)(result == 0 ? 1004 : 1002));
    }
	//切换Tab点击状态
    void FocusTab(int index)
    {
		//刷新界面的时候 index == -1
        if (index == -1)
        {
            // In other modes the previous m_tabFocus is kept, and that value is 0 on the first
            // enable.
            if (Singleton<GameMgr>.Instance().RoomKindId == GameType.Free_Room)
            {
                m_tabFocus = 0;
            }
            for (int j = 0; j < 4; j++)
            {
                if (j == 2)
                    continue;
                m_tabHightlight[j].gameObject.SetActive(j == m_tabFocus);
            }
            // Enabling always requests free room data, whatever the current mode.
            MonoSingleton<NetMgr>.Instance().RequestEnterRoom(GameType.Free_Room);
        }
        else
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_001_BUTTON, false);
            for (int j = 0; j < 4; j++)
            {
                if (j == 2)
                    continue;
                m_tabHightlight[j].gameObject.SetActive(j == index);
            }
            m_tabFocus = index;
        }
        // Both branches empty the list, so rows from the old tab are gone until the next refresh
        // fills it.
        DestroyList();
    }

    private void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            // On resume the current room kind is requested again, so the list can pick up changes
            // made while the app was paused.
            MonoSingleton<NetMgr>.Instance().RequestEnterRoom(Singleton<GameMgr>.Instance().RoomKindId);
        }
    }
}
