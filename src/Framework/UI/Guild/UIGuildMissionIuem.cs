/*
 * One row of the guild mission list. InitView looks up the TaskTemplate for the mission id,
 * rebuilds the reward icons, and fills the name and contribution labels. It then picks one of two
 * progress bar and label pairs and one of three status buttons from the mission status. The single
 * status button dispatches on the stored status to OnGetAward, OnGoto or a popup. m_status mirrors
 * the status for the list's sort, OnChangeView forces both values to 3 after a successful claim,
 * and a UINotify_Update_GuildMissionItem notification re-initialises the row whose template id
 * matches.
 */
using System;
using FrameWork;
using UnityEngine;
using System.Collections.Generic;

public partial class UIGuildMissionItem : MonoBehaviour {
    [NguiBufField(0)]private UILabel m_labMissionName;//任务名
    [NguiBufField(1)]private UILabel m_labMissionCBValue;//任务对应奖励的贡献值
    [NguiBufField(2)]private UIProgressBar m_proNotFinish;//未完成，进度条
    [NguiBufField(3)]private UILabel m_labNotFinish;
    [NguiBufField(4)]private UIProgressBar m_proFinish;//完成，贡献值
    [NguiBufField(5)]private UILabel m_labFinish;
    [NguiBufField(6)]private Transform m_tfButtonStatus2;//已领取
    [NguiBufField(7)]private Transform m_tfButtonStatus1;//领取
    [NguiBufField(8)]private Transform m_tfButtonStatus3;//前往
    [NguiBufField(9)]private Transform m_tfMissionBtn;//任务状态按钮
    [NguiBufField(10)]private Transform m_awardList;//任务奖励
    public GameObject m_awardPref;//奖励物品列表预制件


    private GuildMissionInfo m_MissionInfo;
    private TaskTemplate m_itTask;
    private Transform[] m_tfButtonStatus;
    public int m_status;

    void Awake() {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfMissionBtn, OnMissionBtn, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Index i - 1 holds the button for status i, so statuses 1 to 3 map to Status1, Status2
        // and Status3.
        m_tfButtonStatus = new Transform[3];
        m_tfButtonStatus[0] = m_tfButtonStatus1;
        m_tfButtonStatus[1] = m_tfButtonStatus2;
        m_tfButtonStatus[2] = m_tfButtonStatus3;
        Utils.Register(UIGameMsgType.UINotify_Update_GuildMissionItem
                     , this, ChangeBoxItemView);
    }

    /// <summary>
    /// Every row receives the notification, but only the one showing the same template id rebuilds;
    /// a null payload is ignored.
    /// </summary>
    public void ChangeBoxItemView(object obj) {
        if (obj != null) {
            GuildMissionInfo info = (GuildMissionInfo)obj;
            if (info.ID == m_itTask.TemplateId) {
                InitView(info);
            }
        }
    }

