/*
 * Shows a ranking window with five tabs, fetching each tab's list from RankMgr and drawing it from
 * pooled row objects. Buttons 1, 2 and 5 use the award-pool layout, with top-three panels, last
 * week's champion, a ten-digit pool counter and a countdown. Buttons 3 and 4 use the plain list
 * with a simpler champion block. Awake binds the NGUI fields before building the pools and click
 * handlers, and OnEnable then forces the first tab to load. m_centerButton records the current
 * tab, and Update and RefreshCaiJinPool keep counting and storing values for every pool but redraw
 * only the selected one.
 */
using UnityEngine;
using static Utils;
using System.Collections.Generic;
using System;
using SimpleJson;
using FrameWork;



public class Ranking : MonoBehaviour {

    /// <summary>
    /// Each pool clones its own template transform, passed in Awake: pool-layout rows, plain rows,
    /// last-week award entries and description entries. Every refill starts with DestoryAll, so
    /// rows from an earlier tab do not stack up.
    /// </summary>
    SimplePool<RankingItemObj_CaiJin> m_pool_HasCanJin;
    SimplePool<RankingItemObj> m_pool_NoCanJin;
    SimplePool<Transform> m_rankAwardPool;
    SimplePool<RankDes> m_pool_RankDes;


    /// <summary>
    /// 窗体名字
    /// </summary>
    /// <param name="s">S.</param>

    public void SetRankingName(string s) {
        m_RankTitle.text = s;
    }    

    

    #region NGUI Field

    /// <summary>
    /// These fields are read through their NguiBufField indices by the DeSerilize call in Awake, so
    /// they are unset before Awake runs and every later method depends on that order.
    /// </summary>
    [NguiBufField(0)]
    Transform m_RankConent_HasCanJin;

    [NguiBufField(1)]
    Transform m_RankConent_NoCanJin;

    
    [NguiBufField(2)]
    UIScrollView m_ScrollView_HasCanJin;
    [NguiBufField(3)]
    UIScrollView m_ScrollView_NoCanJin;

    [NguiBufField(4)]
    Transform m_Grid_HasCanJin;
    [NguiBufField(5)]
    Transform m_Grid_NoCanJin;
    
    [NguiBufField(6)]
    UILabel m_Title_HasCanJin;
    [NguiBufField(7)]
    UILabel m_Title_NoCanJin;   
             

    [NguiBufField(8)]
    UIToggle m_Button1;
    [NguiBufField(9)]
    UIToggle m_Button2;   
    [NguiBufField(10)]
    UIToggle m_Button3;   
    [NguiBufField(11)]
    UIToggle m_Button4;
    [NguiBufField(12)]
    UIToggle m_Button5;



    [NguiBufField(13)]
    Transform m_rankAwardItem;    
    [NguiBufField(16)]
    Transform m_DesButton;    


    [NguiBufField(19)]
    Transform m_singleRankItem;
    [NguiBufField(20)]
    Transform m_Des;
    [NguiBufField(21)]
    Transform m_lastWeekSelfRank;
    [NguiBufField(22)]
    UILabel m_RankTitle;
    [NguiBufField(23)]
    Transform m_cancel;
    [NguiBufField(24)]
    Transform m_canjinLabel;
    [NguiBufField(25)]
    Transform m_Time;
    [NguiBufField(26)]
    Transform m_Last_Week_First_Has;
    [NguiBufField(27)]
    Transform m_Last_Week_First_No;



    [NguiBufField(28, 17, 18)]
    UIRankTitleItem[] m_luxuryPanel;
    [NguiBufField(29)]
    UISprite m_LastWeekPlayerIcon;
    [NguiBufField(30)]
    Transform m_CaiJinAward;
    [NguiBufField(31)]
    Transform m_singleRankItem_CaiJin;

