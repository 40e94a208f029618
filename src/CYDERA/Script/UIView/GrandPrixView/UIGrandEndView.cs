/*
 * Shows the grand prix end screen in one of three layouts (time up, chips used up, or not enough
 * time) and handles its buttons. A caller first sets isTimeUp, m_isChipUseUp or m_isTimeNotEnough
 * and then calls InitView, which reads those fields to pick a branch, while OnEnable clears them.
 * The chosen Init method toggles child groups, fills labels from GrandPrixMgr and wires button
 * clicks to OnQuitRoom, OnSpectors or OnTimeAgain. Item icons for rewards and room requirements
 * come from one pool, which is emptied on quit, on disable and before requirements are rebuilt,
 * and rank messages from GameMgr refresh the visible labels.
 */
using System;

using Holoville.HOTween;

using SimpleJson;

using UnityEngine;

using Object = System.Object;
using FrameWork;


/// <summary>
/// 大奖赛结束界面
/// </summary>
public class UIGrandEndView : MonoBehaviour
{
    #region 成员变量

    /// <summary>
    /// InitChipsUp turns on the C_ objects, and no code here turns them off. The 1_, 2_ and 3_
    /// objects are three alternative layouts inside ChipsUseUp: challenges left, no challenges
    /// left, and not enough time. Each Init method switches one group on and the other two off.
    /// </summary>
    private Transform m_c_rankBg;
    private Transform m_c_topRank;
    private Transform m_c_labelBg;
    private Transform m_1_buttonSpectator;
    private Transform m_1_buttonQuit;
    private Transform m_1_buttonAgain;
    private Transform m_1_roomTopScore;
    private Transform m_1_roomTopScoreLabel;
    private Transform m_1_canChallengeNum;
    private Transform m_1_canChallengeNumLabel;
    private Transform m_1_challengeAgainLabel;
    private Transform m_1_challengeUse;
    private Transform m_2_roomTopScore;
    private Transform m_2_roomTopScoreLabel;
    private Transform m_2_timeLess2;
    private Transform m_2_buttonSpectator;
    private Transform m_2_buttonQuit;
    private Transform m_3_buttonSpectator;
    private Transform m_3_buttonQuit;
    private Transform m_3_timeLess2;
    private Transform m_3_roomTopScore;
    private Transform m_3_roomTopScoreLabel;
    private Transform m_3_canChallengeNum;
    private Transform m_3_canChallengeNumLabel;
    /// <summary>
    /// Passed to the icon pool in Awake, so it has to be assigned in the Inspector before the
    /// object awakes.
    /// </summary>
    public Transform m_jiangLiObj;

    private Transform m_transform;
    private Transform m_chipsUseUp;
    /// <summary>
    /// Shown together with any end panel, and hidden in Awake, in ReSetGameObject and when
    /// spectating.
    /// </summary>
    private Transform m_mengHui;
    private Transform m_shareButton;
    private Transform m_timeUseUp;
    private Transform m_timeUseUpSuccess;
    private Transform m_timeUseUpFail;
    private Transform m_timeUseUpSuccessMingCi;
    private Transform m_timeUseUpSuccessJiangLi;
    //是否是观察者模式
    private bool m_isOnSpector = false;
    private bool m_isTimeUp = false;

    public bool isTimeUp
    {
        get
        {
            return this.m_isTimeUp;
        }
        // The log runs before the assignment, so it prints the old value: setting true over false
        // logs "Changed:False".
        set
        {
            Debuger.Log("GrandPix TimeUp Changed:" + this.m_isTimeUp);
            this.m_isTimeUp = value;
        }
    }


    /// <summary>
    /// UIGrandPrixView sets these directly before calling InitView, because InitView chooses its
    /// branch from these fields.
    /// </summary>
    public bool m_isChipUseUp = false;
    public bool m_isTimeNotEnough = false;
    enum endType
    {
        TimeUp,
        ChipsUp,
    }

    /// <summary>
    /// InitView sets this to TimeUp or ChipsUp, and TimeNotEnough leaves it unchanged. OnTimeAgain
    /// re-enters the room only when it is ChipsUp.
    /// </summary>
    endType m_endType;
    Utils.SimplePool<UIItemIcon> mPool;

