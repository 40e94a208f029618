/*
 * Shows a row of timed online-reward cards and drives claiming them. A per-player PlayerPrefs
 * value holds the claim state: 0 starts a fresh countdown for the current tier, 1 means the reward
 * is ready, and larger values are seconds left to resume on the ONLINE clock.
 * player.GetOnLineReward is the index of the next tier to claim. Clock ticks arrive through
 * UINotify_Fresh_Time, and a tick that reaches zero makes the current card claimable. A zero
 * result from gainOnLineReward greys the card, advances the index and arms the next tier.
 */
using System;
using SimpleJson;
using UnityEngine;
using FrameWork;
using System.Collections.Generic;

public class UIOnlineGiftView:UIPopView 
{
    private Transform m_transform;
    public  Transform m_giftCard;
    private    Transform m_button;
    private Transform m_getButton;
  
    private  Transform m_Grid;
    private UILabel m_count;
    private Transform m_tipClone;
   
    /// <summary>
    /// This is captured when the component is constructed, so it is whichever player GameMgr held
    /// as Self at that moment.
    /// </summary>
    private Player player=Singleton<GameMgr>.Instance().Self;

    private float m_time=0;
    private int flagTime=0;
    private Dictionary<int, Transform> Id_OnlineItem_Dic = new Dictionary<int, Transform>();
    private UILabel m_TimeLab;
    private string playerkeys;
    private const float valueBefore = 1.1f;

    private const float valueLater = 1f;

	private static int _index = 0;

