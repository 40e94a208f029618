/*
 * Mission popup with daily and achievement tabs. InitView tears down earlier panels, then creates
 * one UIMissionPanel per tab, linked to that tab's toggle, and fills the panels from the mission
 * manager's data; it hides the popup when there are no missions. Fresh_Mission_Status messages
 * from rows update the manager, re-sort the matching panel and refresh its tab mark. The one-key
 * button claims every FINISHED mission through its panel's row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionView : UIPopView {

    Transform m_cancel;
    Transform m_togDailyMission;
    Transform m_togAchieveMission;
    Transform m_typePanels;
    Transform m_OneKeyGetAward;
    public GameObject m_typePref;
    public GameObject m_labelPref;

    Dictionary<MissionType, UIMissinoLabel> m_labelTran = new Dictionary<MissionType, UIMissinoLabel>();
    Dictionary<MissionType, UIMissionPanel> m_panelTran = new Dictionary<MissionType, UIMissionPanel>();
    
    void Awake() {
        m_togDailyMission = transform.FindChild("Title/DailyMission");
        m_togAchieveMission = transform.FindChild("Title/AchieveMission");
        m_typePanels = transform.FindChild("Typepanels");
        m_cancel = transform.FindChild("UIFrame/Cancel");
        m_OneKeyGetAward = transform.FindChild("getAward");
        UIEventListener.Get(m_cancel.gameObject).onClick = OnBackEvent;
        UIEventListener.Get(this.m_OneKeyGetAward.gameObject).onClick = this.OneKeyGetMissionAward;
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Fresh_Mission_Status, this, OnChangeStatus);
    }

    void OnChangeStatus(object obj) {
        if (!gameObject.activeInHierarchy) return;
        if (obj == null) return;
        var mission = (Mission)obj;
        // The manager is updated before the panel check, so the status is stored even for a type
        // that has no panel.
        Singleton<MissionMgr>.Instance().SetMissionStatus(mission);
        if (!m_panelTran.ContainsKey(mission.Template.Type)) { return; }
        m_panelTran[mission.Template.Type].OnRefreshMission(mission);
        m_labelTran[mission.Template.Type].InitLabel(mission.Template.Type);
    }

    public void InitView(params object[] args) {
        // Panels from a previous InitView are destroyed and both dictionaries cleared, because
        // InitMissionLabel uses Add, which throws on a type that is already present.
        DestoryList();
        InitLabel();
        InitMission();
    }

    private void InitLabel() {
        // With no missions the popup hides itself and no tabs or panels are built.
        if (Singleton<MissionMgr>.Instance().Count <= 0) {
            gameObject.SetActive(false);
            return;
        }
        InitMissionLabel(m_togDailyMission, MissionType.DAILY_MISSION);
        InitMissionLabel(m_togAchieveMission, MissionType.ACHIEVE_MISSION);
        ResetToggle();
    }

    private void InitMissionLabel(Transform toggle, MissionType type) {
        toggle.GetComponent<UIMissinoLabel>().InitLabel(type);
        m_labelTran.Add(type, toggle.transform.GetComponent<UIMissinoLabel>());
        var clone = (GameObject)GameObject.Instantiate(m_typePref);
        clone.transform.parent = m_typePanels;
        clone.transform.localPosition = Vector3.zero;
        clone.transform.localScale = Vector3.one;
        clone.name = ((int)type).ToString();
        // The toggle's activate list holds this panel clone, tying the panel's visibility to its
        // tab.
        toggle.GetComponent<UIToggledObjects>().activate.Add(clone);
        m_panelTran.Add(type, clone.transform.GetComponent<UIMissionPanel>());
    }

    private void DestoryList() {
        foreach (var pl in m_panelTran.Values) {
            if (pl != null) {
                GameObject.DestroyObject(pl.gameObject);
            }
        }
        m_togDailyMission.GetComponent<UIToggledObjects>().activate.Clear();
        m_togAchieveMission.GetComponent<UIToggledObjects>().activate.Clear();
        m_labelTran.Clear();
        m_panelTran.Clear();
    }

    private void ResetToggle() {
        // The achievement toggle is set first and the daily toggle second, so if the two share a
        // group the daily tab ends up selected.
        m_togAchieveMission.GetComponent<UIToggle>().value = true;
        m_togDailyMission.GetComponent<UIToggle>().value = true;
    }

    private void InitMission() {
        var missions = Singleton<MissionMgr>.Instance().Data;
        var itr = missions.GetEnumerator();
        // Shows at most one step of each chain, relying on chain steps being adjacent in
        // enumeration order. For a chain 1→2→3 where 1 is GAINED, 1 is skipped and resets next, 2
        // is shown, and 3 is skipped because its key matches 2's Next.
        int next = -1;
        while (itr.MoveNext()) {
            var mission = itr.Current.Value;
            if (mission.Template.Next > 0 && mission.Status == MissionStatus.GAINED) {
                next = -1;
            } else if (next == itr.Current.Key) {
                next = mission.Template.Next;
            } else {
                m_panelTran[mission.Template.Type].InitMissions(mission);
                next = mission.Template.Next;
            }
        }
    }

    private void OneKeyGetMissionAward(object obj) {
        if (Singleton<MissionMgr>.Instance().Count <= 0) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_MISSION_01");
            return;
        }
        var missions = Singleton<MissionMgr>.Instance().Data;
        foreach (var mission in missions.Values) {
            // Only FINISHED missions are claimed, each through its row's OnGetAward, which sends
            // one request per mission.
            if (mission.Status != MissionStatus.FINISHED) { continue; }
            m_panelTran[mission.Template.Type].OneKeyGetAward(mission);
        }
    }
}