    #endregion
    void Awake()
    {
        // The pool is built first. Every lookup below uses a fixed child path, so renaming a child
        // in the prefab leaves the matching field null.
        mPool = new Utils.SimplePool<UIItemIcon>(m_jiangLiObj);
        this.m_transform = this.transform;
        this.m_chipsUseUp = this.m_transform.FindChild("ChipsUseUp");
        this.m_timeUseUp = this.m_transform.FindChild("TimeUp");
        this.m_c_rankBg = this.m_chipsUseUp.FindChild("C_RankBg");
        this.m_c_topRank = this.m_chipsUseUp.FindChild("C_TopRank");
        this.m_c_labelBg = this.m_chipsUseUp.FindChild("C_LabelBg");
        this.m_1_buttonSpectator = this.m_chipsUseUp.FindChild("1_ButtonSpectator");
        this.m_1_buttonQuit = this.m_chipsUseUp.FindChild("1_ButtonQuit");
        this.m_1_buttonAgain = this.m_chipsUseUp.FindChild("1_ButtonAgain");
        this.m_1_roomTopScore = this.m_chipsUseUp.FindChild("1_RoomTopScore");
        this.m_1_roomTopScoreLabel = this.m_chipsUseUp.FindChild("1_RoomTopScoreLabel");
        this.m_1_canChallengeNum = this.m_chipsUseUp.FindChild("1_CanChallengeNum");
        this.m_1_canChallengeNumLabel = this.m_chipsUseUp.FindChild("1_CanChallengeNumLabel");
        this.m_1_challengeUse = this.m_chipsUseUp.FindChild("1_ChallengeUse");
        this.m_1_challengeAgainLabel = this.m_chipsUseUp.FindChild("1_ChallengeAgainLabel");
        this.m_2_roomTopScore = this.m_chipsUseUp.FindChild("2_RoomTopScore");
        this.m_2_roomTopScoreLabel = this.m_chipsUseUp.FindChild("2_RoomTopScoreLabel");
        this.m_2_timeLess2 = this.m_chipsUseUp.FindChild("2_TimeLess2");
        this.m_2_buttonSpectator = m_chipsUseUp.FindChild("2_ButtonSpectator");
        this.m_2_buttonQuit = m_chipsUseUp.FindChild("2_ButtonQuit");
        this.m_3_buttonQuit = this.m_chipsUseUp.FindChild("3_ButtonQuit");
        this.m_3_buttonSpectator = this.m_chipsUseUp.FindChild("3_ButtonSpectator");
        this.m_3_canChallengeNum = m_chipsUseUp.FindChild("3_CanChallengeNum");
        this.m_3_canChallengeNumLabel = m_chipsUseUp.FindChild("3_CanChallengeNumLabel");
        this.m_3_roomTopScore = m_chipsUseUp.FindChild("3_RoomTopScore");
        this.m_3_roomTopScoreLabel = m_chipsUseUp.FindChild("3_RoomTopScoreLabel");
        this.m_3_timeLess2 = m_chipsUseUp.FindChild("3_TimeLess2");
        this.m_timeUseUpSuccess = m_timeUseUp.FindChild("Success");
        this.m_timeUseUpFail = m_timeUseUp.FindChild("Fail");
        this.m_timeUseUpSuccessMingCi = this.m_timeUseUpSuccess.FindChild("MingCiLabel");
        this.m_timeUseUpSuccessJiangLi = this.m_timeUseUpSuccess.FindChild("BottomLabel/JiangLi");
        this.m_mengHui = this.transform.FindChild("MengHui");
        // Start with the overlay hidden, because InitView turns it on only when it shows a layout.
        m_mengHui.gameObject.SetActive(false);
        // Rank changes keep arriving while the end screen is open, and OnChangeRank refreshes its
        // labels.
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Change_Rank, this, OnChangeRank);
    }

    /// <summary>
    /// Skips updates while inactive. It then refreshes labels for the first flag that is set, in
    /// the order time up, chips used up, not enough time, which is the same order InitView uses. In
    /// the chips case it writes both the 1_ and 2_ top score labels, whichever group is visible.
    /// </summary>
    private void OnChangeRank(object obj)
    {
        if (!gameObject.activeInHierarchy) return;
        if(isTimeUp)
        {
            
            UILabel l = m_timeUseUpSuccessMingCi.GetComponent<UILabel>();
            l.text = Singleton<GrandPrixMgr>.Instance().RoomRank.ToString();
        }
        else if (m_isChipUseUp)
        {
            m_c_topRank.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomRank.ToString();
           
            m_1_roomTopScore.GetComponent<UILabel>().text =Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
            m_2_roomTopScore.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
        
    }
        else if (m_isTimeNotEnough)
        {
            m_c_topRank.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomRank.ToString();
            m_3_roomTopScore.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
        }
    }
    
  /// <summary>
  /// 判断谁调用
  /// </summary>
  /// <param name="tup">时间用尽</param>
  /// <param name="cUseUp">代币用完</param>
  /// <param name="tNotEnough">时间不足</param>
  /// <param name="messageTypeIsChipUseUp">消息是否是代币消耗完的消息</param>
    public void InitView(bool tup,bool cUseUp,bool tNotEnough,bool messageTypeIsChipUseUp = false)
    {
        
        // A chips-used-up message clears spectator mode first, so its result screen appears even
        // after the player chose to spectate.
        if (messageTypeIsChipUseUp)
        {
            m_isOnSpector = false;
        }
        //时间用尽
        if (m_isTimeUp)
        {
            // While time is up, a call that also reports chips used up or not enough time is
            // ignored, and the time-up panel is not rebuilt.
            if(cUseUp || tNotEnough)
            {
                return;
            }
            m_mengHui.gameObject.SetActive(true);
            m_timeUseUp.gameObject.SetActive(m_isTimeUp);
            m_chipsUseUp.gameObject.SetActive(!m_isTimeUp);
            m_endType = endType.TimeUp;
            InitTimeUp();
        }
        else if (m_isChipUseUp)
        {
            if (m_isOnSpector)
            {
                return;
            }
            // The not-enough-time layout is reached only when m_isChipUseUp is also set; otherwise
            // the chips layout is built.
            if (!m_isTimeNotEnough)
            {
                m_mengHui.gameObject.SetActive(true);
                m_timeUseUp.gameObject.SetActive(false);
                m_chipsUseUp.gameObject.SetActive(true);
                m_endType = endType.ChipsUp;
                InitChipsUp();

            }
            else//时间不足剔除房间
            {
                if (m_isOnSpector)
                {
                    return;
                }
                m_mengHui.gameObject.SetActive(true);
                m_timeUseUp.gameObject.SetActive(false);
                m_chipsUseUp.gameObject.SetActive(true);
                TimeNotEnough();
            }
        }
    }

    #region 时间用尽
    /// <summary>
    /// Marks the prix as over. It shows the success panel when Award has at least one key and the
    /// fail panel when it has none, and both panels wire their EnsureButton to OnQuitRoom.
    /// </summary>
    void InitTimeUp()
    {
        
        Singleton<GrandPrixMgr>.Instance().IsOver = true;
        JsonObject award =Singleton<GrandPrixMgr>.Instance().Award;
        Debuger.Log("时间耗尽"+ award +"key的数量"+ award.Keys.Count+ "JsonObject的数量" + award.Count);
        if(award.Keys.Count!=0)
        {
            Transform ensure = m_timeUseUpSuccess.FindChild("EnsureButton");
             m_shareButton = m_timeUseUpSuccess.FindChild("ShareButton");
            // The share button gets its click handler here but is hidden a few lines below.
            UIEventListener.Get(m_shareButton.gameObject).onClick = OnShare;
            UIEventListener.Get(ensure.gameObject).onClick = OnQuitRoom;
            m_timeUseUpSuccess.gameObject.SetActive(true);
            m_shareButton.gameObject.SetActive(false);
            m_timeUseUpFail.gameObject.SetActive(false);
        
       
        UILabel l = m_timeUseUpSuccessMingCi.GetComponent<UILabel>();
        l.text = Singleton<GrandPrixMgr>.Instance().RoomRank.ToString();
        Debuger.Log("大奖赛最后获得的奖品为"+award);
      
        // Replays every TweenScale under the success panel, so its scale animation restarts each
        // time the panel opens.
        Utils.GetAllComponents<TweenScale>(m_timeUseUpSuccess).ForEach(ts => ts.Replay());
        // Each reward item that exists gets a pooled icon under JiangLi, keyed by its template id;
        // items that do not exist are skipped.
        Item.CreateItemListFromJson(award).ForEach(delegate(Item item)
        {
            if (item.IsExist)
            {
                mPool.Create(item.ItemTemplateId.ToString(), m_timeUseUpSuccessJiangLi, Vector3.zero).Set(item);
            }
        });
        // Lays the grid out again after the icons have been added.
        m_timeUseUpSuccessJiangLi.GetComponent<UIGrid>().Reposition();
        }
        else // 打开时间用尽输
        {
            m_timeUseUpSuccess.gameObject.SetActive(false);
            m_timeUseUpFail.gameObject.SetActive(true);
            Transform ensure = m_timeUseUpFail.FindChild("EnsureButton");
            UIEventListener.Get(ensure.gameObject).onClick = OnQuitRoom;
        }
    }

    /// <summary>
    /// Hides the share button, then asks ShareSdkUtils for an image of the current screen.
    /// </summary>
    void OnShare(GameObject obj)
    {
        m_shareButton.gameObject.SetActive(false);
        MonoSingleton<ShareSdkUtils>.Instance().CurrentScreenImage();
    }
    /// <summary>
    /// 时间到或者代币用尽点击确定
    /// </summary>
    /// <param name="button"></param>
    void OnQuitRoom(GameObject button)
    {
        // Clears the icons, leaves the room and resets all four flags, so the next InitView starts
        // from nothing. Deactivating the view at the end runs OnDisable, which sets IsOver back to
        // false and empties the pool again.
        Debuger.Log("====OnQuitRoom===="); 
        mPool.DestoryAll();
        Singleton<GameMgr>.Instance().QuitRoom(FrameWork.GameType.Room_Max);
        isTimeUp = false;
        m_isTimeNotEnough = false;
        m_isChipUseUp = false;
        m_isOnSpector = false;
        ReSetGameObject();
        Singleton<GrandPrixMgr>.Instance().IsOver = true;
        this.gameObject.SetActive(false);
    }
    #endregion
    #region 代币耗尽
    /// <summary>
    /// Hides every panel but leaves the view object active, so it still receives rank messages. The
    /// spectator flag then blocks later chips and not-enough-time calls until a chips-up message,
    /// InitChipsUp's retry layout, OnQuitRoom or OnEnable clears it.
    /// </summary>
    void OnSpectors(GameObject button)
    {
        m_isOnSpector = true;
        m_timeUseUp.gameObject.SetActive(false);
        m_chipsUseUp.gameObject.SetActive(false);
        m_mengHui.gameObject.SetActive(false);
        ReSetGameObject();
    }

    /// <summary>
    /// Retries only while GrandPrixMgr still has challenges; otherwise it shows the TEXT_TIMEOVER
    /// popup. The room id is read before the quit request so the callback can write it back to
    /// GameMgr and re-enter the same prize room. Re-entry happens only after a chips-up ending, but
    /// any ending hides this view once the quit completes.
    /// </summary>
    void OnTimeAgain(GameObject button)
    {
        int roomid = Singleton<GameMgr>.Instance().RoomId;
        Debuger.Log("重新开始大奖赛按钮");
        if (Singleton<GrandPrixMgr>.Instance().ChallengeNum > 0)
        {
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(() =>
            {
                if (m_endType == endType.ChipsUp)
                {
                    Singleton<GameMgr>.Instance().RoomId = roomid;
                    Debuger.Log("是否是代币打完");
                    MonoSingleton<NetMgr>.Instance().OnEnterPrizeRoomAgain(roomid,null);
                }
                this.ReSetGameObject();
                this.gameObject.SetActive(false);
            });

        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_TIMEOVER");
        }
    }

    /// <summary>
    /// 代币消耗完的界面初始化
    /// </summary>
    void InitChipsUp()
    {
        // Both layouts show the C_ rank block, and ChallengeNum then picks the layout. For
        // example, 0 or less shows the 2_ group with spectate and quit, while 1 or more shows the
        // 1_ group with a retry button and the room entry items.
        m_c_rankBg.gameObject.SetActive(true);
        m_c_topRank.gameObject.SetActive(true);
        m_c_labelBg.gameObject.SetActive(true);
        m_c_topRank.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomRank.ToString();
        //代币耗尽后挑战次数为0
        if (Singleton<GrandPrixMgr>.Instance().ChallengeNum <= 0)//挑战次数用尽
        {
            m_1_canChallengeNum.gameObject.SetActive(false);
            m_1_canChallengeNumLabel.gameObject.SetActive(false);
            m_1_roomTopScore.gameObject.SetActive(false);
            m_1_roomTopScoreLabel.gameObject.SetActive(false);
            m_1_challengeAgainLabel.gameObject.SetActive(false);
            m_1_challengeUse.gameObject.SetActive(false);
            m_1_buttonSpectator.gameObject.SetActive(false);
            m_1_buttonQuit.gameObject.SetActive(false);
            m_1_buttonAgain.gameObject.SetActive(false);
            m_3_buttonQuit.gameObject.SetActive(false);
            m_3_buttonSpectator.gameObject.SetActive(false);
            m_3_canChallengeNum.gameObject.SetActive(false);
            m_3_canChallengeNumLabel.gameObject.SetActive(false);
            m_3_roomTopScore.gameObject.SetActive(false);
            m_3_roomTopScoreLabel.gameObject.SetActive(false);
            m_3_timeLess2.gameObject.SetActive(false);

            m_2_buttonSpectator.gameObject.SetActive(true);
            m_2_buttonQuit.gameObject.SetActive(true);
            m_2_roomTopScore.gameObject.SetActive(true);
            m_2_roomTopScoreLabel.gameObject.SetActive(true);
            m_2_timeLess2.gameObject.SetActive(true);
            m_2_roomTopScore.GetComponent<UILabel>().text =Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
            UIEventListener.Get(m_2_buttonSpectator.gameObject).onClick = OnSpectors;
            UIEventListener.Get(m_2_buttonQuit.gameObject).onClick = OnQuitRoom;

        }
        else//可以挑战界面
        {


            m_2_buttonSpectator.gameObject.SetActive(false);
            m_2_buttonQuit.gameObject.SetActive(false);
            m_2_roomTopScore.gameObject.SetActive(false);
            m_2_roomTopScoreLabel.gameObject.SetActive(false);
            m_2_timeLess2.gameObject.SetActive(false);

            m_3_buttonQuit.gameObject.SetActive(false);
            m_3_buttonSpectator.gameObject.SetActive(false);
            m_3_canChallengeNum.gameObject.SetActive(false);
            m_3_canChallengeNumLabel.gameObject.SetActive(false);
            m_3_roomTopScore.gameObject.SetActive(false);
            m_3_roomTopScoreLabel.gameObject.SetActive(false);
            m_3_timeLess2.gameObject.SetActive(false);


            m_1_canChallengeNum.gameObject.SetActive(true);
            m_1_canChallengeNumLabel.gameObject.SetActive(true);
            m_1_roomTopScore.gameObject.SetActive(true);
            m_1_roomTopScoreLabel.gameObject.SetActive(true);
            m_1_challengeAgainLabel.gameObject.SetActive(true);
            m_1_challengeUse.gameObject.SetActive(true);
            m_1_buttonSpectator.gameObject.SetActive(true);
            m_1_buttonQuit.gameObject.SetActive(true);
            m_1_buttonAgain.gameObject.SetActive(true);
            UIEventListener.Get(m_1_buttonSpectator.gameObject).onClick = OnSpectors;
            UIEventListener.Get(m_1_buttonQuit.gameObject).onClick = OnQuitRoom;
            UIEventListener.Get(m_1_buttonAgain.gameObject).onClick = OnTimeAgain;
          m_1_canChallengeNum.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().ChallengeNum.ToString();
           m_1_roomTopScore.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
            Debuger.Log("代币耗尽消息是否是观察者模式"+m_isOnSpector);
            // Reset here as well, so showing the retry layout always leaves spectator mode.
            m_isOnSpector = false;
            // Emptying the pool first keeps icons from an earlier call from piling up in the grid.
            mPool.DestoryAll();
            Debuger.Log("当前房间ID"+Singleton<GameMgr>.Instance().RoomId);
            // The entry requirements come from the current room's roomLimit JSON, with one key per
            // item and its count as the value.
            PrizeRoomDetail detail = Singleton<RoomMgr>.Instance().PrizeRoomById(Singleton<GameMgr>.Instance().RoomId).detail;
            JsonObject json = detail.roomLimit;
            Debuger.Log(json.ToString());
            // Some keys map to a different template id, and "fatigue" maps to 1201. Keys 1001,
            // 1003, 1004 and 1005 are skipped, and any other key is parsed as the template id
            // itself. For example, {"2002": 3, "1001": 5} yields one Item(2001, 3) and nothing for
            // 1001.
            foreach (string key in json.Keys)
            {
                Item dick = null;
                if (key == "2001")
                {//迅雷
                    dick = new Item(1001, Utils.GetInt(json, key));
                }
                else if (key == "2002")
                {//穿甲
                    dick = new Item(2001, Utils.GetInt(json, key));
                }
                else if (key == "2003")
                {//狂暴
                    dick = new Item(1101, Utils.GetInt(json, key));
                }
                else if (key == "fatigue" || key == "1201")
                {
                    dick = new Item(1201, Utils.GetInt(json, key));
                }
                else if (key == "1005" || key == "1004" || key == "1003" || key == "1001")
                {

                }
                else
                {
                    int tid = Utils.TryParseInt(key);
                    dick = new Item(tid, Utils.GetInt(json, key));
                }

                // Only items that exist with a positive count get an icon, so a count of 0 in the
                // JSON shows nothing.
                if (dick != null && dick.IsExist && dick.Num > 0)
                {
                    mPool.Create(dick.ItemTemplateId.ToString(), m_1_challengeUse, Vector3.zero).Set(dick);
                }
            }
           // Lays the grid out again once all requirement icons are in place.
           m_1_challengeUse.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// 时间不足的处理方式
    /// </summary>
    void TimeNotEnough()
    {
            // Shows only the 3_ layout with spectate and quit, and fills its top score. Unlike the
            // other two paths, it does not set m_endType.
            m_1_canChallengeNum.gameObject.SetActive(false);
            m_1_canChallengeNumLabel.gameObject.SetActive(false);
            m_1_roomTopScore.gameObject.SetActive(false);
            m_1_roomTopScoreLabel.gameObject.SetActive(false);
            m_1_challengeAgainLabel.gameObject.SetActive(false);
            m_1_challengeUse.gameObject.SetActive(false);
            m_1_buttonSpectator.gameObject.SetActive(false);
            m_1_buttonQuit.gameObject.SetActive(false);
            m_1_buttonAgain.gameObject.SetActive(false);

            m_2_buttonSpectator.gameObject.SetActive(false);
            m_2_buttonQuit.gameObject.SetActive(false);
            m_2_roomTopScore.gameObject.SetActive(false);
            m_2_roomTopScoreLabel.gameObject.SetActive(false);
            m_2_timeLess2.gameObject.SetActive(false);
            m_3_buttonQuit.gameObject.SetActive(true);
            m_3_buttonSpectator.gameObject.SetActive(true);
            m_3_canChallengeNum.gameObject.SetActive(true);
            m_3_canChallengeNumLabel.gameObject.SetActive(true);
            m_3_roomTopScore.gameObject.SetActive(true);
            m_3_roomTopScoreLabel.gameObject.SetActive(true);
            m_3_timeLess2.gameObject.SetActive(true);
            UIEventListener.Get(m_3_buttonSpectator.gameObject).onClick = OnSpectors;
            UIEventListener.Get(m_3_buttonQuit.gameObject).onClick = OnQuitRoom;
            
        m_3_roomTopScore.GetComponent<UILabel>().text = Singleton<GrandPrixMgr>.Instance().RoomTopScore.ToString();
        Debuger.Log("时间不足消息是否咋观察者模式" + m_isOnSpector);
        
        }
   
   
    #endregion

    /// <summary>
    /// Runs on every deactivation, including those in OnQuitRoom and in OnTimeAgain's callback. It
    /// clears IsOver, hides the panels and empties the pool, and any exception thrown here is
    /// swallowed.
    /// </summary>
    void OnDisable()
    {
        try
        {
            Singleton<GrandPrixMgr>.Instance().IsOver = false;
            ReSetGameObject();
            mPool.DestoryAll();
        }
        catch { }
    }
    /// <summary>
    /// Clears every end flag each time the view is enabled, so a caller must set its flag after the
    /// view is active and before calling InitView.
    /// </summary>
    void OnEnable()
    {
        m_isChipUseUp = false;
        m_isOnSpector = false;
        m_isTimeNotEnough = false;
        isTimeUp = false;
    }

    /// <summary>
    /// Hides only the overlay and the two top panels. The layout groups inside keep their state
    /// until the next Init call sets them again.
    /// </summary>
    void ReSetGameObject()
    {
     m_mengHui.gameObject.SetActive(false);
     m_timeUseUp.gameObject.SetActive(false);
     m_chipsUseUp.gameObject.SetActive(false);
    }
}
