/*
 * Popup that offers an online reward either normally or doubled. The normal button hides the popup
 * and runs the callback given to SetNormalGetAward, the double button hides it and opens the
 * diamond recharge view, and cancel only hides it. InitView shows twice the award count and the
 * total online minutes needed up to that reward.
 */
using UnityEngine;
using System;
using FrameWork;

// 在新的领取在线奖励时双倍领取
public class UIOnlineDoubleAward : MonoBehaviour 
{

    void Awake()
    {
        // 找到页面元素
        Transform BackBtn = transform.FindChild("Container/NormalButton");
        Transform AdsBtn = transform.FindChild("Container/DoubleButton");
        Transform CancelBtn = transform.FindChild("Container/Cancel");

        // 元素添加响应事件
        UIEventListener.Get(BackBtn.gameObject).onClick = OnNormalGetAward;
        UIEventListener.Get(AdsBtn.gameObject).onClick = OnDoubleGetAward;
        UIEventListener.Get(CancelBtn.gameObject).onClick = OnClose;
    }

    // 设置点击普通按钮时的回调
    // 领取在线奖励
    private Action m_Action;
    /// <summary>
    /// Only the last action set is kept. With none set, the normal button just closes the popup.
    /// </summary>
    public void SetNormalGetAward(Action action)
    {
        m_Action = action;
    }

    // 需要显示的领取的奖励
    public void InitView(OnLineTemplate line)
    {
        // 找到页面元素
        Transform AwardCard = transform.FindChild("Container/AwardCard");
        UISprite icon = AwardCard.FindChild("ImageBg/Icon").GetComponent<UISprite>();
        UILabel m_timeLab = AwardCard.FindChild("ImageBg/timeLab").GetComponent<UILabel>();

        // 设置icon
        Utils.SetIcon(icon, line.AwardItem, 90);
        AwardCard.FindChild("ImageBg/NumLab").GetComponent<UILabel>().text = (2 * line.AwardItem.Num).ToString();
        int totalTime = 0;
        // Sums Times for templates 0 through line.ID. For example, 60, 120 and 300 seconds for ID
        // 2 give 480, shown as 8 minutes. The integer division drops leftover seconds, so 90
        // becomes 1.
        for (int i = 0; i <= line.ID; i++)
        {
            totalTime += TemplateMgr<OnLineTemplateMgr, OnLineTemplate>.Dic[i].Times;
        }
        m_timeLab.text = string.Format(Localization.Get("TEXT_ONLINEDOUBLEAWARD_02"), (totalTime / 60).ToString());
    }

    // 领普通礼物
    void OnNormalGetAward(GameObject sender)
    {
        gameObject.SetActive(false);
        if (m_Action != null)
        {
            m_Action();
        }
    }

    // 领双倍礼物
    void OnDoubleGetAward(GameObject sender)
    {
        gameObject.SetActive(false);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Diamod);
    }

    void OnClose(GameObject sender)
    {
        gameObject.SetActive(false);
    }
}
