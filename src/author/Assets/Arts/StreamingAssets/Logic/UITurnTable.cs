/*
 * Runs the daily prize wheel. It shows today's and tomorrow's award pages and a list of big
 * prizes, and spins the wheel to the slot the server returns. When the spin ends it shows the
 * award. A ticker scrolls recent winners, fetched from the server, one row at a time. The daily
 * allowance and spins used come from the player's data. Most actions are refused while the
 * rotation tween runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class UITurnTable : UIActionBase {

    #region GUIOBJ
    [NguiBufField(0)]
    TweenRotation m_RotateTween;//转盘旋转动画;
    [NguiBufField(1)]
    Transform m_TodaycenterButton;//今天转盘中间按钮;
    [NguiBufField(2)]
    UILabel m_TodayLabel;//转盘标签;
    [NguiBufField(3)]
    UILabel m_Todaytimes;//剩余次数;
    [NguiBufField(4)]
    Transform m_BackButton;//返回按钮;
    [NguiBufField(5)]
    Transform m_WinnersGrid;//中奖信息网格;
    [NguiBufField(6)]
    Transform m_TodayAwardGrid;//今天奖励网格
    [NguiBufField(7)]
    Transform m_TodayButton;//跳转今天按钮
    [NguiBufField(8)]
    Transform m_TomorrowButton;//跳转未来按钮
    [NguiBufField(9)]
    Transform m_TableToday;//今日转盘面板
    [NguiBufField(10)]
    Transform m_TableTomorrow;//未来转盘面板
    [NguiBufField(11)]
    Transform m_TomorrowCenterButton;//未来转盘中间按钮
    [NguiBufField(12)]
    UILabel m_TodayfullTime;//今天满次次数
    [NguiBufField(13)]
    UILabel m_TomorrowLabel;//明天转盘标签
    [NguiBufField(14)]
    Transform m_TomorrowAward;//明天转盘奖品
    [NguiBufField(15)]
    UIGrid m_BigAwardsGrid;
    [NguiBufField(16)]
    TweenAlpha m_TodayAwards;
    [NguiBufField(17)]
    TweenAlpha m_TomorrowAwards;
    [NguiBufField(18)]
    UILabel m_TomorrowTimes;//明日剩余次数;
    [NguiBufField(19)]
    UILabel m_BigLabel;
    [NguiBufField(20)]
    UILabel m_TomorrowFullTime;//明天满次数
    [NguiBufField(21)]
    Transform m_TodayBG;
    [NguiBufField(22)]
    Transform m_TomorrowBG;
    [NguiBufField(23)]
    Transform m_DayButton;//领取7天奖励按钮

    #endregion

    #region Variable
    //本地变量
    int leftRotateTimes = 10;//转动次数
    /// <summary>
    /// Spins used today, taken as UserPanTimes minus 1.
    /// </summary>
    int RotateTimes;//已旋转次数
    int m_today;//今天第几天
    TurnTableCode m_code;
    /// <summary>
    /// Zero-based slot index from the server, later used to pick the award.
    /// </summary>
    int m_index;
    TweenScale m_TS;

    //转盘数据
    List<TweenPosition> TPList = new List<TweenPosition>();//中奖信息动画列表
    List<UILabel> LBList = new List<UILabel>();//中奖信息显示表格
    /// <summary>
    /// Winners not yet shown. Each row that finishes scrolling moves its entry into PWDRecord, so
    /// the ticker can loop over already shown names.
    /// </summary>
    Queue<PrizeWinnerData> PWDList = new Queue<PrizeWinnerData>();
    Queue<PrizeWinnerData> PWDRecord = new Queue<PrizeWinnerData>();
    //转盘数据
    List<UIItemIcon> TodayAward = new List<UIItemIcon>();
    List<UIItemIcon> TomorowAward = new List<UIItemIcon>();
    List<UIItemIcon> BigAwardItem = new List<UIItemIcon>();
    #endregion

    void Awake() {
        // This fills every NguiBufField-tagged field by its index. It must run before any of them
        // is used below.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        //初始化本地数据
        Utils.OnClick(m_TodaycenterButton, Rotate, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_BackButton, Cancel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // GetChild must run before GetData, because InitTableData writes into the award icon lists
        // that GetChild builds.
        GetChild();
        GetData();

        foreach (TweenPosition obj in TPList) {
            Utils.SetActive(obj, false);
        }
        // The end of each spin triggers GetAward.
        m_RotateTween.AddOnFinished(GetAward);
        Utils.OnClick(m_TodayButton, TurnPageToday, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_TomorrowButton, TurnPageTomorrow, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void OnEnable() {
        base.OnEnable();
        Init();
        GetData();
        // Resets the wheel to zero on each open, so PlayRotate's modulo starts from a clean angle.
        m_RotateTween.from = Vector3.zero;
        m_RotateTween.value = Quaternion.identity;
    }

    #region PlayerData

    float checkTime;
    void Update() {
        checkTime += Time.deltaTime;
        // Time builds up across frames, so one ticker row starts about every 0.8 seconds.
        if (checkTime >= 0.8f) {
            checkTime = 0;
            PrizeWinnerShow();
        }
    }
    #endregion

    #region Init
    public void Init() {
        // Login days are counted from 0, so the first day is 1. This value selects the wheel
        // template.
        m_today = Singleton<GameMgr>.Instance().Self.LoginDays + 1;
        if (Singleton<GameMgr>.Instance().Self.VIP > 0) {
            leftRotateTimes = 2;
        }
        else {
            leftRotateTimes = 1;
        }
        // For example, a VIP player with UserPanTimes 2 has RotateTimes 1, and the label shows 2 -
        // 1 = 1 spin left.
        RotateTimes = Singleton<GameMgr>.Instance().Self.UserPanTimes - 1;
        m_Todaytimes.text = (leftRotateTimes - RotateTimes).ToString();
        m_TomorrowTimes.text = "0";
        m_TomorrowFullTime.text = leftRotateTimes.ToString();
        // When spins remain, the page switches to tomorrow and then back to today, so today is
        // shown. When they are used up, the order is reversed and the view ends on tomorrow,
        // except on day 7. It also shows the seven-day button and stops the pulsing on the centre
        // button.
        if (RotateTimes < leftRotateTimes) {
            TurnPageTomorrow(null);
            TurnPageToday(null);
            Utils.SetActive(m_DayButton, false);
            m_TS.enabled = true;
        }
        else {
            TurnPageToday(null);
            if (m_today != 7) {
                TurnPageTomorrow(null);
            }
            Utils.SetActive(m_DayButton, true);
            m_TS.enabled = false;
        }
    }

    private void GetChild() {
        m_TS = m_TodaycenterButton.GetComponent<TweenScale>();

        // Each winner row gives one tween and one label at the same index, so TPList[i] and
        // LBList[i] belong to the same row.
        for (int i = 0; i < m_WinnersGrid.childCount; i++) {
            TPList.Add(m_WinnersGrid.GetChild(i).GetComponent<TweenPosition>());
            LBList.Add(m_WinnersGrid.GetChild(i).FindChild("Label").GetComponent<UILabel>());
        }

        for (int i = 0; i < m_TodayAwardGrid.childCount; i++) {
            TodayAward.Add(m_TodayAwardGrid.GetChild(i).GetChild(0).GetComponent<UIItemIcon>());
            Utils.SetActive(TodayAward[i], false);
        }

        for (int i = 0; i < m_TomorrowAward.childCount; i++) {
            TomorowAward.Add(m_TomorrowAward.GetChild(i).GetChild(0).GetComponent<UIItemIcon>());
            Utils.SetActive(TomorowAward[i], false);
        }

        for (int i = 0; i < this.m_BigAwardsGrid.transform.childCount; i++) {
            BigAwardItem.Add(this.m_BigAwardsGrid.transform.GetChild(i).GetComponent<UIItemIcon>());
            Utils.SetActive(BigAwardItem[i].transform, false);
        }
    }

    private void TurnPageToday(object obj) {
        // Page changes are ignored while the wheel turns.
        if (m_RotateTween.enabled)
            return;

        // A null sender means an internal call, and the tiny duration makes the fade effectively
        // instant. A click gets a one-second fade.
        if (obj == null) {
            m_TodayAwards.duration = 0.00001f;
        }
        else {
            m_TodayAwards.duration = 1f;
        }

        Utils.SetActive(m_TodayBG, true);
        Utils.SetActive(m_TomorrowBG, false);
        Utils.SetActive(m_TodayButton, false);
        Utils.SetActive(m_TodaycenterButton.parent, true);
        Utils.SetActive(m_TomorrowCenterButton.parent, false);
        Utils.SetActive(m_TodayAwards.transform.parent, true);
        Utils.SetActive(m_TomorrowAwards.transform.parent, false);
        m_TodayAwards.from = 0.0f;
        m_TodayAwards.to = 1.0f;
        m_TodayAwards.Replay();


        // After today's fade, the tomorrow panel is re-enabled at zero alpha. Its button is
        // offered only before day 7, since the wheel has no later day.
        m_TodayAwards.SetOnFinished(delegate() {
            Utils.SetActive(m_TomorrowAwards.transform.parent, true);
            Utils.SetActive(m_TomorrowButton, m_today < 7);
            m_TomorrowAwards.value = 0f;
        });
        BigAwardShow();
    }

    private void TurnPageTomorrow(object obj) {
        if (m_RotateTween.enabled)
            return;

        if (obj == null) {
            m_TomorrowAwards.duration = 0.00001f;
        }
        else {
            m_TomorrowAwards.duration = 1f;
        }

        Utils.SetActive(m_TodayBG, false);
        Utils.SetActive(m_TomorrowBG, true);
        Utils.SetActive(m_TomorrowButton, false);
        Utils.SetActive(m_TodaycenterButton.parent, false);
        Utils.SetActive(m_TomorrowCenterButton.parent, true);
        Utils.SetActive(m_TodayAwards.transform.parent, false);
        Utils.SetActive(m_TomorrowAwards.transform.parent, true);

        m_TomorrowAwards.from = 0.0f;
        m_TomorrowAwards.to = 1.0f;
        m_TomorrowAwards.SetOnFinished(delegate() {
            Utils.SetActive(m_TodayAwards.transform.parent, true);
            Utils.SetActive(m_TodayButton, m_today < 7);
            m_TodayAwards.value = 0f;
        });

        m_TomorrowAwards.Replay();
        BigAwardShow();
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    private void GetData() {
        MonoSingleton<Net>.Instance().Request(
            RequestPro.panRewardBigHistory, null,
            delegate(SimpleJson.JsonObject o) {

                // Both winner queues are emptied before refilling, so repeated fetches do not
                // stack duplicates.
                this.Clear();
                PanRewardBigHistory pbh = new PanRewardBigHistory(o);
                foreach (PrizeWinnerData pwd in pbh.PWDList) {
                    EnData(pwd);
                }
            }, true, true);

        InitTableData(m_today);
    }

    private void InitTableData(int day) {
        // The lookup uses m_today, not the day argument. It needs TodayAward to have at least as
        // many icons as the template has awards.
        TurnTableTemplate tta = TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>.Dic[m_today];
        if (tta != null) {
            for (int i = 0; i < tta.Award.Count; i++) {
                Utils.SetActive(TodayAward[i], true);
                TodayAward[i].Set(tta.Award[i]);
            }
        }
        m_TodayLabel.text = string.Format(Localization.Get("TEXT_TURNTABLE_003"), Utils.NumToChina(m_today));

        TurnTableTemplate tta2;
        // On day 7 the tomorrow page repeats day 7's awards and title.
        if (m_today < 7) {
            tta2 = TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>.Dic[m_today + 1];
            m_TomorrowLabel.text = string.Format(Localization.Get("TEXT_TURNTABLE_003"), Utils.NumToChina(m_today + 1));
        }
        else {
            tta2 = TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>.Dic[m_today];
            m_TomorrowLabel.text = string.Format(Localization.Get("TEXT_TURNTABLE_003"), Utils.NumToChina(m_today));
        }
        if (tta2 != null) {
            for (int i = 0; i < tta2.Award.Count; i++) {
                Utils.SetActive(TomorowAward[i], true);
                TomorowAward[i].Set(tta2.Award[i]);
            }
        }
    }

    private void Rotate(GameObject go) {
        // 动画过程中不接受响应
        if (m_RotateTween.enabled)
            return;

        // A spin request is sent only while RotateTimes is below the allowance. Otherwise a "no
        // spins left" pop appears.
        if (RotateTimes < leftRotateTimes) {
            MonoSingleton<Net>.Instance().Request(
                RequestPro.gainPanReward, null,
                delegate(SimpleJson.JsonObject o) {
                    GainPanReward gpr = new GainPanReward(o);
                    m_code = gpr.code;
                    m_index = gpr.index;
                    // The server index is zero-based, and PlayRotate expects slots counted from 1.
                    PlayRotate(gpr.index + 1);
                }, true, true);
        }
        else {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_TURNTABLE_012");
        }
    }
    #endregion

    #region 抽奖转盘
    private void PlayRotate(int index) {
        MusicMngr.Instance().Play("Sounds/UISound/047_LunPan", false);
        // Six full backward turns (-2160) plus the centre of the chosen 45-degree slot. Slot 1
        // gives -2160 + 22.5 = -2137.5, and slot 2 gives -2092.5.
        float i = -2160 + 22.5f * (2 * index - 1);
        // Starting from the current angle modulo 360 avoids a visible jump back before the spin.
        Vector3 from = new Vector3(0, 0, m_RotateTween.transform.localEulerAngles.z % 360);
        m_RotateTween.from = from;
        m_RotateTween.to = new Vector3(0, 0, i);
        m_RotateTween.Replay();
        // The count and label change as soon as the spin starts, before the award is shown.
        RotateTimes++;
        m_Todaytimes.text = (leftRotateTimes - RotateTimes).ToString();
    }

    void BigAwardShow() {
        // Template 100 holds the big-prize showcase, not a day. BigAwardItem must have at least as
        // many icons as it lists.
        TurnTableTemplate tta = TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>.Dic[100];
        if (tta != null) {
            for (int i = 0; i < tta.BigAwardShow.Count; i++) {
                Utils.SetActive(BigAwardItem[i].transform, true);
                BigAwardItem[i].Set(tta.BigAwardShow[i], true);
            }
        }
        m_BigAwardsGrid.Reposition();
    }
    #endregion

    #region 中奖玩家数据
    void GetAward() {
        if (m_code == TurnTableCode.SUCCESS) {
            TurnTableTemplate ttt = TemplateMgr<TurnTableTemplateMgr, TurnTableTemplate>.Dic[m_today];
            // The bounds check keeps a bad server index from selecting an award outside today's
            // list.
            if (ttt != null && m_index < ttt.Award.Count && m_index >= 0) {
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(ttt.Award[m_index].ItemTemplateId, ttt.Award[m_index].Num,
                () => {
                    // This runs when the award pop closes. Once the allowance is used up, the view
                    // switches to tomorrow with a non-null sender, so it fades over one second.
                    if (RotateTimes >= leftRotateTimes) {
                        Utils.SetActive(m_DayButton, true);
                        if (m_today != 7)
                            TurnPageTomorrow(0);
                        m_TS.enabled = false;
                    }
                    // The voucher pop opens only on day 1, and only for item 8201.
                    if (m_today == 1 && ttt.Award[m_index].ItemTemplateId == 8201) {
                        Singleton<UIPopsMgr>.Instance().CreateVoucherPop(UIVoucherPop.OpenType.NOVICE_LOGIN, 0, null);
                    }
                });
            }
            // The refresh message lets the hall wheel button update its "new" marker.
            Utils.Notify(UIGameMsgType.UINotify_Refresh_TurnTableButton);
        }
        else if (m_code == TurnTableCode.FAIL) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_TURNTABLE_013");
        }
    }
    #endregion

    #region kankan
    void EnData(PrizeWinnerData Pd) {
        // The check runs before adding, so the queue can hold up to 51 entries.
        if (PWDList.Count > 50)
            return;
        PWDList.Enqueue(Pd);
    }

    /// <summary>
    /// Fresh winners come first. Only when none are left does the ticker loop back through entries
    /// already shown.
    /// </summary>
    void PrizeWinnerShow() {
        if (PWDList.Count > 0) {
            PlayPosTween(PWDList);
        }
        else if (PWDRecord.Count >= 0) {
            PlayPosTween(PWDRecord);
        }
    }

    void PlayPosTween(Queue<PrizeWinnerData> pwdList) {
        for (int i = 0; i < TPList.Count; i++) {
            // Only the first idle row, whose tween is disabled, takes an entry, and at most one
            // entry is taken per call.
            if (!TPList[i].enabled && pwdList.Count > 0) {
                RePlayPosTween(TPList[i], pwdList.Dequeue(), LBList[i]);
                break;
            }
        }
    }

    void RePlayPosTween(TweenPosition Tp, PrizeWinnerData winerData, UILabel label) {
        Utils.SetActive(Tp, true);
        Tp.enabled = false;
        ItemTemplate itemT = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[winerData.itemID];
        if (itemT != null) {
            // If the item template is missing, the row keeps its previous text.
            label.text = string.Format(Localization.Get("TEXT_TURNTABLE_008"), winerData.name, itemT.Name, winerData.itemNum);
        }
        // Each row scrolls from y -40 to y 180 over five seconds.
        Tp.from = new Vector3(0, -40, 0);
        Tp.to = new Vector3(0, 180, 0);
        Tp.duration = 5;
        Tp.Replay();
        Tp.SetOnFinished(delegate() {
            // When the scroll finishes, the entry goes back into the record queue, so it can be
            // shown again later.
            PWDRecord.Enqueue(winerData);
        });
    }
    #endregion

    void Clear() {
        PWDList.Clear();
        PWDRecord.Clear();
    }

    /// <summary>
    /// 转盘界面取消按钮
    /// </summary>
    void Cancel(object obj) {
        // Closing is blocked mid-spin, so GetAward still runs against this open view.
        if (m_RotateTween.enabled)
            return;
        Clear();
        OnBackEvent(null);
    }
}