    [NguiBufField(32)]
    UISprite m_LastWeekKuang;
    [NguiBufField(33)]
    UILabel m_LastWeekVipLevel;
    [NguiBufField(34)]
    UILabel m_LastWeekName;
    [NguiBufField(35)]
    UILabel m_LastWeekTitle;
    [NguiBufField(36)]
    UILabel m_LastWeekAward;
    [NguiBufField(37)]
    UILabel m_LastWeekNum;

    [NguiBufField(38)]
    Transform m_RankDes;
    [NguiBufField(39)]
    Transform m_RankDesGird;

    [NguiBufField(40)]
    UISprite m_AchievePicture_hasCaiJin;
    [NguiBufField(41)]
    UILabel m_LastWeekPrecent;

    //无奖池
    [NguiBufField(42)]
    UISprite m_LastWeekPalyerIcon_NoCaiJin;
    [NguiBufField(43)]
    UISprite m_LastWeekAchieveKuang_NoCaiJin;
    [NguiBufField(44)]
    UILabel m_NoChampion;
    [NguiBufField(45)]
    Transform m_Show;
    #endregion



    #region Unity Framework - MonoBehavior
    void Awake() {

        // Must run first, because the pool constructors and click registrations below all read
        // fields that this call fills.
        NguiBuf.Instance.DeSerilize(this, gameObject);

        m_pool_HasCanJin = new SimplePool<RankingItemObj_CaiJin>(m_singleRankItem_CaiJin);
        m_pool_NoCanJin = new SimplePool<RankingItemObj>(m_singleRankItem);
        m_rankAwardPool = new SimplePool<Transform>(m_rankAwardItem);
        m_pool_RankDes = new SimplePool<RankDes>(m_RankDes);

        Utils.OnClick(m_cancel, OnCancel,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Button1.transform, Button_1_OnClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Button2.transform, Button_2_OnClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Button3.transform, Button_3_OnClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Button4.transform, Button_4_OnClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Button5.transform, Button_5_OnClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_DesButton, OpenDescribe, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // The description button is hidden when Define.LAUGUAGEFILE equals the compared value.
        Utils.SetActive(m_DesButton, Define.LAUGUAGEFILE != "Language_xj");
        // RefreshCaiJinPool receives pool totals through the UI message system from Awake onward,
        // not only while the panel is visible.
        Utils.Register(FrameWork.UIGameMsgType.UINotify_RefreshCaiJinPool, this, RefreshCaiJinPool);

    }

    void OnEnable() {
        // Registers the back handler so that a back event hides this panel in the same way as the
        // cancel button.
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform,Ranking_BackMessageEvent);
        m_Button1.value = true;
        // Resetting to 0 is needed because Button_1_OnClick returns early when m_centerButton is
        // already 1; without it, reopening the panel would skip the data request.
        m_centerButton = 0;
        m_lastWeekSelfRank.gameObject.SetActive(false);

        Button_1_OnClick(null);
    }

    // 刷新彩金池以及倒计时
    private int m_byjyCaiJinTime = 0;
    /// <summary>
    /// Seconds left on each pool's countdown, set from remainTime in GerRankValue; a value of 0
    /// stops that pool's countdown in Update.
    /// </summary>
    private int m_jjdrCaiJinTime = 0;
    private int m_jndfCaiJinTime = 0;
    /// <summary>
    /// Current pool totals for each pool tab, written by GerRankValue and, for the first two, also
    /// by RefreshCaiJinPool.
    /// </summary>
    private ulong m_BYJY_caiJinZongLiang;
    private ulong m_JJDR_caiJinZongLiang;
    private ulong m_JNDF_CaiJinZongLiang;

