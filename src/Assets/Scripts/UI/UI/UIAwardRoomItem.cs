/*
 * Drives one entry in a prize-match room list. Given m_prizeRoom, it fills in the name, player
 * count, entry conditions, award image and best-rank bar, then picks which action buttons and info
 * labels show from the room's Type and Status. Awake finds the child transforms and wires button
 * clicks and GameMgr messages; a caller must set m_prizeRoom before calling InitItem, which reads
 * the room's detail from RoomMgr. Button handlers either send NetMgr requests or post GameMgr
 * notifications, and detail requests record m_requestDetailType so the later success message knows
 * which popup to open. Broadcast handlers filter on the room id, and Update counts RemainTime down
 * each frame to redraw the timer labels.
 */
using UnityEngine;
using System;
using System.Collections;
using FrameWork;
using System.Collections.Generic;

public class UIAwardRoomItem : MonoBehaviour
{
    private Transform m_transform;

    private float m_coolTime;

    /// <summary>
    /// Public, so it is set from outside; it must be assigned before any path that clones it into a
    /// restart panel.
    /// </summary>
    public Transform m_reStarGame;

    /// <summary>
    /// The room this item shows. Update skips all work while it is null, and
    /// GetPrizeRoomDetailSuccess swaps it for RoomMgr's instance of the same room.
    /// </summary>
    public PrizeRoom m_prizeRoom;

    /// <summary>
    /// Cached room detail, null until the first GetPrizeRoomDetailSuccess for this room. While it
    /// is null, the apply and enter handlers request it first; DestroyList sets it back to null.
    /// </summary>
    public PrizeRoomDetail m_prizeRoomDetail = null;

    /// <summary>
    /// Tag of the pending detail request: roomdetail, btntip or empty. GetPrizeRoomDetailSuccess
    /// opens a popup only for the first two.
    /// </summary>
    private string m_requestDetailType;

    // NGUI part
    private Transform m_applyCondition;
    private Transform m_applyStrCondition;
    private Transform m_applyImgCondition;
    private Transform m_challengeCount;
    private Transform m_bottomBar;
    private Transform m_bestRank;
    private Transform m_score;

    /// <summary>
    /// Detail copied from RoomMgr in InitItem and read by InitApplyCondition and the
    /// challenge-count label; it is kept apart from m_prizeRoomDetail.
    /// </summary>
    private PrizeRoomDetail m_roomDetail;
    /// <summary>
    /// Static, so award textures are shared by every item and outlive any one item. Keyed by
    /// IconId, which loadImage also uses as the download URL.
    /// </summary>
    private static Dictionary<string, Texture2D> m_awardPicDic = new Dictionary<string, Texture2D>();
    private UITexture m_awardImg;
    private Transform m_matchInfo1;
    private UILabel m_matchInfoLabel1;
    private Transform m_matchInfo2;
    private UILabel m_matchInfoLabel2;
    private Transform m_remainTime;

    private Transform m_applyBtn;
    private Transform m_joinBtn;
    private Transform m_waitOpenBtn;
    private Transform m_cancelApplyBtn;
    private Transform m_notJoinBtn;
    private Transform m_descBtn;

    /// <summary>
    /// A field initializer runs when the component is constructed, so GameMgr must already exist at
    /// that point.
    /// </summary>
    private Player m_player = Singleton<GameMgr>.Instance().Self;

    private void Awake()
    {
        // InitFileds must run first, because UIListener reads the button transforms it finds.
        InitFileds();
        UIListener();
    }

    private void InitFileds()
    {
        m_transform = transform;
        // FindChild and Find return null for a missing path, and any GetComponent call or later
        // use on that result then throws.
        m_applyCondition = m_transform.FindChild("ApplyCondition");
        m_applyStrCondition = m_transform.FindChild("ApplyCondition/Condition1");
        m_applyImgCondition = m_transform.FindChild("ApplyCondition/Condition2");

        m_challengeCount = m_transform.FindChild("ChallengeCount");
        m_bottomBar = m_transform.FindChild("BottomBar");
        m_bestRank = m_transform.FindChild("BottomBar/Label1");
        m_score = m_transform.FindChild("BottomBar/Label2");

        m_awardImg = m_transform.FindChild("Award/AwardImg").GetComponent<UITexture>();
        m_matchInfo1 = transform.Find("ProgressBg1/Label");
        m_matchInfoLabel1 = m_matchInfo1.GetComponent<UILabel>();
        m_matchInfo2 = transform.Find("ProgressBg2/Label");
        m_matchInfoLabel2 = m_matchInfo2.GetComponent<UILabel>();
        m_remainTime = transform.Find("ProgressBg2/RemainTime");

        m_applyBtn = transform.Find("ApplyBtn");
        m_joinBtn = transform.Find("JoinBtn");
        m_waitOpenBtn = transform.Find("WaitOpenBtn");
        m_cancelApplyBtn = transform.Find("CancelApplyBtn");
        m_notJoinBtn = transform.Find("NotJoinBtn");
        m_descBtn = transform.Find("DescBtn");
    }

