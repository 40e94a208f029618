/*
 * Guild mission popup: it shows the player's weekly contribution and a progress bar across the box
 * thresholds from TaskBoxTemplate. Below that it builds one pooled box card per GuildBoxesList
 * entry and one pooled mission card per GuildMissionlList entry. Both lists are rebuilt on every
 * enable and again on the self-info and mission-list notifications. Mission cards are ordered by
 * their public m_status through SortGuildMission. The claim-all button requests the award for
 * every mission with status 2 and updates each claimed card in place.
 */
using System;
using FrameWork;
using UnityEngine;
using System.Collections;

public class UIGuildMission : UIPopView {
    [NguiBufField(0)]private UILabel m_labWeekCBValue;//本周的累计贡献值
    [NguiBufField(1)]private UIProgressBar m_progress; //本周贡献的进度条
    [NguiBufField(2)]private Transform m_tfMissionDesBtn; //说明按钮
    [NguiBufField(3)]private Transform m_tfGetAward; //全部领取按钮
    [NguiBufField(4)]private Transform m_close;    
    [NguiBufField(5)]private UIScrollView m_missionScrollview;
    [NguiBufField(6)]private UIGrid m_missionGrid;
    [NguiBufField(7)]private Transform m_tfmissionItem;
    [NguiBufField(8)]private UIGrid m_boxGrid;
    [NguiBufField(9)]private Transform m_tfboxItem;

    private Utils.SimplePool<UIGuildMissionItem> m_missionPool;
    private Utils.SimplePool<UIGuildBoxItem> m_missionBoxPool;


    void Awake() {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_close, delegate(GameObject go) {
            Utils.SetActive(transform, false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfMissionDesBtn, delegate(GameObject go) {
            Singleton<UIPopsMgr>.Instance().ShowRuleDescribe(
                "TEXT_GUILD_TITLE_MISSIONDES", "TEXT_GUILD_LABEL_48");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfGetAward, OnGetAllAward, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_missionPool = new Utils.SimplePool<UIGuildMissionItem>(m_tfmissionItem);
        m_missionBoxPool = new Utils.SimplePool<UIGuildBoxItem>(m_tfboxItem);
        m_missionGrid.sorting = UIGrid.Sorting.Custom;//按成员排序规则
        m_missionGrid.onCustomSort = SortGuildMission;
        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo,
                       this, UpdateBox);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildMissionList,
                        this, UpdateMission);
    }

    /// <summary>
    /// Maps status 2 to "1", status 1 to "2" and status 3 to "3", then compares the strings, so the
    /// order is status 2, status 1, then status 3. Status 0 also maps to "3"; for statuses 0 to 3
    /// each key is a single digit.
    /// </summary>
    int SortGuildMission(Transform a, Transform b) {
        string Left = (a.GetComponent <UIGuildMissionItem>().m_status == 3) ? "3" 
                        : (3 - a.GetComponent<UIGuildMissionItem>().m_status).ToString();
        string Right = (b.GetComponent<UIGuildMissionItem>().m_status == 3) ? "3" 
                        : (3 - b.GetComponent<UIGuildMissionItem>().m_status).ToString();
        return Left.CompareTo(Right);
    }

    void OnGetAllAward(object obj) {
        foreach (GuildMissionInfo item in GuildMgr.Instance().GuildMissionlList) {
            // Status 2 is the claimable state here; each mission is requested separately, so
            // several award popups can appear.
            if (item.Status == 2) {
                // itTask is declared inside the loop, so each callback uses its own mission's
                // template.
                TaskTemplate itTask = TemplateMgr<TaskTemplateMgr, TaskTemplate>.Dic[item.ID];
                GuildMgr.Instance().GetMissionAward(item.ID, delegate (bool IsGetAward) {
                    if (IsGetAward) {
                        GuildMgr.Instance().GetSelfInfo(null);
                        Singleton<UIPopsMgr>.Instance().CreateAwardPop(itTask.Awards, null);
                        // Find looks the card up by the template's TemplateId, while cards are
                        // created under item.ID, so the two must be equal for the lookup to
                        // succeed.
                        m_missionGrid.transform.Find(itTask.TemplateId.ToString()).GetComponent<UIGuildMissionItem>().OnChangeView();
                    }
                });
            }
        }
    }


    /// <summary>
    /// Maps _num onto a bar split into equal parts between unequally spaced thresholds,
    /// interpolating linearly inside a part. _num is inserted into _list and the list is sorted, so
    /// the caller's list is changed, and the list needs at least one threshold. Example: thresholds
    /// 100, 300 and 600 with _num 200 give the list 100, 200, 300, 600 and index 1, so the result
    /// is (1 + 100/200) * 1/3 = 0.5.
    /// </summary>
    public float GetInequalityProgress(ArrayList _list, int _num)
    {
        _list.Add(_num);
        _list.Sort();

        // IndexOf finds the first match, so a _num equal to a threshold lands just before it.
        // Example: 300 gives index 1 and (1 + 200/200) / 3 = 2/3.
        int index = _list.IndexOf(_num);
        if (index == 0)
        {
            // Below the first threshold the first part fills in proportion. Example: 50 against
            // 100 gives 0.5 / 3.
            return (float)_num / (float)Utils.TryParseInt(_list[1]) * (1.0f / (_list.Count - 1));
        }
        else if (index == _list.Count - 1)
        {
            // At or above the highest threshold the bar is full.
            return 1.0f;
        }
        else
        {
            return (index + (float)(_num - Utils.TryParseInt(_list[index - 1])) / (float)(Utils.TryParseInt(_list[index + 1]) - Utils.TryParseInt(_list[index - 1]))) * (1.0f / (_list.Count - 1));
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        UpdateMission();
        UpdateBox();
    }

    void UpdateBox(object obj = null) {
        ulong exp = GuildMgr.Instance().SelfMemberInfo.Experience;
        m_labWeekCBValue.text = exp.ToString();
        ArrayList arrl = new ArrayList();
        foreach (TaskBoxTemplate item in TemplateMgr<TaskBoxTemplateMgr, TaskBoxTemplate>.Dic.GetTotalDic)
        {
            arrl.Add(item.Exp);
        }
        // arrl is built fresh on every call because GetInequalityProgress adds _num to it.
        m_progress.value = GetInequalityProgress(arrl, (int)exp);

        m_missionBoxPool.DestoryAll();
        // Box cards are named by their index, and each gets exp along with its GuildBoxesList
        // entry.
        for (int i = 0; i < GuildMgr.Instance().GuildBoxesList.Length; i++) {
            UIGuildBoxItem card = m_missionBoxPool.Create(i.ToString(), m_boxGrid.transform,
                                                   Vector3.zero, i.ToString());
            card.InitView(i, GuildMgr.Instance().GuildBoxesList[i], exp);
        }
        m_boxGrid.Reposition();
    }

    void UpdateMission(object obj = null) {
        m_missionPool.DestoryAll();
        foreach (GuildMissionInfo item in GuildMgr.Instance().GuildMissionlList) {
            UIGuildMissionItem card = m_missionPool.Create(item.ID.ToString(), m_missionGrid.transform,
                                                   Vector3.zero, item.ID.ToString());
            card.InitView(item);
        }
        // Reposition applies SortGuildMission to the fresh cards.
        m_missionGrid.Reposition();
        m_missionScrollview.ResetPosition();
    }
}