    /// <summary>
    /// Values 1 to 5 name the tab buttons, and 0 after OnEnable means none is selected yet. Button
    /// 5 stores 5 although it loads RANKBUTTON6, so Update checks 5 for that timer.
    /// </summary>
    private int m_centerButton = 1;
    /// <summary>
    /// Per-pool accumulators that hold the part of a second left before the next decrement of the
    /// matching countdown.
    /// </summary>
    private float m_byjyPerSecond = 1f;
    private float m_jjdrPerSecond = 1f;
    private float m_jndfPerSecond = 1f;
    void Update() {
        // 捕鱼精英            
        if (m_byjyCaiJinTime > 0) {
            // The accumulator drains by deltaTime, and the second is counted only on the frame
            // after it drops below zero, when it also resets to 1. Example with deltaTime 0.4: 1 →
            // 0.6 → 0.2 → -0.2, and the next frame decrements the time. Timers of unselected tabs
            // keep running; only ShowTime is gated by the tab.
            if (m_byjyPerSecond >= 0) {
                m_byjyPerSecond = m_byjyPerSecond - Time.deltaTime * 1f;
            } else {
                m_byjyPerSecond = 1f;
                m_byjyCaiJinTime -= 1;
                if (m_centerButton == 1) { // 当前选择按钮才显示
                    ShowTime(m_byjyCaiJinTime);
                }
            }
        }

        // 竞技达人
        if (m_jjdrCaiJinTime > 0) {
            if (m_jjdrPerSecond >= 0) {
                m_jjdrPerSecond -= Time.deltaTime * 1f;
            } else {
                m_jjdrPerSecond = 1f;
                m_jjdrCaiJinTime -= 1;
                if (m_centerButton == 2) { // 当前选择按钮才显示
                    ShowTime(m_jjdrCaiJinTime);
                }
            }
        }

        // 技能达人
        if (m_jndfCaiJinTime > 0) {
            if (m_jndfPerSecond >= 0) {
                m_jndfPerSecond -= Time.deltaTime * 1f;
            } else {
                m_jndfPerSecond = 1f;
                m_jndfCaiJinTime -= 1;
                if (m_centerButton == 5) { // 当前选择按钮才显示
                    ShowTime(m_jndfCaiJinTime);
                }
            }
        }
    }
    #endregion

    void OnCancel(object obj) {
        // Turns toggle 1 back on so the highlight matches the tab that OnEnable loads next time.
        m_Button1.value = true;
        gameObject.SetActive(false);
    }
    void Button_1_OnClick(object obj) {
        // Clicking the tab that is already current does nothing, so there is no repeated request
        // or analytics event.
        if (m_centerButton == 1) {
            return;
        }
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("排行榜之【捕鱼精英榜】");
        // Passing true selects the pool layout in GerRankValue, while buttons 3 and 4 rely on the
        // default false.
        GetRankValue(EN_RANKLSITTYPE.RANKBUTTON1, true);
        m_centerButton = 1;
    }
    void Button_2_OnClick(object obj) {
        if (m_centerButton == 2) {
            return;
        }
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("排行榜之【竞技达人榜】");
        GetRankValue(EN_RANKLSITTYPE.RANKBUTTON2, true);
        m_centerButton = 2;
    }
    void Button_3_OnClick(object obj) {
        if (m_centerButton == 3) {
            return;
        }
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("排行榜之【财富排行榜】");
        GetRankValue(EN_RANKLSITTYPE.RANKBUTTON3);
        m_centerButton = 3;
    }
    void Button_4_OnClick(object obj) {
        if (m_centerButton == 4) {
            return;
        }
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("排行榜之【等级排行榜】");
        GetRankValue(EN_RANKLSITTYPE.RANKBUTTON4);
        m_centerButton = 4;
    }

    void Button_5_OnClick(object obj) {
        if (m_centerButton == 5) {
            return;
        }
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("排行榜之【技能得分榜】");
        GetRankValue(EN_RANKLSITTYPE.RANKBUTTON6, true);
        m_centerButton = 5;
    }