    private void UIListener()
    {
        UIEventListener.Get(m_applyBtn.gameObject).onClick = OnApplyMatchRoom;
        UIEventListener.Get(m_joinBtn.gameObject).onClick = OnEnterMatchRoom;
        UIEventListener.Get(m_cancelApplyBtn.gameObject).onClick = OnCancelApplyMatchRoom;
        UIEventListener.Get(m_descBtn.gameObject).onClickNoChangeScare = OnRoomDesc;

        // Each registration delivers an object payload. The first four handlers unbox it as an int
        // room id and ChangeOpenTime casts it to a PrizeRoom, so any other payload type throws
        // InvalidCastException.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_EnterPrizeRoomAgain, this, EnterPrizeRoomAgains);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_GetRoomDetail_Success, this, GetPrizeRoomDetailSuccess);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_PrizeRoom_BottomBar, this, ChangeRoomBottomBar);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Hide_RankAndScore, this, HideRankAndScore);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_PrizeRoom_OpenTime, this, ChangeOpenTime);
    }

    public void InitItem()
    {
        // Precondition: m_prizeRoom is set. The detail comes from RoomMgr's record for the same
        // id, not from m_prizeRoom itself.
        PrizeRoom originalPrizeRoom = Singleton<RoomMgr>.Instance().PrizeRoomById(m_prizeRoom.RoomID);
        m_roomDetail = originalPrizeRoom.detail;

        m_challengeCount.GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_MATCHITEM_CANENTER"), m_roomDetail.challengeTimes);
        // The coroutine is started by name, so renaming loadImage breaks this call without a
        // compile error.
        StartCoroutine("loadImage");
        UpdateBottomBar();
        InitApplyCondition();
        UpdateItem();
    }


    private IEnumerator loadImage()
    {
        // A cache hit needs both the key and a non-null texture; a null entry falls through to a
        // fresh download.
        if (m_awardPicDic.ContainsKey(m_prizeRoom.IconId) && m_awardPicDic[m_prizeRoom.IconId] != null)
        {
            Texture2D txt2d = m_awardPicDic[m_prizeRoom.IconId];
            m_awardImg.mainTexture = txt2d;
            m_awardImg.width = txt2d.width;
            m_awardImg.height = txt2d.height;

            yield return null;
        }
        else
        {
            // IconId is passed straight to WWW, so it must be a URL or path that WWW can load.
            WWW www = new WWW(m_prizeRoom.IconId);
            yield return www;
            if (www.error == null)
            {
                // 4x4 is only a starting size. LoadImageIntoTexture resizes the texture to the
                // downloaded image, so the width and height copied below are the image's own.
                Texture2D txt2d = new Texture2D(4, 4, Define.GetTextureFormat, false);
                www.LoadImageIntoTexture(txt2d);
                Debuger.Log("Start Load Image & Img Name URL :" + m_prizeRoom.IconId);

                m_awardImg.mainTexture = txt2d;
                m_awardImg.width = txt2d.width;
                m_awardImg.height = txt2d.height;

                // Only successful downloads are cached, so after an error the next call tries the
                // download again.
                m_awardPicDic[m_prizeRoom.IconId] = txt2d;
            }
            else
            {
                // Fallback texture from Resources. If that asset is absent, Resources.Load returns
                // null and reading width throws.
                Texture txt2d = (Texture)Resources.Load("XianShiShiBai");
                m_awardImg.mainTexture = txt2d;
                m_awardImg.width = txt2d.width;
                m_awardImg.height = txt2d.height;
            }
        }
    }

    private void UpdateBottomBar()
    {
        // The bar shows only when the player is registered and maxRank is positive; for example,
        // IsRegistration 1 with maxRank 0 hides it.
        if (m_prizeRoom.IsRegistration == 1 && m_prizeRoom.maxRank > 0)
        {
            m_bottomBar.gameObject.SetActive(true);
            m_bestRank.GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_MATCHITEM_TOPRANK"), m_prizeRoom.maxRank);
            m_score.GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_MATCHITEM_SCORE"), m_prizeRoom.maxScore);
        }
        else
        {
            m_bottomBar.gameObject.SetActive(false);
        }
    }

