/*
 * Registration dialog for a prize-room match. Each time it is enabled, it fills in the room name,
 * the entry conditions and the cost text from the room's detail in RoomMgr. Ensure sends the
 * registration request through NetMgr and hides the dialog; Cancel only hides it. prizeRoom must
 * be set before the object is enabled, because OnEnable reads it.
 */
using System;
using UnityEngine;
using FrameWork;

/// <summary>
/// 比赛场报名提示框：显示入场条件与报名费，确定后报名
/// </summary>
public class UITipView1 : MonoBehaviour
{
    public PrizeRoom prizeRoom;

    private UILabel m_roomName;
    private UILabel m_condition;
    private UILabel m_cost;

    void Awake()
    {
        m_roomName = transform.FindChild("RoomName").GetComponent<UILabel>();
        m_condition = transform.FindChild("Condition").GetComponent<UILabel>();
        m_cost = transform.FindChild("Cost").GetComponent<UILabel>();
        Utils.OnClick(transform.FindChild("Ensure"), OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(transform.FindChild("Cancel"), OnCancel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnEnable()
    {
        m_roomName.text = prizeRoom.RoomName;
        m_condition.text = string.Empty;
        m_cost.oldText = string.Empty;

        // The conditions come from the roomLimit map of the detail. The condition text is rebuilt
        // from empty on each enable, so reopening the dialog does not repeat earlier lines.
        PrizeRoomDetail detail = Singleton<RoomMgr>.Instance().PrizeRoomById(prizeRoom.RoomID).detail;
        foreach (string key in detail.roomLimit.Keys)
        {
            int value = Convert.ToInt32(detail.roomLimit[key]);
            // An entry whose value converts to 0 adds nothing at all, neither a condition nor a
            // cost.
            if (value == 0)
                continue;

            // Keys 1001, 1002 and 1004 append a formatted condition line, and 1003 and 1005 add
            // nothing. Any other key maps to a label id that goes into the cost text; an unlisted
            // key is parsed as the id itself, and an id of 0 or below is skipped.
            int labelId = -1;
            switch (key)
            {
                case "1001":
                    m_condition.text += string.Format(Localization.Get("TEXT_MATCHCONDITION01"), value);
                    break;
                case "1002":
                    m_condition.text += string.Format(Localization.Get("TEXT_MATCHCONDITION02"), value);
                    break;
                case "1004":
                    m_condition.text += string.Format(Localization.Get("TEXT_MATCHCONDITION03"), value);
                    break;
                case "1003":
                case "1005":
                    break;
                case "2001":
                    labelId = 1001;
                    break;
                case "2002":
                    labelId = 2001;
                    break;
                case "2003":
                    labelId = 1101;
                    break;
                case "fatigue":
                // fatigue and 1201 share label id 1201.
                case "1201":
                    labelId = 1201;
                    break;
                default:
                    labelId = Utils.TryParseInt(key);
                    break;
            }
            if (labelId > 0)
            {
                m_cost.oldText += Utils.GetLabelById(labelId) + "0x0" + value + " ";
            }
        }
    }

    private void OnEnsure(GameObject go)
    {
        // The second argument is true only for rooms whose type is WHOLE_DAY_OPEN.
        MonoSingleton<NetMgr>.Instance().RequestRegistration(prizeRoom.RoomID, prizeRoom.Type == PrizeMatchType.WHOLE_DAY_OPEN);
        gameObject.SetActive(false);
    }

    private void OnCancel(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
