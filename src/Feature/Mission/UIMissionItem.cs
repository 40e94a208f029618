/*
 * Displays one mission row. InitMission fills in the name, description, progress, award icons and
 * the state of the action button. Clicking the button claims the award, shows a notice for an
 * already claimed mission, or calls OnGoto for any other status. Progress and status messages
 * carrying this row's mission id refresh the row, and status changes are passed on as
 * Fresh_Mission_Status so the view can re-sort rows and update its tab mark. After a successful
 * claim on a chained mission, the row reports the next mission through Callback and reloads itself
 * with it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;

public partial class UIMissionItem : MonoBehaviour {

    public delegate void MissionFreshDeleg(Transform mt, Mission mission);

    Transform m_transform;
    Transform m_awardList;
    Transform m_awardButton;
    UILabel m_name;
    UILabel m_progress;
    UILabel m_desc;
    public GameObject m_awardPref;

    Mission m_mission;
    List<Item> m_award;

    /// <summary>
    /// Must be set before a chained award is claimed; UIMissionPanel sets it so it can record and
    /// rename the row under the next mission's id.
    /// </summary>
    public MissionFreshDeleg Callback;

    void Awake() {
        m_transform = transform;
        m_name = m_transform.FindChild("name").GetComponent<UILabel>();
        m_progress = m_transform.FindChild("progress").GetComponent<UILabel>();
        m_desc = m_transform.FindChild("desc").GetComponent<UILabel>();
        m_awardList = m_transform.FindChild("Awards");
        m_awardButton = m_transform.FindChild("OnClick");
        UIListener();
    }

    void UIListener(){
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Change_Mission_Progress, this, OnChabgeProgress);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Change_Mission_Status, this, OnChangeStatus);
    }

    void OnChangeStatus(object obj) {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        if (m_mission.Id != ((Mission)obj).Id) return;
        m_mission = (Mission)obj;
        InitStatus(m_mission.Status);
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Fresh_Mission_Status, m_mission);
    }

    void OnChabgeProgress(object obj) {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        Mission mission = (Mission)obj;
        if (mission.Id != m_mission.Id) return;
        m_mission = mission;
        m_progress.text = m_mission.Progress + "/" + m_mission.Template.Progress;
    }

    public void InitMission(Mission mission) {
        m_mission = mission;
        // Mission 21001 shows the manager's XinShouAwards instead of the template awards while
        // IsXinShou is set and that list is not null.
        if (m_mission.Id == 21001 && Singleton<MissionMgr>.Instance().IsXinShou && Singleton<MissionMgr>.Instance().XinShouAwards != null) {
            m_award = Singleton<MissionMgr>.Instance().XinShouAwards;
        } else {
            m_award = m_mission.Template.Awards;
        }
        m_name.text = m_mission.Template.Name;
        m_desc.text = string.Format(m_mission.Template.Desc, m_mission.Template.Progress);
        // Targets of 100 or more are shown as a clamped, truncated percentage: 37 of 200 gives
        // 0.185 and shows 18%. Smaller targets show as a count such as 3/10.
        if (m_mission.Template.Progress >= 100) {
            float si = Mathf.Clamp((float)m_mission.Progress / (float)m_mission.Template.Progress, 0.0f, 1.0f);
            m_progress.text = string.Format("{0}%", ((int)(si * 100.0f)).ToString());
        } else {
            m_progress.text = string.Format("{0}/{1}", m_mission.Progress, m_mission.Template.Progress);
        }
        InitStatus(m_mission.Status);
        InitAwards(m_award);
    }

    private void InitStatus(MissionStatus status) {
        Utils.OnClick(m_awardButton, OnClickBt, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Each status from INVALID to GAINED has a child of the button named after it; only the
        // child matching the status is shown, and its status label gets the localized name.
        for (MissionStatus ms = MissionStatus.INVALID; ms <= MissionStatus.GAINED; ms++) {
            // INVALID has no child of its own. If the mission is INVALID, both ms and status step
            // to the next value so that child is shown; otherwise INVALID is skipped.
            if (ms == MissionStatus.INVALID) {
                if (ms == status) {
                    ms++;
                    status++;
                } else {
                    continue;
                }
            }
            m_awardButton.FindChild(ms.ToString()).gameObject.SetActive(ms == status);
            if (ms == status) {
                m_awardButton.FindChild(ms.ToString()+"/status").GetComponent<UILabel>().text = Localization.Get(ms.ToString());
            }
        }
    }

    private void OnClickBt(GameObject bt) {
        // Mission 20007 tries to claim its award on every click, whatever its status.
        if (m_mission.Id == 20007) {
            OnGetAward();
            return;
        }
        if (m_mission.Status == MissionStatus.GAINED) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(m_mission.Status.ToString());
        } else if (m_mission.Status == MissionStatus.FINISHED) {
            OnGetAward();
        } else {
            OnGoto();
        }
    }

    public void OnGetAward() {
        // The collider is off while the request is pending so repeated clicks send no second
        // claim; the callback turns it back on.
        m_awardButton.GetComponent<BoxCollider>().enabled = false;
        Singleton<MissionMgr>.Instance().GainAward(m_mission.Id, (data) => {
            m_awardButton.GetComponent<BoxCollider>().enabled = true;
            // An empty reply leaves the row unchanged.
            if (data.Length <= 0) { return; }
            // The result code defaults to -1 when missing, and both FINISHED and 0 count as
            // success.
            var status = (MissionStatus)Utils.GetInt((JsonObject)data[0], "result", -1);
            if (status == MissionStatus.FREEGOLDLIMIT) {
                Singleton<UIPopsMgr>.Instance().ShowVipLimitPop();
            } else if (status == MissionStatus.FINISHED || (int)status == 0) {
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(m_award);
                m_mission.Status = MissionStatus.GAINED;
                InitStatus(m_mission.Status);
                Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Fresh_Mission_Status, m_mission);
                // The next mission in the chain is swapped in only when its id is found in the
                // mission template table. The panel is told first through Callback, then the row
                // redraws with the new mission.
                if (m_mission.Template.Next > 0) {
                    var first = FrameWork.TemplateMgr<MissionTemplateMgr, MissionTemplate>.Dic[m_mission.Template.Next];
                    if (first == null) { return; }
                    Callback(transform, Singleton<MissionMgr>.Instance().Get(m_mission.Template.Next));
                    InitMission(Singleton<MissionMgr>.Instance().Get(m_mission.Template.Next));
                }
            }
        });
    
    }

    private void InitAwards(List<Item> items){
        // Old award icons are destroyed and the grid's child list is cleared before one new icon
        // per item is made from m_awardPref.
        List<Transform> list = m_awardList.GetComponent<UIGrid>().GetChildList();
        for (int i = 0; i < list.Count; i++) {
            GameObject.DestroyObject(list[i].gameObject);
        }
        m_awardList.GetComponent<UIGrid>().GetChildList().Clear();
        var itor = items.GetEnumerator();
        int index = 0;
        while(itor.MoveNext()){
            var o = (GameObject)GameObject.Instantiate(m_awardPref);
            o.transform.parent = m_awardList;
            o.transform.localPosition = Vector3.zero;
            o.transform.localScale = Vector3.one;
            o.GetComponent<UIItemIcon>().Set(itor.Current,false);
            index++;
        }
        // The grid lays out the new icons on its next update.
        m_awardList.GetComponent<UIGrid>().repositionNow = true;
    }
}