    private void InitApplyCondition()
    {
        // Both labels have their text cleared. The entries for the image label below are appended
        // to oldText, not to text.
        m_applyStrCondition.GetComponent<UILabel>().text = string.Empty;
        m_applyImgCondition.GetComponent<UILabel>().text = string.Empty;

        foreach (string key in m_roomDetail.roomLimit.Keys)
        {
            // Limits whose value converts to 0 are skipped. For example, {"1001": 5, "2001": 0}
            // adds only the 1001 line.
            if (Convert.ToInt32(m_roomDetail.roomLimit[key]) == 0)
            {
                continue;
            }

            switch (key)
            {
                // Keys 1001, 1002 and 1004 each format their value into a localized template on
                // the text label.
                case "1001":
                    m_applyStrCondition.GetComponent<UILabel>().text += string.Format(Localization.Get("TEXT_MATCHCONDITION01"), Convert.ToInt32(m_roomDetail.roomLimit[key]));
                    break;
                case "1002":
                    m_applyStrCondition.GetComponent<UILabel>().text += string.Format(Localization.Get("TEXT_MATCHCONDITION02"), Convert.ToInt32(m_roomDetail.roomLimit[key]));
                    break;
                case "1004":
                    m_applyStrCondition.GetComponent<UILabel>().text += string.Format(Localization.Get("TEXT_MATCHCONDITION03"), Convert.ToInt32(m_roomDetail.roomLimit[key]));
                    break;
                // These fixed keys append a label, the literal separator 0x0, the value and a
                // trailing space, so several entries sit on one line.
                case "2001":
                    m_applyImgCondition.GetComponent<UILabel>().oldText += "金币0x0" + Convert.ToInt32(m_roomDetail.roomLimit[key]) + " ";
                    break;
                case "2002":
                    m_applyImgCondition.GetComponent<UILabel>().oldText += "钻石0x0" + Convert.ToInt32(m_roomDetail.roomLimit[key]) + " ";
                    break;
                case "2003":
                    m_applyImgCondition.GetComponent<UILabel>().oldText += "大师分0x0" + Convert.ToInt32(m_roomDetail.roomLimit[key]) + " ";
                    break;
                case "fatigue":
                    m_applyImgCondition.GetComponent<UILabel>().oldText += "疲劳值0x0" + Convert.ToInt32(m_roomDetail.roomLimit[key]) + " ";
                    break;
                default:
                    // Any other key is read as an item template id; a key that is not numeric
                    // makes Convert.ToInt32 throw FormatException.
                    ItemTemplate item = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[Convert.ToInt32(key)];
                    if (item != null)
                    {
                        m_applyImgCondition.GetComponent<UILabel>().oldText += Utils.GetLabelById(item.TemplateId)
                            + "0x0" + Convert.ToInt32(m_roomDetail.roomLimit[key]) + " ";
                    }
                    break;
            }
        }
    }