    #region Get Ranking Value
    /// <summary>
    /// Gets the rank value.
    /// </summary>
    /// <param name="rankType">Rank type.</param>
    void GetRankValue(EN_RANKLSITTYPE rankType, bool hasCanJin = false) {
        // The lambda carries rankType and hasCanJin through to GerRankValue, because the response
        // alone does not choose the layout.
        Singleton<RankMgr>.Instance().getRankListInfo(rankType, (res) => { GerRankValue(res, rankType, hasCanJin); }, false);
    }

    void GerRankValue(requestRank rankMsg, EN_RANKLSITTYPE rankType, bool hasCanJin, bool refresh = false) {
        // Rows and the champion come from RankMgr's Data for rankType. rankMsg supplies only self
        // rank and value, pool values, remaining time and the message fields.
        if (hasCanJin) {
            Utils.SetActive(m_RankConent_HasCanJin, true);
            Utils.SetActive(m_RankConent_NoCanJin, false);

            // The title is the second entry stored for this type in RankDicInfo.
            m_Title_HasCanJin.text = Singleton<RankMgr>.Instance().RankDicInfo[rankType][1];

            // 排行信息
            WrapInit_Clone(m_Grid_HasCanJin.transform, Singleton<RankMgr>.Instance().Data[rankType].rankItems,
                                          (int)rankType, m_pool_HasCanJin, rankMsg.awardPoolValue,
                                           rankMsg.selfRank, (long)rankMsg.selfValue);
            m_ScrollView_HasCanJin.ResetPosition();

            // 上周冠军信息
            LastWeekWrapInit(Singleton<RankMgr>.Instance().Data[rankType].lastWeekChampion, (int)rankType, rankMsg.lastWeekPoolValue);

            // 彩金池数目及倒计时
            if (rankType == EN_RANKLSITTYPE.RANKBUTTON1) {
                // Only these three types own a timer and a total. The matching field takes
                // remainTime, so Update starts counting from it.
                m_byjyCaiJinTime = rankMsg.remainTime;
                m_BYJY_caiJinZongLiang = rankMsg.awardPoolValue;
                ShowCaiJin(m_BYJY_caiJinZongLiang);
            } else if (rankType == EN_RANKLSITTYPE.RANKBUTTON2) {
                m_jjdrCaiJinTime = rankMsg.remainTime;
                m_JJDR_caiJinZongLiang = rankMsg.awardPoolValue;
                ShowCaiJin(m_JJDR_caiJinZongLiang);
            } else if (rankType == EN_RANKLSITTYPE.RANKBUTTON6) {
                m_jndfCaiJinTime = rankMsg.remainTime;
                m_JNDF_CaiJinZongLiang = rankMsg.awardPoolValue;
                ShowCaiJin(m_JNDF_CaiJinZongLiang);
            }

            // 上周排行奖励
            CaiJinLastWeekRank(Singleton<RankMgr>.Instance().Data[rankType].lastWeekChampion, rankMsg.lastWeekPoolValue, rankType);

            // 彩金奖励列表
            int m_getAwardStatus = Convert.ToInt32(rankMsg.message["getAwardStatus"]);
            // A status of 0 opens the last-week popup with the player's own results. Any other
            // value leaves the popup hidden, as OnEnable set it.
            if (m_getAwardStatus == 0) { // 表示未领取
                Debuger.Log("奖励领取");
                SelfLastWeekRank((rankMsg.message["selfLastWeekRank"] as List<object>));
            }
        } else {
            // Plain layout: the champion block here shows only name, face icon and achievement
            // title, with no pool numbers.
            Utils.SetActive(m_RankConent_HasCanJin, false);
            Utils.SetActive(m_RankConent_NoCanJin, true);

            m_Title_NoCanJin.text = Singleton<RankMgr>.Instance().RankDicInfo[rankType][1];
            WrapInit(m_Grid_NoCanJin.transform, Singleton<RankMgr>.Instance().Data[rankType].rankItems,
                                          (int)rankType, m_pool_NoCanJin, rankMsg.selfRank, (long)rankMsg.selfValue);
            m_ScrollView_NoCanJin.ResetPosition();

            RankItem lastWeekMessage = Singleton<RankMgr>.Instance().Data[rankType].lastWeekChampion;
            RankTemplate rankingTableMessage = TemplateMgr<RankTemplateMgr, RankTemplate>.Dic[(int)rankType];

            m_Last_Week_First_No.FindChild("Name").GetComponent<UILabel>().text = lastWeekMessage.Name;
            m_LastWeekPalyerIcon_NoCaiJin.spriteName = Utils.GetFaceId(lastWeekMessage.Icon);

            // The rank template's AwardTitleName selects the achievement. With no match, the title
            // is blanked and the separator line hidden.
            AchieveTemplate achieveTable = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[rankingTableMessage.AwardTitleName];
            if (achieveTable == null) {
                m_Last_Week_First_No.FindChild("Title").GetComponent<UILabel>().text = string.Empty;
                Utils.SetActive(m_Last_Week_First_No.FindChild("Line"), false);
            } else {
                m_Last_Week_First_No.FindChild("Title").GetComponent<UILabel>().text = String.Format(Localization.Get("TEXT_RANK_11"),achieveTable.Name);
                Utils.SetActive(m_Last_Week_First_No.FindChild("Line"), true);
                m_LastWeekAchieveKuang_NoCaiJin.spriteName = achieveTable.FaceIcon;
            }
        }
    }
    #endregion

