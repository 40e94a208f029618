/*
 * Shows the daily sign-in button only while the player's UserPanTimes is zero, and toggles its
 * 'new' mark. The mark is lit when GetReward is 0 or when the bag holds at least the item count
 * required by the activity template that BoxRewardId selects. It is recomputed on enable, on
 * sign-view status and info-change messages, and on new-item messages carrying that template's
 * item id.
 */
using UnityEngine;

using FrameWork;

public class UIDailySignButton : MonoBehaviour 
{
    Transform newTf;        //按钮可领取状态

    Player m_player;
    #region mono
    void Awake()
    {
        m_player = Singleton<GameMgr>.Instance().Self;
        // Checked once at wake; a later change of UserPanTimes does not show or hide the button
        // here.
        this.gameObject.transform.gameObject.SetActive(Singleton<GameMgr>.Instance().Self.UserPanTimes == 0);
        Utils.OnClick(this.transform, OnShowSignView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        newTf = transform.FindChild("new");

        Utils.Register(UIGameMsgType.UINotify_SignView_Status, this, ChangeReWardStatus); //玩战斗之后，签到按钮会进行刷新
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, ChangeReWardStatus);    // 签到页面的数据更新的时候，签到按钮会进行刷新
        
        Utils.Register(UIGameMsgType.UINotify_New_Item, this, OnGetNewItem); //点击拾取道具进行

    }

    void OnGetNewItem(object obj)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (obj == null)
            return;

        // The payload is treated as a boxed int item id; only the item that the sign reward counts
        // triggers a refresh.
        if ((int)obj != TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[m_player.BoxRewardId].ActiveCondition.ItemTemplateId)
        {
            return;
        }

        ChangeReWardStatus(obj);
    }

    //轮次返回之后，按钮的状态刷新
    void OnEnable()
    {
        ChangeReWardStatus(null);
    }
    #endregion

    void ChangeReWardStatus(object o)
    {
        // A refresh is skipped while the button is hidden; OnEnable recomputes it when the button
        // is shown again.
        if (!this.gameObject.activeInHierarchy)
            return;

        int Num = Singleton<Bag>.Instance().GetItemNum(TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[m_player.BoxRewardId].ActiveCondition.ItemTemplateId);
        int ItemNum = TemplateMgr<ActivityTemplateMgr, ActivityTemplate>.Dic[m_player.BoxRewardId].ActiveCondition.Num;

        // E.g. with GetReward 1 and the template requiring 5, holding 3 items hides the mark and
        // holding 5 shows it.
        Utils.SetActive(newTf, (m_player.GetReward == 0 || Num >= ItemNum)); 
    }

    void OnShowSignView(object obj)
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.DAILYSIGNTASK);
    }
}