	private void Awake () {
        // Keying by Uid keeps each account's countdown state separate on the same device.
        playerkeys = "_OnlineTime" + player.Uid;
        m_transform = transform;
        m_button = m_transform.FindChild("BgFrame/ExitButton");

        m_getButton = transform.Find("GetButton");
        m_Grid = m_transform.FindChild("FucntionView/Grid");
        m_TimeLab = m_transform.FindChild("BgFrame/Sprite/Label").GetComponent<UILabel>();
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Time, this, OnReFreshTime);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnBackEvent);
        Utils.OnClick(m_button, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_getButton, OnSureMethod, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
       
        // Cards are built once in Awake. Unity runs Awake before the first OnEnable, so the cards
        // exist before GetIndex and CountDown look them up.
        InitViewFromTemplate();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The label starts at 0:0 and is overwritten at once if the ONLINE clock is already
        // running.
        m_TimeLab.text = string.Format(Localization.Get("TEXT_ONLINEAWARD_02"),0,0);
        if (Clock.CheckClock(EN_CLOCK_TYPE.ONLINE) == true)
        {
            OnReFreshTime(Clock.GetClock(EN_CLOCK_TYPE.ONLINE));
        }
        GetIndex();
        // Before the first claim, a stored value at or above the first tier's Times is clamped to
        // it. For example, with a first tier of 300, a stored 500 becomes 300. A stored 0 is
        // written back unchanged.
        if (player.GetOnLineReward == 0)
        {
            int time_01 = TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[0].Times;
            if (PlayerPrefs.GetInt(playerkeys) >= time_01)
            {
                PlayerPrefs.SetInt(playerkeys, time_01);
            }
            else if (PlayerPrefs.GetInt(playerkeys) == 0)
            {
                PlayerPrefs.SetInt(playerkeys, 0);
            }
        }
        // An index equal to Count means every tier is claimed. That case takes the else branch,
        // which resets the state to 0, stops the clock and sends a null notification.
        if (player.GetOnLineReward < TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.Count)
        {
            // State 0 starts a full countdown from the current tier's Times. State 1 marks the
            // current card claimable at once through CountDown(1). Any other value resumes the
            // clock from that many seconds.
            if (PlayerPrefs.GetInt(playerkeys) == 0)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, false);
                //到时间需要显示的
                CreateClock(TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[player.GetOnLineReward].Times);
            }
            else if (PlayerPrefs.GetInt(playerkeys) == 1)
            {
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, true);
                CountDown(1);
            }
            else
            {
                CreateClock(PlayerPrefs.GetInt(playerkeys));
                Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, false);
            }
        }
        else { PlayerPrefs.SetInt(playerkeys, 0); Clock.StopClock(EN_CLOCK_TYPE.ONLINE); Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, null); }//重置
    }


    private void CreateClock(int leftTime)
    {
        Clock.CreateClock(EN_CLOCK_TYPE.ONLINE, leftTime);
    }

    #region 消耗类奖券UI初始化
    /// <summary>
    /// 初始化抽奖卡值
    /// </summary>
    private void InitViewFromTemplate()
    {
        // Entries are fetched by loop index, which assumes the template keys run from 0 to
        // Count-1.
        for (int i = 0; i < TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.Count; i++)
        {
            initPropCard(TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[i]);
        }
    }

    /// <summary>
    /// 按消耗类奖券模板数量克隆抽奖卡
    /// </summary>
    private void initPropCard(OnLineTemplate line)
    {
        Transform card = (Transform)UnityEngine.Object.Instantiate(m_giftCard, Vector3.zero, Quaternion.identity);
        card.parent = m_Grid;
        card.localPosition = Vector3.zero;
        card.localScale = Vector3.one;
        int id = line.ID;
        card.name = id.ToString();
        UISprite icon = card.FindChild("Icon").GetComponent<UISprite>();
        UILabel timeLab = card.FindChild("TimeLab").GetComponent<UILabel>();
        UILabel countLab = card.FindChild("NumLab").GetComponent<UILabel>();

        Utils.SetIcon(icon, line.AwardItem, 90);

        countLab.text = line.AwardItem.Num.ToString();
        int awardTime = 0;
        // The label time is cumulative: the sum of Times for every tier up to this ID, shown in
        // minutes. With Times of 300, 600 and 900, card ID 2 shows 1800/60 = 30. This relies on
        // each ID matching its index.
        for (int i = 0; i <= line.ID; i++)
        {
            awardTime += TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[i].Times;
        }
        timeLab.text = string.Format(Localization.Get("TEXT_FOMAT_TIME_07"), (awardTime / 60));
        // Cards are stored by template ID, which is how later code finds a card from
        // player.GetOnLineReward.
        Id_OnlineItem_Dic.Add(id, card);
    }





    #endregion

    private void OnSureMethod(GameObject obj) 
    {
        if (this.player.GetOnLineReward > TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.Count) { return; }
        // A stored state above 1 means seconds still remain, so the player gets a not-enough-time
        // popup instead of a request.
        if (PlayerPrefs.GetInt(playerkeys) > 1)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TIME_NOT_ENOUGRH");
        }
        else//0状态
        {
            // A claim goes ahead only in state 1 and for indexes below 7. VIP players request
            // directly; other players first see the double-award popup, whose normal-get callback
            // sends the same request.
            if (player.GetOnLineReward < 7 && PlayerPrefs.GetInt(playerkeys)==1)
            {
                if (player.VIP > 0)
                {
                    RequestLineReward(player.GetOnLineReward);
                }
                else//普通玩家
                {
                    if (TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.CheckID(player.GetOnLineReward))
                    {
                        UIOnlineDoubleAward ui_OnlineDouble = (MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.ONLINEDOUBLEAWARD)).GetComponent<UIOnlineDoubleAward>();
                        ui_OnlineDouble.InitView(TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[player.GetOnLineReward]);
                        ui_OnlineDouble.SetNormalGetAward(() =>
                        {
                            // The lambda reads GetOnLineReward when the button is pressed, not
                            // when the popup opens.
                            RequestLineReward(player.GetOnLineReward);
                        });
                    }
                }
            }
        }
    }

    public void RequestLineReward(int id)
    {
        JsonObject jsonObj = new JsonObject();
        jsonObj["uid"] = player.Uid;
        // The reward ID sent is the player's current index, read at the moment of sending.
        jsonObj["onLineRewardID"] =player.GetOnLineReward;
        MonoSingleton<Net>.Instance().Request(RequestPro.gainOnLineReward, jsonObj, ResponseLineData,  false,false,RequestPro.gainOnLineReward);
    }

    private void ResponseLineData(JsonObject lineMsg)
    {
        // A missing result reads as -1 and so lands on the VIP-limit popup.
        int result = Utils.GetInt(lineMsg, "result", -1);
        Debuger.Log(lineMsg);
        // The waiting indicator is cleared before any branch runs, so it also closes on failure.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting_For_Sevr, false);
        if (result == 0)
        {
            handleSucessGet();
        }
        else if (result == -1)
        {
            Singleton<UIPopsMgr>.Instance().ShowVipLimitPop();
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_FAIL_GET_ONLINE_AWARD");
        }
    }

    private void handleSucessGet()
    {
        Item item_1 = TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[player.GetOnLineReward].AwardItem;
        int num_1 = item_1.Num;
        if (player.VIP > 0)
        {
            // Players with VIP above 0 see double the template amount; for example, Num 50 is
            // shown as 100.
            num_1 *= 2;
        }
        Singleton<UIPopsMgr>.Instance().CreateAwardPop(item_1.ItemTemplateId, num_1);
        // The card is looked up before the index is incremented, so it is the tier just claimed.
        Transform card_1 = Id_OnlineItem_Dic[player.GetOnLineReward];
        CardAwake(card_1, ONLINE_TYPE.GETTED);
        player.GetOnLineReward++;
        if (player.GetOnLineReward < TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic.Count)
        {
            int time = TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[player.GetOnLineReward].Times;
            // The next tier's full duration is stored as the state, so reopening resumes it
            // through the last branch of OnEnable. The clock restarts here only while the view is
            // visible; otherwise OnEnable starts it later from the stored value.
            PlayerPrefs.SetInt(playerkeys, time);
            if (gameObject.activeInHierarchy == true)//再次计时
            {
                Clock.CreateClock(EN_CLOCK_TYPE.ONLINE, time);
            }
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, false);
        }
        else
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_OnLine, null);
        }
        this.gameObject.SetActive(false);
      
    }

    #region 领奖
    /// <summary>
    /// 倒计时GUI显示
    /// </summary>
    private void OnReFreshTime(object o)
    {
        // Ticks for other clock types arrive on the same message, so they are ignored here.
        if (o == null) return;
        Clock clock = (Clock)o;
        if (clock.Key != EN_CLOCK_TYPE.ONLINE) { return; }
        // At zero or below, the card becomes claimable. Otherwise the label shows minutes and
        // seconds; for example, 125 seconds displays as 2 and 5.
        if (clock.leftSecond <= 0)//在这个时间点变为了0
        {
            this.CountDown(clock.leftSecond);
        }
        else
        {
           m_TimeLab.text = string.Format(Localization.Get("TEXT_ONLINEAWARD_02"),(clock.leftSecond / 60).ToString(), (clock.leftSecond % 60).ToString());

        }
    }


    /// <summary>
    /// 计时完成后的响应
    /// </summary>
    private void CountDown(int totleTime)
    {
        // Only values of 1 or less act, so both the call with 1 from OnEnable and a zero tick mark
        // the current card claimable.
        if (totleTime <= 1)
        {
            Transform card = Id_OnlineItem_Dic[player.GetOnLineReward];
            CardAwake(card, ONLINE_TYPE.CANGET);
        }
    }

    /// <summary>
    /// 打开界面检查奖券图标状态
    /// </summary>
    public void GetIndex()
    {
        if (player.GetOnLineReward > 0)
        {
            // Every tier below the current index has been claimed and is shown greyed. Later cards
            // keep their prefab appearance.
            for (int i = 0; i < player.GetOnLineReward ; i++)
            {
                Transform card = Id_OnlineItem_Dic[i];
                CardAwake(card, ONLINE_TYPE.GETTED);
            }
        }
    }

    private void CardAwake(Transform cardTf, ONLINE_TYPE type)
    {
        Transform beforeSp = cardTf.FindChild("BgSprite/Before");
        Transform nowSp = cardTf.Find("BgSprite/Now");
        Transform laterSp = cardTf.Find("BgSprite/After");
        Transform iconSp = cardTf.FindChild("Icon");
        UILabel lab = cardTf.FindChild("TimeLab").GetComponent<UILabel>();

        switch (type)
        {
            case ONLINE_TYPE.CANGET:
                // A claimable card also zeroes the main countdown label.
                m_TimeLab.text = string.Format(Localization.Get("TEXT_ONLINEAWARD_02"), "0", "0");
                lab.text = "TEXT_ONLINE_02";
                nowSp.gameObject.SetActive(true);
                beforeSp.gameObject.SetActive(false);
                laterSp.gameObject.SetActive(false);
                // The collider is sized to the Now sprite and centred on its local position.
                // Clicking the card then runs the same path as the Get button.
                BoxCollider collider = cardTf.gameObject.AddComponent<BoxCollider>();
                collider.center = nowSp.localPosition;
                UISprite spt = nowSp.gameObject.GetComponent<UISprite>();
                collider.size = new Vector3(spt.width, spt.height, 0);
                collider.enabled = true;
                lab.color = FrameWork.Define.Brown;
                UIEventListener.Get(cardTf.gameObject).onClick = OnSureMethod;
                break;
            case ONLINE_TYPE.GETTED:
                lab.text = "TEXT_ONLINE_03";
                nowSp.gameObject.SetActive(false);
                beforeSp.gameObject.SetActive(true);
                laterSp.gameObject.SetActive(false);
                // Claimed cards show the Before sprite with a grey icon.
                iconSp.GetComponent<UISprite>().color = FrameWork.Define.Gray;
                lab.color = Color.white;
                break;
            case ONLINE_TYPE.CANNOTGET:
                nowSp.gameObject.SetActive(false);
                beforeSp.gameObject.SetActive(false);
                // Cards that cannot be claimed show only the After sprite, and their label text is
                // left as it was.
                laterSp.gameObject.SetActive(true);
                lab.color = Color.white;
                break;
            default: break;
        }
    }

    #endregion
}
