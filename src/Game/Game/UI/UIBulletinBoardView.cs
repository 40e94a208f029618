/*
 * Maintenance notice popup with a live countdown. IntiView fills the title, time range and text,
 * works out the seconds left until endTime and starts a BULLETIN clock with them. OnRefreshTime
 * then rewrites the countdown from each Fresh_Time notification for that clock. It calls the
 * stored callback on any tick where the clock has reached zero. The frame's scale tween plays
 * forward each time the popup is enabled, and the ensure button only hides it.
 */
using UnityEngine;
using System;
using FrameWork;
using SimpleJson;

public class UIBulletinBoardView : UIPopView
{
    private UILabel m_title;
    private UILabel m_time;
    private UILabel m_remainTime;
    private UILabel m_otherContent;

    private Transform m_ensureBt;
    private TweenScale m_ts;
    private NotifyCallBack m_callBack;


    private int m_remainSeconds;

    private void Awake()
    {
        m_title = transform.Find("Frame/Title/Label").GetComponent<UILabel>();
        m_time = transform.Find("Frame/ScrollView/Time").GetComponent<UILabel>();
        m_remainTime = transform.Find("Frame/ScrollView/CountdownTime").GetComponent<UILabel>();
        m_otherContent = transform.Find("Frame/ScrollView/Content").GetComponent<UILabel>();
        m_ensureBt = transform.Find("Frame/ensure");
        m_ts = transform.Find("Frame").GetComponent<TweenScale>();
        Utils.Register(UIGameMsgType.UINotify_Fresh_Time, this, OnRefreshTime);

        UIListener();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_ts.PlayForward();
    }

    private void UIListener()
    {
        Utils.OnClick(m_ensureBt, (o) => { gameObject.SetActive(false); }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// endTime is parsed with Convert.ToDateTime under the current culture, and the time and text
    /// arguments are shown as given.
    /// </summary>
    public void IntiView(MaintenanceType maintenanceType, string startTime = "2000/10/15 10:00", string endTime = "2000/11/15 16:00", string othercontent = "", NotifyCallBack callBack = null)
    {
        m_title.text = maintenanceType.ToString();
        //开始到结束时间
        m_time.text = string.Format(Localization.Get("TEXT_BULLETIN_03"), startTime, endTime);

        //剩余时间
        TimeSpan m_ts = Convert.ToDateTime(endTime) - DateTime.Now;
        // The local TimeSpan hides the m_ts tween field here. An end time already past gives a
        // negative total that is clamped, e.g. an end 90 seconds ago gives -90, then 0.
        m_remainSeconds = (int)m_ts.TotalSeconds;

        if (m_remainSeconds < 0)
        {
            m_remainSeconds = 0;
        }

        //具体描述
        m_otherContent.text = othercontent;

        m_callBack = callBack;

        Clock.CreateClock(EN_CLOCK_TYPE.BULLETIN, m_remainSeconds);
    }

    private void OnRefreshTime(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }
        Clock clock = (Clock)obj;

        if (clock.Key != EN_CLOCK_TYPE.BULLETIN)
        {
            return;
        }

        // Negative clock values are shown as zero.
        m_remainTime.text = string.Format(Localization.Get("TEXT_BULLETIN_02"), Utils.FomatTimeType3(clock.leftSecond > 0 ? clock.leftSecond : 0));

        if (clock.leftSecond <= 0)
        {
            if (m_callBack != null)
            {
                m_callBack(gameObject);
            }
        }
    }
}