    public void InitView(GuildMissionInfo MissionInfo) {
        m_itTask = TemplateMgr<TaskTemplateMgr, TaskTemplate>.Dic[MissionInfo.ID];
        InitAwards(m_itTask.Awards);
        m_labMissionName.text = m_itTask.Desc;
        m_labMissionCBValue.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_CONTRIBUTION"), m_itTask.Guildexp);
        m_MissionInfo = MissionInfo;
        // m_status is public because UIGuildMission's sort reads it.
        m_status = MissionInfo.Status;
        // Every status other than NOTFINISH uses the Finish bar and label, and NOTFINISH uses the
        // NotFinish pair.
        if (MissionInfo.Status != (int)TaskState.NOTFINISH) {
            Utils.SetActive(m_proNotFinish.transform, false);
            Utils.SetActive(m_labNotFinish.transform, false);
            Utils.SetActive(m_proFinish.transform, true);
            Utils.SetActive(m_labFinish.transform, true);
            
            m_proFinish.value = MissionInfo.Progress / m_itTask.Progress;
            m_labFinish.text = MissionInfo.Progress + " /" + m_itTask.Progress;
        } else {
            Utils.SetActive(m_proNotFinish.transform, true);
            Utils.SetActive(m_labNotFinish.transform, true);
            Utils.SetActive(m_proFinish.transform, false);
            Utils.SetActive(m_labFinish.transform, false);
            // Both operands are cast to float. Example: progress 3 of 5 gives 0.6.
            m_proNotFinish.value = (float)MissionInfo.Progress / (float)m_itTask.Progress;
            m_labNotFinish.text = MissionInfo.Progress + " /" + m_itTask.Progress;
        }

        // Shows only the button whose index plus one equals the status; a status outside 1 to 3
        // hides all three.
        for (int i = 1; i < m_tfButtonStatus.Length+1; i++) {
            if (i == m_MissionInfo.Status) {
                Utils.SetActive(m_tfButtonStatus[i - 1], true);
            } else {
                Utils.SetActive(m_tfButtonStatus[i - 1], false);
            }
        }
    }

    public void OnChangeView() {
        // Sets status 3 on the stored info as well as on m_status, so a later OnMissionBtn and the
        // list sort both see 3.
        m_MissionInfo.Status = 3;
        m_status = 3;
        for (int i = 1; i < m_tfButtonStatus.Length+1; i++) {
            if (i == m_MissionInfo.Status) {
                Utils.SetActive(m_tfButtonStatus[i - 1], true);
            } else {
                Utils.SetActive(m_tfButtonStatus[i - 1], false);
            }
        }
    }

    public void OnGetAward() {
        // The collider is disabled before the request, so repeated taps do not send more claims
        // for this row.
        m_tfMissionBtn.GetComponent<BoxCollider>().enabled = false;
        GuildMgr.Instance().GetMissionAward(m_MissionInfo.ID, delegate (bool IsGetAward) {
            if (IsGetAward) {
                // On success the row switches to status 3, self info is requested again, and the
                // rewards are shown.
                OnChangeView();
                GuildMgr.Instance().GetSelfInfo(null);
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(m_itTask.Awards, null);
            }
        });
    }

    void OnMissionBtn(object obj) {
        // Dispatches on the stored status; a value that matches none of the three TaskState cases
        // does nothing.
        switch (m_MissionInfo.Status) {
            case (int)TaskState.FINISH:
                OnGetAward();
                break;
            case (int)TaskState.NOTFINISH:
                OnGoto();
                break;
            case (int)TaskState.COMPLETE:
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_MESSAGE_24");
                m_tfMissionBtn.GetComponent<BoxCollider>().enabled = false;
                break;
        }
    }

    /// <summary>
    /// Rebuilds the reward icons: the existing grid children are destroyed, then one m_awardPref
    /// instance per item is placed under m_awardList.
    /// </summary>
    void InitAwards(List<Item> items) {
        //先释放奖励物品列表
        List<Transform> awardlist = m_awardList.GetComponent<UIGrid>().GetChildList();
        foreach (Transform obj in awardlist) {
            UnityEngine.Object.DestroyObject(obj.gameObject);
        }
        m_awardList.GetComponent<UIGrid>().GetChildList().Clear();
        //然后再开始创建物品列表
        foreach (Item item in items) {
            GameObject awardbj = (GameObject)GameObject.Instantiate(m_awardPref);
            awardbj.transform.parent = m_awardList;
            awardbj.transform.localPosition = Vector3.zero;
            // Local position and scale are reset after parenting, so each icon sits at the grid's
            // origin with unit scale before the grid lays it out.
            awardbj.transform.localScale = Vector3.one;
            awardbj.GetComponent<UIItemIcon>().Set(item, false);
        }
        // repositionNow asks the UIGrid to lay out the new icons on its next update rather than at
        // once.
        m_awardList.GetComponent<UIGrid>().repositionNow = true;
    }

}
