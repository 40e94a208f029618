/*
 * Shows a seconds countdown. OnStart sets the value and starts it, and FixedUpdate subtracts one
 * each time the accumulated time reaches a second, replaying the scale tween. The label is cleared
 * when the countdown reaches zero or when a quit-room message arrives while the object is active.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 倒计时
/// </summary>
public class UICountDown : MonoBehaviour
{
    public UILabel m_count;
    public TweenScale m_tween;
    float m_time;
    float m_clock;
    bool m_isStart;

    void Awake()
    {
        m_count.text = string.Empty;
        //注册退出游戏消息
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, (o) =>
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            m_count.text = string.Empty;
        });
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <param name="time"></param>
    public void OnStart(float time)
    {
        m_time = time;
        m_count.text = m_time.ToString();
        m_isStart = true;
    }

    void FixedUpdate()
    {
        if (m_isStart)
        {
            // Zero stops the countdown on the tick after 0 is displayed; for example, OnStart(3)
            // shows 3, 2, 1, 0 and then a blank label.
            if (m_time <= 0)
            {
                m_isStart = false;
                m_count.text = string.Empty;
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown follows
            // physics ticks.
            m_clock += Time.deltaTime;
            if (m_clock >= 1)
            {
                m_time--;
                m_count.text = m_time.ToString();
                m_tween.ResetToBeginning();
                m_tween.PlayForward();
                m_clock = 0;
            }
        }
    }
}
