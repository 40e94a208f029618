/*
 * Sets a mission-type tab's caption, in both its normal and selected labels, to the localized type
 * name, and shows the mark child when that type has any finished missions.
 */
using UnityEngine;

public class UIMissinoLabel : MonoBehaviour {

    Transform m_transform;
    Transform m_mark;
    MissionType m_type;

    void Awake() {
        m_transform = transform;
        m_mark = m_transform.FindChild("mark");
    }

    public void InitLabel(MissionType type) {
        m_transform.FindChild("Type").GetComponent<UILabel>().text = Localization.Get(type.ToString());
        m_transform.FindChild("select/Type").GetComponent<UILabel>().text = Localization.Get(type.ToString());
        m_mark.gameObject.SetActive(Singleton<MissionMgr>.Instance().GetFinishedMissionNum(type) > 0);
    }
}