    #region 各种类型房间的处理方法
    public void UpdateItem()
    {
        // A type other than the three handled here leaves the buttons and labels as they were.
        switch (m_prizeRoom.Type)
        {
            case PrizeMatchType.WHOLE_DAY_OPEN:
                UpdateWholeDayOpen();
                break;
            case PrizeMatchType.DEPEND_TIME_OPEN:
                UpdateDependTimeOpen();
                break;
            case PrizeMatchType.DEPEND_PEOPLE_OPEN:
                UpdateDepenPeopleOpen();
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Clearing the cached detail makes the next apply or enter click request it again.
    /// </summary>
    private void DestroyList()
    {
        m_prizeRoomDetail = null;
    }


    private void UpdateWholeDayOpen()
    {
        m_transform.FindChild("MatchName").GetComponent<UILabel>().text = m_prizeRoom.RoomName;
        m_transform.FindChild("MatcherNum").GetComponent<UILabel>().text = string.Empty + m_prizeRoom.RestrationNum;

        // A status not listed here changes nothing, and -1 only logs.
        switch (m_prizeRoom.Status)
        {
            case -1:
                NGUIDebug.Log("status of room is INVALID!");
                break;
            case -2: //已关闭(由于后台关闭，或未开始)
                m_matchInfoLabel1.text = Localization.Get("Room_Close1");
                m_matchInfoLabel2.text = Localization.Get("Room_Close2");
                break;
            case 1:  //未开始
            case 2:  //开始中
                // Statuses 1 and 2 share one layout. Each StateController call passes one digit
                // per transform, in the same order, so here the only 1 goes to m_joinBtn.
                Utils.StateController("01000", m_applyBtn, m_joinBtn, m_waitOpenBtn, m_cancelApplyBtn, m_notJoinBtn);
                break;
            case 3:  //已结束
                // Statuses 3 and -100 put the 1 on m_waitOpenBtn; -100 also writes the closed
                // texts.
                Utils.StateController("00100", m_applyBtn, m_joinBtn, m_waitOpenBtn, m_cancelApplyBtn, m_notJoinBtn);
                break;
            case -100://已关闭(由于后台关闭，或未开始)
                Utils.StateController("00100", m_applyBtn, m_joinBtn, m_waitOpenBtn, m_cancelApplyBtn, m_notJoinBtn);
                m_matchInfoLabel1.text = Localization.Get("Room_Close1");
                m_matchInfoLabel2.text = Localization.Get("Room_Close2");
                break;
        }
    }

    private void UpdateDependTimeOpen()
    {
        m_transform.FindChild("MatchName").GetComponent<UILabel>().text = m_prizeRoom.RoomName;
        m_transform.FindChild("MatcherNum").GetComponent<UILabel>().text = string.Empty + m_prizeRoom.RestrationNum;

        switch (m_prizeRoom.Status)
        {
            case -1:
                NGUIDebug.Log("status of room is INVALID!");
                break;
            case -2: //已关闭(由于后台关闭，或未开始)
                m_matchInfoLabel1.text = Localization.Get("Room_Close1");
                m_matchInfoLabel2.text = Localization.Get("Room_Close2");
                break;
            case 1:  //未开始
                // Status 1 first zeroes the join-side buttons. IsRegistration 0 then gives the 1
                // to m_applyBtn, and any other value gives it to m_cancelApplyBtn.
                Utils.StateController("000", m_joinBtn, m_waitOpenBtn, m_notJoinBtn);
                m_matchInfoLabel1.text = Localization.Get("OpenTime");
                m_matchInfoLabel2.text = m_prizeRoom.OpenTime;
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("10", m_applyBtn, m_cancelApplyBtn);
                }
                else
                {
                    Utils.StateController("01", m_applyBtn, m_cancelApplyBtn);
                }
                break;
            case 2:  //开始中
                // Status 2 gives 1 to m_remainTime and 0 to m_matchInfo2, matching the four-digit
                // countdown that Update fills for this type and status.
                Utils.StateController("10000", m_remainTime, m_matchInfo2, m_joinBtn, m_waitOpenBtn, m_notJoinBtn);
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("10", m_applyBtn, m_cancelApplyBtn);
                }
                else
                {
                    Utils.StateController("01", m_applyBtn, m_cancelApplyBtn);
                }
                break;
            case 3:  //开赛比赛中
                // Status 3 reverses that pair, giving 1 to m_matchInfo2, which Update fills with
                // mm:ss. Unregistered players get m_notJoinBtn and registered ones get m_joinBtn.
                Utils.StateController("01000", m_remainTime, m_matchInfo2, m_applyBtn, m_cancelApplyBtn, m_waitOpenBtn);
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("01", m_joinBtn, m_notJoinBtn);
                }
                else
                {
                    Utils.StateController("10", m_joinBtn, m_notJoinBtn);
                }
                break;
            case 4:  //已结束
                // Status 4 keeps the same join versus not-join choice by registration and sets
                // fixed remaining-time texts.
                Utils.StateController("000", m_applyBtn, m_waitOpenBtn, m_cancelApplyBtn);
                m_matchInfoLabel1.text = Localization.Get("RemainMatchTime");
                m_matchInfoLabel2.text = Localization.Get("RemainMatchTimeLessThan2");
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("01", m_joinBtn, m_notJoinBtn);
                }
                else
                {
                    Utils.StateController("10", m_joinBtn, m_notJoinBtn);
                }
                break;
            case -100://已关闭(由于后台关闭，或未开始)
                // Closed: the only 1 goes to m_waitOpenBtn, the last transform in this call.
                Utils.StateController("00001", m_applyBtn, m_cancelApplyBtn, m_joinBtn, m_notJoinBtn, m_waitOpenBtn);
                m_matchInfoLabel1.text = Localization.Get("Room_Close1");
                m_matchInfoLabel2.text = Localization.Get("Room_Close2");
                break;
        }
    }

    private void UpdateDepenPeopleOpen()
    {
        m_transform.FindChild("MatchName").GetComponent<UILabel>().text = m_prizeRoom.RoomName;
        // Shows registered players over capacity; for example, RestrationNum 12 and MaxPlayers 50
        // give 12/50.
        m_transform.FindChild("MatcherNum").GetComponent<UILabel>().text = string.Empty + m_prizeRoom.RestrationNum + "/" + m_prizeRoom.MaxPlayers;

        switch (m_prizeRoom.Status)
        {
            case -1:
                NGUIDebug.Log("status of room is INVALID!");
                break;
            case -2: //已关闭(由于后台关闭，或未开始)
                m_matchInfoLabel1.text = Localization.Get("Room_Close1");
                m_matchInfoLabel2.text = Localization.Get("Room_Close2");
                break;
            case 1:  //未开始
                Utils.StateController("000", m_joinBtn, m_waitOpenBtn, m_notJoinBtn);
                m_matchInfoLabel1.text = Localization.Get("OpenCondition");
                // The parts are concatenated directly, so any spacing must come from the localized
                // strings.
                m_matchInfoLabel2.text = Localization.Get("Full") + m_prizeRoom.MaxPlayers + Localization.Get("People");
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("10", m_applyBtn, m_cancelApplyBtn);
                }
                else
                {
                    Utils.StateController("01", m_applyBtn, m_cancelApplyBtn);
                }
                break;
            case 2:  //已满人数
                // Statuses 2 and 3 make the same join versus not-join choice; status 3 also writes
                // the remaining-time texts.
                Utils.StateController("000", m_applyBtn, m_waitOpenBtn, m_cancelApplyBtn);
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("01", m_joinBtn, m_notJoinBtn);
                }
                else
                {
                    Utils.StateController("10", m_joinBtn, m_notJoinBtn);
                }
                break;
            case 3:  //已结束
                Utils.StateController("000", m_applyBtn, m_waitOpenBtn, m_cancelApplyBtn);
                m_matchInfoLabel1.text = Localization.Get("RemainMatchTime");
                m_matchInfoLabel2.text = Localization.Get("RemainMatchTimeLessThan2");
                if (m_prizeRoom.IsRegistration == 0)
                {
                    Utils.StateController("01", m_joinBtn, m_notJoinBtn);
                }
                else
                {
                    Utils.StateController("10", m_joinBtn, m_notJoinBtn);
                }
                break;
            case -100://已关闭(由于后台关闭，或未开始)
                // Closed: the 1 lands on m_waitOpenBtn, fourth in this call's order.
                Utils.StateController("00010", m_applyBtn, m_cancelApplyBtn, m_joinBtn, m_waitOpenBtn, m_notJoinBtn);
                m_matchInfoLabel1.text = Localization.Get("Room_Close1");
                m_matchInfoLabel2.text = Localization.Get("Room_Close2");
                break;
        }
    }
    #endregion


    #region 各种UI事件

    private void OnApplyMatchRoom(GameObject obj)
    {
        // Without cached detail the popup is deferred. The request goes out tagged btntip, and
        // GetPrizeRoomDetailSuccess opens the entry tip when this room's detail arrives.
        if (m_prizeRoomDetail == null)
        {
            m_requestDetailType = "btntip";
            NetMgr.Instance().RequestGetPrizeRoomDetail(m_prizeRoom.RoomID);
        }
        else
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Pop_PrizeRoom_TipEnter, m_prizeRoom);
        }
    }

    private void OnCancelApplyMatchRoom(GameObject obj)
    {
        // Prize rooms confirm through a popup and free rooms cancel at once; any other kind does
        // nothing.
        if (m_prizeRoom.KindID == GameType.Prize_Room)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Pop_PrizeRoom_CancelMatch, m_prizeRoom);
        }
        else if (m_prizeRoom.KindID == GameType.Free_Room)
        {
            NetMgr.Instance().RequestCancelRegistration(m_prizeRoom.RoomID);
        }

    }

    private void OnEnterMatchRoom(GameObject obj)
    {
        // Each branch reads Status, Token and IsRegistration from m_prizeRoom as last set. A
        // status not matched for the type does nothing on click.
        if (m_prizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN)
        {
            Debuger.Log(m_prizeRoom.Status + " " + m_prizeRoom.Token + " " + m_prizeRoom.IsRegistration);
            // With Token above 0, a registered player triggers RequestRegistration with true, and
            // an unregistered one gets nothing. With Token 0 or below, a registered player sits
            // down and an unregistered one gets the entry tip.
            if (m_prizeRoom.Status == 1)
            {
                if (m_prizeRoom.Token > 0 && m_prizeRoom.IsRegistration == 1)
                {
                    NetMgr.Instance().RequestRegistration(m_prizeRoom.RoomID, true);
                }
                else if (m_prizeRoom.Token <= 0)
                {
                    if (m_prizeRoom.IsRegistration == 1)
                    {
                        NetMgr.Instance().RequestSitdown(m_prizeRoom.RoomID);
                    }
                    else
                    {
                        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Pop_PrizeRoom_TipEnter, m_prizeRoom);
                    }
                   
                }
            }
            else if (m_prizeRoom.Status == 2)
            {
                if (m_prizeRoom.Token <= 0)//判断报名费是否足够，不足，跳到续报费弹窗
                {
                    // Builds the restart panel: clone the prefab, parent it to the AWARDSELECTROOM
                    // view, then reset local position and scale, since reparenting keeps the world
                    // values.
                    Transform temp = GameObject.Instantiate(m_reStarGame) as Transform;
                    temp.parent = UIMgr.Instance().GetLoad(EN_UI_TYPE.AWARDSELECTROOM).transform;
                    temp.localPosition = Vector3.zero;
                    temp.localScale = Vector3.one;
                    UIReStartGame reStart = temp.GetComponent<UIReStartGame>();
                    reStart.m_prizeRoom = m_prizeRoom;
                    reStart.TimeIsNotEnough(m_prizeRoom.maxScore, m_prizeRoom.maxRank, 0, 0);
                }
                else//进入，进行检查
                {
                    NetMgr.Instance().RequestSitdown(m_prizeRoom.RoomID);
                }
            }
        }
        else if (m_prizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN)
        {
            if (m_prizeRoom.Status == 3 && m_prizeRoom.IsRegistration == 1)//报名了，正常进入
            {
                // The detail is requested with an empty tag, so its success fills the cache
                // without a popup. The sit-down request goes out right away and does not wait for
                // that reply.
                if (m_prizeRoomDetail == null)
                {
                    m_requestDetailType = string.Empty;
                    NetMgr.Instance().RequestGetPrizeRoomDetail(m_prizeRoom.RoomID);
                }
                NetMgr.Instance().RequestSitdown(m_prizeRoom.RoomID);
            }
            else if (m_prizeRoom.Status == 4)//比赛已结束，但报名了，报名费足够，发放奖励，不足，续报
            {
                if (m_prizeRoom.Token <= 0)
                {
                    Transform temp = GameObject.Instantiate(m_reStarGame) as Transform;
                    temp.parent = UIMgr.Instance().GetLoad(EN_UI_TYPE.AWARDSELECTROOM).transform;
                    temp.localPosition = Vector3.zero;
                    temp.localScale = Vector3.one;
                    UIReStartGame reStart = temp.GetComponent<UIReStartGame>();
                    reStart.m_prizeRoom = m_prizeRoom;
                    reStart.TimeIsNotEnough(m_prizeRoom.maxScore, m_prizeRoom.maxRank, 0, 0);
                }
                else//进行检查
                {
                    NetMgr.Instance().RequestSitdown(m_prizeRoom.RoomID);
                }
            }
        }
        else if (m_prizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN)
        {
            if (m_prizeRoom.Status == 2 && m_prizeRoom.IsRegistration == 1)//满员，报名了，报名费足够，正常进入
            {
                if (m_prizeRoomDetail == null)
                {
                    m_requestDetailType = string.Empty;
                    NetMgr.Instance().RequestGetPrizeRoomDetail(m_prizeRoom.RoomID);
                }
                NetMgr.Instance().RequestSitdown(m_prizeRoom.RoomID);
            }
            //比赛已结束，不管报名否，都检查报名费
            if (m_prizeRoom.Status == 3)
            {
                // Same token check as the other ended states: 0 or below opens the restart panel,
                // and above 0 sits down.
                if (m_prizeRoom.Token <= 0)
                {
                    Transform temp = GameObject.Instantiate(m_reStarGame) as Transform;
                    temp.parent = UIMgr.Instance().GetLoad(EN_UI_TYPE.AWARDSELECTROOM).transform;
                    temp.localPosition = Vector3.zero;
                    temp.localScale = Vector3.one;
                    UIReStartGame reStart = temp.GetComponent<UIReStartGame>();
                    reStart.m_prizeRoom = m_prizeRoom;
                    reStart.TimeIsNotEnough(m_prizeRoom.maxScore, m_prizeRoom.maxRank, 0, 0);
                }
                else
                {

                    NetMgr.Instance().RequestSitdown(m_prizeRoom.RoomID);
                }
            }
        }
    }

    /// <summary>
    /// Sends the recharge-view message with 1, while OnRechargeViewD sends 2.
    /// </summary>
    private void OnRechargeViewG(GameObject obj)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, 1);
    }
    private void OnRechargeViewD(GameObject obj)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, 2);
    }

    /// <summary>
    /// Takes object rather than GameObject, so it has the shape of a GameMgr handler and not a
    /// click delegate.
    /// </summary>
    private void Oncancel(object obj)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_PrizeRoomList);
    }


    private void OnRoomDesc(GameObject obj)
    {
        // Always requests fresh detail, even when it is cached, tagged so that the success handler
        // opens the description popup.
        m_requestDetailType = "roomdetail";

        NetMgr.Instance().RequestGetPrizeRoomDetail(m_prizeRoom.RoomID);
    }

    #endregion

    private string ChangeTimeMode(string time)
    {
        // Reads fixed positions: characters 5-6 as month, 8-9 as day, 11-12 as hour and 14-15 as
        // minute, each followed by its localized unit. The string must be at least 16 characters
        // long, or Substring throws ArgumentOutOfRangeException.
        return time.Substring(5, 2) + Localization.Get("Month") + time.Substring(8, 2) + Localization.Get("Day") + time.Substring(11, 2) + Localization.Get("Hour") + time.Substring(14, 2) + Localization.Get("Minute");
    }

    private void EnterPrizeRoomAgains(object obj)
    {
        Debuger.Log("发来的RoomID是" + (int)(obj));
        Debuger.Log("本房间RoomID是" + m_prizeRoom.RoomID);
        // obj is unboxed as an int. Every item receives this broadcast, and only the one with a
        // matching id builds the panel.
        if (m_prizeRoom.RoomID != (int)obj)//判断是否是同一个房间
        {
            return;
        }

        Debuger.Log("再次进入大奖赛小心来了了");

        Transform temp = GameObject.Instantiate(m_reStarGame) as Transform;
        temp.parent = UIMgr.Instance().GetLoad(EN_UI_TYPE.AWARDSELECTROOM).transform;
        temp.localPosition = Vector3.zero;
        temp.localScale = Vector3.one;

        UIReStartGame reStart = temp.GetComponent<UIReStartGame>();
        Debuger.Log("RoomID" + m_prizeRoom.RoomID);
        reStart.m_prizeRoom = m_prizeRoom;
        // Unlike the click paths, this fills the panel from GrandPrixMgr's score, rank and
        // challenge count instead of from m_prizeRoom.
        reStart.SetReStartGameUI(  GrandPrixMgr.Instance().RoomTopScore, GrandPrixMgr.Instance().RoomRank,
         GrandPrixMgr.Instance().ChallengeNum
        );
    }


    private void GetPrizeRoomDetailSuccess(object obj)
    {
        if (m_prizeRoom.RoomID == (int)obj)
        {
            // Replaces m_prizeRoom with RoomMgr's instance, so later reads here and in Update use
            // the manager's object.
            m_prizeRoom = RoomMgr.Instance().PrizeRoomById(m_prizeRoom.RoomID);
            Debuger.Log("m_prizeRoomm_prizeRoomm_prizeRoomm_prizeRoomdetail====" + m_prizeRoom.detail.awardList.ToString());
            m_prizeRoomDetail = m_prizeRoom.detail;

            // The tag is not cleared after use, so it still applies to a later success for this
            // room.
            if (m_requestDetailType == "roomdetail")
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Pop_PrizeRoom_Desc, m_prizeRoom);
            }
            else if (m_requestDetailType == "btntip")
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Pop_PrizeRoom_TipEnter, m_prizeRoom);
            }
        }

    }

    private void ChangeRoomBottomBar(object obj)
    {
        // Inactive items skip the refresh. HideRankAndScore has no such check and hides the bar
        // even while the item is inactive.
        if (!gameObject.activeInHierarchy)
            return;

        if (m_prizeRoom.RoomID == (int)obj)
        {
            UpdateBottomBar();
        }
    }

    private void HideRankAndScore(object obj)
    {
        if (m_prizeRoom.RoomID == (int)obj)
        {
            m_bottomBar.gameObject.SetActive(false);
        }
    }

    private void ChangeOpenTime(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // The payload here is a PrizeRoom, not an id, and the open time shown comes from it rather
        // than from m_prizeRoom.
        PrizeRoom tempRoom = (PrizeRoom)obj;

        if (m_prizeRoom.RoomID == tempRoom.RoomID)
        {
            // Gives 0 to m_remainTime and 1 to m_matchInfo2, the reverse of DEPEND_TIME_OPEN
            // status 2, so the text label replaces the digit countdown.
            Utils.StateController("01", m_remainTime, m_matchInfo2);
            m_matchInfoLabel1.text = Localization.Get("OpenTime");
            m_matchInfoLabel2.text = tempRoom.OpenTime;
        }
    }
    void Update()
    {
        // Nothing runs until m_prizeRoom is assigned, so the item can exist before InitItem.
        if (m_prizeRoom == null)
        {
            return;
        }
        if (m_prizeRoom.RemainTime > 0)
        {
            // Decrements RemainTime on the room object itself, so anything else holding that
            // object sees the same countdown.
            m_prizeRoom.RemainTime -= Time.deltaTime;
            // In the frame the value drops below zero nothing is redrawn. Once it is 0 or less,
            // the outer check stops all updates and the last text stays.
            if (m_prizeRoom.RemainTime >= 0)
            {
                if (m_prizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN)
                {
                    if (m_prizeRoom.Status == 2 || m_prizeRoom.Status == 1)
                    {
                        // At 120 s or more the label shows mm:ss: 185.4 gives 185.4/60 = 3, shown
                        // as 03, and 185.4 % 60 = 5.4, shown as 05, so 03:05. Below 120 s a fixed
                        // text is shown. Minutes are not capped, so 6000 s gives 100:00.
                        if (m_prizeRoom.RemainTime >= 120)
                        {
                            m_matchInfoLabel1.text = Localization.Get("RemainMatchTime");
                            m_matchInfoLabel2.text = ((int)(m_prizeRoom.RemainTime / 60)).ToString().PadLeft(2, '0') + ":" + ((int)(m_prizeRoom.RemainTime % 60)).ToString().PadLeft(2, '0');
                        }
                        else
                        {
                            m_matchInfoLabel1.text = Localization.Get("RemainMatchTime");
                            m_matchInfoLabel2.text = Localization.Get("RemainMatchTimeLessThan2");
                        }
                    }
                    else if (m_prizeRoom.Status == 3)
                    {
                        m_matchInfoLabel1.text = Localization.Get("ConcludeTime");
                        m_matchInfoLabel2.text = ((int)(m_prizeRoom.RemainTime / 60)).ToString().PadLeft(2, '0') + ":" + ((int)(m_prizeRoom.RemainTime % 60)).ToString().PadLeft(2, '0');
                    }
                }
                else if (m_prizeRoom.Type == PrizeMatchType.DEPEND_TIME_OPEN)
                {
                    if (m_prizeRoom.Status == 2)
                    {
                        m_transform.FindChild("ProgressBg1/Label").GetComponent<UILabel>().text = Localization.Get("WillOpen");
                        // Splits the time into four digits: 754 s gives 754/600 = 1, then 754/60 =
                        // 12 and 12 % 10 = 2, then 754 % 60 = 34, split into 3 and 4, so the
                        // digits read 12:34.
                        m_transform.FindChild("ProgressBg2/RemainTime/MinuteBg1/Label").GetComponent<UILabel>().text = ((int)(m_prizeRoom.RemainTime / 600)).ToString();
                        m_transform.FindChild("ProgressBg2/RemainTime/MinuteBg2/Label").GetComponent<UILabel>().text = ((int)(m_prizeRoom.RemainTime / 60) % 10).ToString();
                        m_transform.FindChild("ProgressBg2/RemainTime/SecondBg1/Label").GetComponent<UILabel>().text = ((int)(m_prizeRoom.RemainTime % 60) / 10).ToString();
                        m_transform.FindChild("ProgressBg2/RemainTime/SecondBg2/Label").GetComponent<UILabel>().text = ((int)(m_prizeRoom.RemainTime % 60) % 10).ToString();
                    }
                    else if (m_prizeRoom.Status == 3)
                    {
                        m_matchInfoLabel1.text = Localization.Get("RemainMatchTime");
                        m_matchInfoLabel2.text = ((int)(m_prizeRoom.RemainTime / 60)).ToString().PadLeft(2, '0') + ":" + ((int)(m_prizeRoom.RemainTime % 60)).ToString().PadLeft(2, '0');
                    }
                }
                else if (m_prizeRoom.Type == PrizeMatchType.DEPEND_PEOPLE_OPEN)
                {
                    // For this type only status 2 counts down.
                    if (m_prizeRoom.Status == 2)
                    {
                        m_matchInfoLabel1.text = Localization.Get("RemainMatchTime");
                        m_matchInfoLabel2.text = ((int)(m_prizeRoom.RemainTime / 60)).ToString().PadLeft(2, '0') + ":" + ((int)(m_prizeRoom.RemainTime % 60)).ToString().PadLeft(2, '0');
                    }
                }
            }
        }
    }

}