    #region Desscribe
    /// <summary>
    /// Opens the describe.
    /// </summary>
    /// <param name="obj">Object.</param>
    void OpenDescribe(object obj) {
        // Turning toggle 1 on here lines the highlight up with DesCancel, which reloads tab 1 when
        // the description closes.
        m_Button1.value = true;
        m_Des.gameObject.SetActive(true);
        Transform CanCel = m_Des.FindChild("Cancel");
        UIEventListener.Get(CanCel.gameObject).onClick = DesCancel;

        OpenRankDescribe(string.Empty);
    }
    void OpenRankDescribe(object obj) {

        int i = 0;
        // Entries are stacked down from y 0, each moved by the previous entry's Height plus 10.
        // Example: heights 100 and 80 place the first at 0, the second at -110 and a third at
        // -200.
        m_pool_RankDes.DestoryAll();
        List<RankTemplate> rankDesignTable = TemplateMgr<RankTemplateMgr, RankTemplate>.Dic.GetTotalDic;
        foreach (RankTemplate item in rankDesignTable) {
            RankDes rankDes = m_pool_RankDes.Create(item.TemplateID.ToString(), m_RankDesGird, new Vector3(0, i, 0));
            rankDes.setRankDesInfo(item.TemplateID);
            i -= rankDes.Height + 10;
        }
        m_RankDesGird.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    void DesCancel(object obj) {
        m_Des.gameObject.SetActive(false);
        // Reloads tab 1 only when another tab is current, because Button_1_OnClick returns early
        // when m_centerButton is 1.
        Button_1_OnClick(string.Empty);
    }
    #endregion

    //Last Week Self Rank
    void SelfLastWeekRank(List<object> m_lastWeekAwardList) {
        // Assigning onClick replaces the handler, so repeated calls do not add more handlers.
        UIEventListener.Get(m_lastWeekSelfRank.FindChild("Ensure_Button").gameObject).onClick = CloseLastWeekRank;
        m_rankAwardPool.DestoryAll();
        m_lastWeekSelfRank.gameObject.SetActive(true);
        UIGrid uiGrid = m_lastWeekSelfRank.FindChild("Grid").GetComponent<UIGrid>();
        foreach (object item in m_lastWeekAwardList) {
            JsonObject jsonData = (JsonObject)item;
            // Entries whose rankListId is missing (read as -1) or unknown to the rank templates
            // are skipped, so the grid can show fewer entries than the list holds.
            int rankID = Utils.GetInt(jsonData, "rankListId", -1);
            if (TemplateMgr<RankTemplateMgr, RankTemplate>.Dic.CheckID(rankID)) {
                // Items are keyed by rank id. Rank and gain are read as text, and a missing key
                // shows an empty string.
                Transform singleItem = m_rankAwardPool.Create(rankID.ToString(), uiGrid.transform);
                RankTemplate rankTable = TemplateMgr<RankTemplateMgr, RankTemplate>.Dic[rankID];
                singleItem.FindChild("RankName").GetComponent<UILabel>().text = rankTable.RankName;
                singleItem.FindChild("PaiMing").GetComponent<UILabel>().text = String.Format(Localization.Get("TEXT_RANK_12"), Utils.GetString(jsonData, "rank", String.Empty));
                singleItem.FindChild("CaiJinNum").GetComponent<UILabel>().text = Utils.GetString(jsonData, "gainFromAwardPool", String.Empty);
            }
        }
        // Reposition lays out the new items, because Create is given no position here.
        uiGrid.Reposition();
    }
    void CloseLastWeekRank(object obj) {
        m_lastWeekSelfRank.gameObject.SetActive(false);
    }

    //显示倒计时
    void ShowTime(int time) {
        // A negative time or a hidden m_Time leaves the labels unchanged.
        if (time < 0) {
            return;
        }
        if (m_Time.gameObject.activeSelf == false) {
            return;
        }
        // Days use one label and may show several digits. Hours, minutes and seconds are split
        // into tens ("/2") and units ("/1"). Example: 90061 seconds is 1 day, 1 hour, 1 minute and
        // 1 second, giving Tian/1 "1", Shi/2 "0" and Shi/1 "1", and the same for minutes and
        // seconds.
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);
        m_Time.FindChild("Tian/1").GetComponent<UILabel>().text = timeSpan.Days.ToString();
        m_Time.FindChild("Shi/2").GetComponent<UILabel>().text = (timeSpan.Hours / 10).ToString();
        m_Time.FindChild("Shi/1").GetComponent<UILabel>().text = (timeSpan.Hours % 10).ToString();
        m_Time.FindChild("Fen/2").GetComponent<UILabel>().text = (timeSpan.Minutes / 10).ToString();
        m_Time.FindChild("Fen/1").GetComponent<UILabel>().text = (timeSpan.Minutes % 10).ToString();
        m_Time.FindChild("Miao/2").GetComponent<UILabel>().text = (timeSpan.Seconds / 10).ToString();
        m_Time.FindChild("Miao/1").GetComponent<UILabel>().text = (timeSpan.Seconds % 10).ToString();
    }

