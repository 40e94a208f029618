/*
 * Draws one activity reward box, with ids starting at 1, whose sprite depends on how its id
 * compares with the player's BoxRewardId: lower, equal and higher each get their own sprite, and
 * only the equal one is highlighted. InitView writes the cumulative point threshold and then calls
 * RefreshBoxAttributes, which also binds the click again. Clicking the current box with enough
 * points sends gainBoxReward. Any other click shows the reward preview through the owning
 * UIDailySignView, which redraws every box and moves the progress bar after a successful reply.
 */
using UnityEngine;
using SimpleJson;
using System.Collections.Generic;
using FrameWork;

public class UIActivityBoxItem : MonoBehaviour
{
    private int             m_boxId;
    private UISprite        m_icon;
    private TweenPosition   m_shake;
    private UIDailySignView m_udsv;
    private UILabel         m_activityLabel;
    private Transform       m_hasGetLabel;
    private FrameWork.Player          m_player;

    private void Awake()
    {
        m_icon          = transform.FindChild("Icon").GetComponent<UISprite>();
        m_shake         = m_icon.gameObject.GetComponent<TweenPosition>();
        m_activityLabel = transform.FindChild("Label").GetComponent<UILabel>();
        m_player        = Singleton<GameMgr>.Instance().Self;
    }

    public void InitView(int boxId, UIDailySignView udsv)
    {
        m_boxId = boxId;
        m_udsv  = udsv;

        int fullActivityNum = 0;
        // Sums ActiveCondition.Num for boxes 1 through m_boxId, so the label is a running total:
        // with needs of 20, 30 and 50, box 3 shows 100. Every id from 1 to m_boxId must exist in
        // the template dictionary.
        for (int i = 1; i <= m_boxId; i++)
        {
            fullActivityNum += FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[i].ActiveCondition.Num;
        }

        m_activityLabel.text = fullActivityNum.ToString();

        RefreshBoxAttributes();
    }

    public void RefreshBoxAttributes()
    {
        ActivityTemplate boxT = FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[m_boxId];

        // Resets shake, color, outline and size on each refresh, so a box that was current on an
        // earlier refresh loses its highlight; only the current-box branch sets them again.
        m_shake.enabled = false;
        m_activityLabel.color = NGUIMath.HexToColor(0x97FFFBFF);
        m_activityLabel.effectStyle = UILabel.Effect.None;
        m_activityLabel.fontSize = 20;
        if (m_boxId < m_player.BoxRewardId)
        {
            m_icon.spriteName = "img_dl_bx03";
        }
        else if (boxT.ID == m_player.BoxRewardId)
        {
            m_icon.spriteName = "img_dl_bx01";
            int num = Singleton<Bag>.Instance().GetItemNum(FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[m_player.BoxRewardId].ActiveCondition.ItemTemplateId);
            int activeNum = FrameWork.TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[m_player.BoxRewardId].ActiveCondition.Num;

            // The box shakes only when the bag's count of the condition item reaches this box's
            // own need, e.g. 30 held against 30 needed.
            if(num >= activeNum)
            {
                m_shake.enabled = true;
            }

            m_activityLabel.color = NGUIMath.HexToColor(0xFFF600FF);
            m_activityLabel.effectStyle = UILabel.Effect.Outline;
            m_activityLabel.fontSize = 25;
        }
        else
        {
            m_icon.spriteName = "img_dl_bx02";
        }

        m_icon.MakePixelPerfect();

        // The click is bound again on every refresh, and the closure captures the boxT looked up
        // above.
        Utils.OnClick(m_icon.transform, o =>
        {
            GetBoxAward(boxT);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void GetBoxAward(ActivityTemplate boxT)
    {
        // Any box other than the current one only shows its reward preview.
        if (boxT.ID != m_player.BoxRewardId)
        {
            ShowBoxAward(boxT);
            return;
        }

        // Too few points gives a popup and the preview instead of a server request.
        if (Singleton<Bag>.Instance().GetItemNum(boxT.ActiveCondition.ItemTemplateId) < boxT.ActiveCondition.Num)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_ENOUGHT_ACTIVE_POINT");
            ShowBoxAward(boxT);
        }
        else
        {
            RequestBoxReward();
        }
    }

    private void ShowBoxAward(ActivityTemplate boxT)
    {
        m_udsv.ShowBoxAward(boxT, gameObject);
    }

    #region Service

    private void RequestBoxReward()
    {
        JsonObject reqJson = new JsonObject();
        reqJson["uid"] = m_player.Uid;
        reqJson["deviceID"] = MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId;
        MonoSingleton<Net>.Instance().Request(RequestPro.gainBoxReward, reqJson, ResponseBoxData);
    }

    private void ResponseBoxData(JsonObject boxMsg)
    {
        gainBoxReward boxMessage = new gainBoxReward(boxMsg);
        int result = boxMessage.result;
        List<Item> awardList = boxMessage.AwardList;

        // 0 is success, -2 shows the device-already-claimed popup, and any other code is only
        // logged, with no message to the player.
        if (result == 0)
        {
            GetBoxItems(awardList);
            OnBoxSuccess(boxMessage.boxRewardId);
        }
        else if (result == -2)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("DEVICE_ALREADY_GET");
        }
        else
        {
            Debuger.Log("兑换失败result ID :" + result);
        }
    }
    #endregion

    private void GetBoxItems(List<Item> awardList)
    {
        // Closes an open preview before the award popup appears.
        m_udsv.DestoryPreView();
        Singleton<UIPopsMgr>.Instance().CreateAwardPop(awardList, null);
    }

    private void OnBoxSuccess(int boxRewardId)
    {
        // Box 1 also shows TEXT_UIACTIVITY_01; every success then redraws all boxes and animates
        // the bar using the id returned by the server.
        if (boxRewardId == 1)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_UIACTIVITY_01");
        }
        m_udsv.InitAndRefreshBoxItem();
        m_udsv.RefreshProgressBarCoroutine(boxRewardId);
    }
}
