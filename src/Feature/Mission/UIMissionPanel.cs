/*
 * Lists the missions of one type in a grid whose rows are named status_id. InitMissions creates
 * one row per mission and records it by id. Status refreshes and chain swaps rename the row and
 * set repositionNow, which makes the grid sort again through SortingMission.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionPanel : MonoBehaviour {
    
    Transform m_transform;
    Transform m_grid;
    Transform m_bar;
    public GameObject m_missionPref;
    Dictionary<int, Transform> m_missionList = new Dictionary<int, Transform>();

    void Awake() {
        m_transform = transform;
        m_grid = m_transform.FindChild("List/Grid");
        m_bar = m_transform.FindChild("VerticalBar");
        m_grid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Custom;
        m_grid.GetComponent<UIGrid>().onCustomSort = SortingMission;
    }

    void OnEnable() {
        m_bar.GetComponent<UIScrollBar>().value = 0;
    }

    /// <summary>
    /// Mission 21001 always sorts first. Otherwise, rows with the same status order by id, a
    /// FINISHED row sorts ahead of any other status, and the remaining statuses order by their
    /// numeric value; for example, a FINISHED row with id 500 comes before an unfinished row with
    /// id 100.
    /// </summary>
    private int SortingMission(Transform a, Transform b) {
        string[] stra = a.name.Split('_');
        string[] strb = b.name.Split('_');
        if (int.Parse(stra[1]) == 21001 && int.Parse(strb[1]) == 21001) {
            return 0;
        }
        if (int.Parse(stra[1]) == 21001) {
            return -1;
        }
        if (int.Parse(strb[1]) == 21001) {
            return 1;
        }
        if (stra[0].Equals(strb[0])) {
            return int.Parse(stra[1]).CompareTo(int.Parse(strb[1]));
        }
        if (int.Parse(stra[0]) == ((int)MissionStatus.FINISHED)) {
            return -1;
        }
        if (int.Parse(strb[0]) == ((int)MissionStatus.FINISHED)) {
            return 1;
        }
        return int.Parse(stra[0]).CompareTo(int.Parse(strb[0]));
    }

    public void OnRefreshMission(Mission mission) {
        if (!m_missionList.ContainsKey(mission.Id)) { return; }
        m_missionList[mission.Id].name = (int)mission.Status + "_" + mission.Id;
        m_grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Called by a row after it swaps to its next chained mission: the row is stored under the new
    /// id and renamed so it sorts by the new status and id.
    /// </summary>
    void OnRefreshMission(Transform mt, Mission mission) {
        m_missionList[mission.Id] = mt;
        mt.name = (int)mission.Status + "_" + mission.Id;
        m_grid.GetComponent<UIGrid>().repositionNow = true;
    }

    public void InitMissions(Mission mission) {
        var o = (GameObject)GameObject.Instantiate(m_missionPref);
        o.transform.parent = m_grid;
        o.transform.localPosition = Vector3.zero;
        o.transform.localScale = Vector3.one;
        o.name = (int)mission.Status + "_" + mission.Id;
        // Dictionary.Add throws if the same mission id is added twice to this panel.
        m_missionList.Add(mission.Id, o.transform);
        o.GetComponent<UIMissionItem>().Callback = OnRefreshMission;
        o.GetComponent<UIMissionItem>().InitMission(mission);
        m_grid.GetComponent<UIGrid>().repositionNow = true;
    }

    public void OneKeyGetAward(Mission mission) {
        m_grid.GetComponent<UIGrid>().GetChildList().ForEach((p) => {
            // The row is found by its current status_id name, so the mission passed in must carry
            // the status the row was last named with.
            if (p.name == (int)mission.Status + "_" + mission.Id) {
                p.GetComponent<UIMissionItem>().OnGetAward();
            }
        });
    }
}