    /// <summary>
    /// 显示彩金池数额
    /// </summary>
    /// <param name="caiJinNum">Cai jin number.</param>
    void ShowCaiJin(ulong caiJinNum) {
        // D10 pads to ten digits, and child i takes the character i places from the right, so
        // child "1" holds the units digit. Example: 12345 gives "0000012345"; child 1 shows 5,
        // child 5 shows 1 and children 6 to 10 show 0.
        string jmsg = String.Format("{0:D10}", caiJinNum);
        for (int i = 1; i <= 10; i++) {
            m_canjinLabel.FindChild(i.ToString()).FindChild("Number").GetComponent<UILabel>().text = jmsg[10 - i].ToString();
        }
    }

    //彩池排行榜上周排行榜
    void CaiJinLastWeekRank(RankItem jMsg, ulong poolNumber, EN_RANKLSITTYPE rankType) {
        // AwardRate["1-1"] from the pool template is the champion's share. It is shown as a
        // percent and applied to poolNumber, then floored. Example: a rate of 0.3 and a pool of
        // 1000000 show 30 and the normalized form of 300000.
        CaiJinTemplate jTable = TemplateMgr<CaiJinTemplateMgr, CaiJinTemplate>.Dic[(int)rankType];
        // 修改上周玩家名称
        m_Last_Week_First_Has.FindChild("Name").GetComponent<UILabel>().text = String.Format(Localization.Get("TEXT_RANK_13"), jMsg.Name);
        // 修改上周彩金
        m_Last_Week_First_Has.FindChild("CaiJin").GetComponent<UILabel>().text = String.Format(Localization.Get("TEXT_RANK_14"), jTable.AwardRate["1-1"] * 100, Utils.NumberNormalize(Mathf.FloorToInt(poolNumber * jTable.AwardRate["1-1"])));

        // 称号
        RankTemplate rankingTableMessage = TemplateMgr<RankTemplateMgr, RankTemplate>.Dic[(int)rankType];
        // The same AwardTitleName lookup as the plain layout's champion block, used here for the
        // ChengHao label.
        AchieveTemplate achieveTable = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[rankingTableMessage.AwardTitleName];
        if (achieveTable != null) {
            m_Last_Week_First_Has.FindChild("ChengHao").GetComponent<UILabel>().text = String.Format(Localization.Get("TEXT_RANK_15"), achieveTable.Name);
        } else {
            m_Last_Week_First_Has.FindChild("ChengHao").GetComponent<UILabel>().text = "TEXT_RANK_16";
        }
    }

