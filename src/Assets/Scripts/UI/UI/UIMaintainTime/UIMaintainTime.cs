/*
 * Shows a maintenance countdown driven by clock notifications and sends a close notice when the
 * user confirms or the countdown reaches zero. Only clocks keyed MaintainTime are handled, and
 * other clocks on the same channel are ignored.
 */
using FrameWork;
using UnityEngine;

public class UIMaintainTime : MonoBehaviour
{
    [NguiBufField(0)]
    UILabel m_ServiceTime;

    [NguiBufField(1)]
    UILabel m_CounhtDown;

    [NguiBufField(2)]
    UILabel m_BackGroundMessage;

    [NguiBufField(3)]
    Transform m_SureButton;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_SureButton, cancel);
        Utils.Register(UIGameMsgType.UINotify_Fresh_Time, this, OnRefreshTime);
    }

    void OnRefreshTime(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (obj == null)
            return;

        // The payload must be a Clock, because any other type would throw on this cast.
        Clock c = (Clock)obj;
        if (c.Key != EN_CLOCK_TYPE.MaintainTime)
            return;

        m_CounhtDown.text = Utils.FomatTime(c.leftSecond);

        m_BackGroundMessage.text = Localization.Get("TEXT_MAINTAINTIME_LABEL") + "\n" + Define.EXTENDINFO;

        // At exactly zero seconds the window closes the same way as through the confirm button, by
        // notifying whoever listens for the close message.
        if (c.leftSecond == 0)
            cancel(null);
    }

    void cancel(GameObject obj)
    {
        Utils.Notify(UIGameMsgType.UINotify_Close_MaintainTime, null);
    }
}
