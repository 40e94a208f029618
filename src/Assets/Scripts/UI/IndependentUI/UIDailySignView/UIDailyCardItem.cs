/*
 * Draws one daily sign-in card for a SignTemplate id, where ids start at 0, and claims that day's
 * reward. Initview fills the fixed texts and icon, then InitDynamicPart picks a state by comparing
 * the id with the player's LoginDays and GetReward. Earlier days show as claimed, today's card can
 * be claimed while GetReward is 0, and later days only show a notice. A claim sends
 * gainDailyReward; on success the award popup lists the day's item and activity points, GetReward
 * becomes 1, and the card redraws itself.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class UIDailyCardItem : MonoBehaviour
{
    private int m_signId;

    private Transform m_now;
    private Transform m_other;
    private Transform m_getted;

    private UISprite m_icon;

    private UILabel  m_dayLabel;
    private UILabel  m_awardLabel;
    private UILabel  m_activityLabel;

    private BoxCollider m_boxcol;

    private FrameWork.Player m_player;

    private void Awake()
    {
        Transform bg = transform.Find("BgFrame");

        m_now   = bg.Find("Now");
        m_other = bg.Find("Other");
        m_getted= bg.Find("Getted");

        m_icon  = transform.Find ("Icon").GetComponent<UISprite>();

        m_dayLabel       = transform.Find("Label/DayLab")
                                    .  GetComponent<UILabel>();

        m_awardLabel     = transform.Find("Label/AwardLab/Award/Label")
                                    .GetComponent<UILabel>();

        m_activityLabel  = transform.Find("Label/AwardLab/Activity/Label")
                                    .GetComponent<UILabel>();

        m_boxcol         = GetComponent<BoxCollider>();
        m_player         = Singleton<GameMgr>.Instance().Self;
    }


    public void Initview(int signId)
    {
        m_signId = signId;

        InitStaticPart(signId);
        InitDynamicPart(signId);
    }

    private void InitStaticPart(int signId)
    {
        SignTemplate signT = FrameWork.TemplateMgr<SignTemplateMgr, SignTemplate>.Dic[signId];

        // signId starts at 0, so the card for id 0 is labelled as day 1.
        m_dayLabel      .text = string.Format(Localization.Get("TEXT_DAILYSIGNTASK_06"), signId + 1);
        m_awardLabel    .text = signT.AwardItem.Num.ToString();
        Utils.SetIcon(m_icon, signT.AwardItem);
        // "+" marks the activity points that come with this day's award.
        m_activityLabel .text = "+" + signT.UserActivity.Num;
    }

    #region private void InitDynamicPart(int signId)
    public void InitDynamicPart(int signId)
    {
        if (signId < m_player.LoginDays) //已经领取
        {
            // Past days use the same state string, disabled collider and blue label as today's
            // card after it is claimed.
            Utils.StateController("011", m_now, m_other, m_getted);

            m_boxcol.      enabled = false;
            m_dayLabel.color       = NGUIMath.HexToColor(0x4053D1FF);
        }
        else if (signId == m_player.LoginDays)
        {
            // GetReward 0 means today's reward is still open; any other value is treated as
            // claimed.
            if (m_player.GetReward == 0)         //可领取
            {
                Utils.StateController("100", m_now, m_other, m_getted);

                m_boxcol.       enabled = true;
                // Only this branch binds GetSignAward; the future branch binds a notice popup, and
                // the past branch only turns the collider off.
                Utils.OnClick(transform, GetSignAward,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                m_dayLabel.     color   = NGUIMath.HexToColor(0xAA370AFF);
            }
            else                                //已领取
            {
                Utils.StateController("011", m_now, m_other, m_getted);

                m_boxcol.       enabled = false;
                m_dayLabel.     color   = NGUIMath.HexToColor(0x4053D1FF);
            }
        }
        else                                    //签到天数大于本日,预显示
        {
            Utils.StateController("010", m_now, m_other, m_getted);

            // Future cards stay clickable, but a click only pops the LoginAward text.
            m_boxcol.   enabled = true;

            Utils.OnClick(transform, o =>
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(Localization.Get("LoginAward"));
                },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
            m_dayLabel.     color   = NGUIMath.HexToColor(0x4053D1FF);
        }
    }
    #endregion

    #region Service
    #region public void GetSignAward()
    /// <summary>
    /// The null default lets it serve as the click handler and also be called directly by
    /// UIDailySignView. Checking GetReward again means a click after claiming shows TEXT_GETDAILY
    /// instead of sending a second request.
    /// </summary>
    public void GetSignAward(GameObject go = null)
    {
        if (m_player.GetReward == 0)
        {
            RequestSignReward();
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_GETDAILY");
        }
    }
    #endregion
    
    public void RequestSignReward()
    {
        JsonObject reqJson = new JsonObject();
        reqJson["uid"]       = m_player.Uid;
        // Sends the player's LoginDays rather than this card's id; the two are equal on today's
        // card, the only card that calls this.
        reqJson["loginDays"] = m_player.LoginDays;
        reqJson["deviceID"] = MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId;
        MonoSingleton<Net>.Instance().Request(RequestPro.gainDailyReward, reqJson, ResponseSignData);
    }

    private void ResponseSignData(JsonObject signMsg)
    {
        gainDailyReward signMessage = new gainDailyReward(signMsg);
        int result = signMessage.result;

        if (result == 0)
        {
            GetSignItems();
            OnSignSuccess();
        }
        else if (result == -1)
        {
            // -1 opens the VIP limit popup and leaves GetReward as it was.
            Singleton<UIPopsMgr>.Instance().ShowVipLimitPop();
        }
        else if (result == -2)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("DEVICE_ALREADY_GET");
            // Failures other than -1 keep GetReward at 0, so the reward can be requested again.
            m_player.GetReward = 0;
        }
        else
        {
            Debuger.Log("领取失败");
            m_player.GetReward = 0;
        }
    }
    #endregion

    private void GetSignItems()
    {
        List<Item> items = new List<Item>();
        // LoginDays is the template key, matching the day sent to the server.
        items.Add(FrameWork.TemplateMgr<SignTemplateMgr, SignTemplate>.Dic[m_player.LoginDays].AwardItem);
        items.Add(FrameWork.TemplateMgr<SignTemplateMgr, SignTemplate>.Dic[m_player.LoginDays].UserActivity);
        Singleton<UIPopsMgr>.Instance().CreateAwardPop(items, null);
    }

    private void OnSignSuccess()
    {
        // Setting the flag before redrawing sends InitDynamicPart into the claimed branch, which
        // turns the collider off.
        m_player.GetReward = 1;
        InitDynamicPart(m_signId);
    }
}