    #region UI Update
    /// <summary>
    /// Reads only the two keys shown, and a key absent from the message leaves its stored total
    /// unchanged. A total for an unselected tab is stored without redrawing, and GerRankValue
    /// replaces it when that tab loads.
    /// </summary>
    void RefreshCaiJinPool(object msg) {
        JsonObject tempJson = (JsonObject)msg;
        if (tempJson.ContainsKey("goalRankAwardPool")) {
            m_BYJY_caiJinZongLiang = Utils.GetULong(tempJson, "goalRankAwardPool", 0);
            if (m_centerButton == 1) {
                ShowCaiJin(m_BYJY_caiJinZongLiang);
            }
        }
        if (tempJson.ContainsKey("medalRankAwardPool")) {
            m_JJDR_caiJinZongLiang = Utils.GetULong(tempJson, "medalRankAwardPool", 0);
            if (m_centerButton == 2) {
                ShowCaiJin(m_JJDR_caiJinZongLiang);
            }
        }
    }
    
    /// <summary>
    /// Called through BackEventMgr for the handler pushed in OnEnable, and does the same as
    /// OnCancel.
    /// </summary>
    void Ranking_BackMessageEvent(object ob) {
        m_Button1.value = true;
        gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 主界面（没有奖池）
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="rankList">Rank list.</param>
    /// <param name="type">Type.</param>
    void WrapInit(Transform parent, List<RankItem> rankList, int type, SimplePool<RankingItemObj> pools, int selfRank, long selfValue) {

        //destroy
        pools.DestoryAll();

        //第一个显示是自己
        Player player = Singleton<GameMgr>.Instance().Self;
        // The self row sits at y 0 and takes selfRank - 1, the same 0-based index scale the list
        // rows use with i. Its final true marks it as the player's row, while list rows pass
        // false.
        var tempMy = pools.Create("myself", parent, new Vector3(0, 0, 0));
        tempMy.SetItemInfo(selfRank - 1, new RankItem(player.Icon, player.NickName, player.VIP, selfValue, player.Title ), type, true);

        for (int i = 0; i < rankList.Count; ++i) {
            // Rows step down by 66 below the self row, so row i sits at (-i - 1) * 66: row 0 at
            // -66 and row 2 at -198.
            var item = pools.Create(i.ToString(), parent, new Vector3(0, (-i - 1) * 66, 0));
            item.SetItemInfo(i, rankList[i], type, false);
        }

        // parent.parent must hold the UIScrollView, so the grid has to stay a direct child of the
        // scroll view object.
        parent.parent.GetComponent<UIScrollView>().ResetPosition();

    }
    //主界面（有奖池,有精英）
    void WrapInit_Clone(Transform parent, List<RankItem> rankList, int type, SimplePool<RankingItemObj_CaiJin> pools, ulong m_awardPoolValue, int selfRank, long selfValue) {

        //destroy
        pools.DestoryAll();

        // Panels appear only for ranks that exist. With 2 entries, panels 0 and 1 are active and
        // panel 2 is hidden.
        m_luxuryPanel[0].CheckActive(rankList.Count > 0);
        m_luxuryPanel[1].CheckActive(rankList.Count > 1);
        m_luxuryPanel[2].CheckActive(rankList.Count > 2);

        //第一个显示是自己
        Player player = Singleton<GameMgr>.Instance().Self;
        // The self row is built the same way as in WrapInit, but also gets the pool value.
        var tempMy = pools.Create("myself", parent, new Vector3(0, 0, 0));
        tempMy.SetItemInfo(selfRank - 1, new RankItem(player.Icon, player.NickName, player.VIP, selfValue, player.Title), type, m_awardPoolValue, true);

        for (int i = 0; i < rankList.Count; ++i) {
            var item = pools.Create(i.ToString(), parent, new Vector3(0, (-i - 1) * 66, 0));
            item.SetItemInfo(i, rankList[i], type, m_awardPoolValue, false);

            // Limits Init to the three panels, matching the CheckActive calls above.
            if (i <= 2) {
                m_luxuryPanel[i].Init(i, rankList[i], type, m_awardPoolValue);
            }
        }

        parent.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    //上周冠军
    void LastWeekWrapInit(RankItem rankItem, int type, ulong m_lastWeekPoolValue) {

        // Can Jin

        AchieveTemplate templateMessage = TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[rankItem.Title];
        // When no achievement matches the champion's Title, the frame and picture are hidden and
        // m_LastWeekTitle keeps its earlier text.
        if (templateMessage == null) {
            Utils.SetActive(m_LastWeekKuang, false);
            Utils.SetActive(m_AchievePicture_hasCaiJin, false);
        } else {
            Utils.SetActive(m_LastWeekKuang, true);
            m_LastWeekKuang.spriteName = templateMessage.FaceIcon;
            m_LastWeekTitle.text = templateMessage.Name;

            Utils.SetActive(m_AchievePicture_hasCaiJin, true);
            m_AchievePicture_hasCaiJin.spriteName = templateMessage.iconName;
        }
        CaiJinTemplate templateMessage2 = TemplateMgr<CaiJinTemplateMgr, CaiJinTemplate>.Dic[type];
        m_LastWeekPlayerIcon.spriteName = Utils.GetFaceId(rankItem.Icon);
        m_LastWeekVipLevel.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), rankItem.Vip);
        m_LastWeekName.text = rankItem.Name;
        // Uses the same champion share as CaiJinLastWeekRank: pool times AwardRate["1-1"],
        // floored. The percent label is rate * 100 with leading spaces and "%".
        m_LastWeekAward.text = Utils.NumberNormalize(Mathf.FloorToInt(m_lastWeekPoolValue * templateMessage2.AwardRate["1-1"]));
        m_LastWeekPrecent.text = "   " + templateMessage2.AwardRate["1-1"] * 100 + "%";
        m_LastWeekNum.text = Utils.NumberNormalize(rankItem.ItemNum);

        // Exactly one of m_Show and m_NoChampion is visible: m_NoChampion when the champion's name
        // equals the localized TEXT_RANK_17 text, and m_Show otherwise.
        Utils.SetActive(m_Show, rankItem.Name != Localization.Get("TEXT_RANK_17"));
        Utils.SetActive(m_NoChampion, rankItem.Name == Localization.Get("TEXT_RANK_17"));
    }
}
