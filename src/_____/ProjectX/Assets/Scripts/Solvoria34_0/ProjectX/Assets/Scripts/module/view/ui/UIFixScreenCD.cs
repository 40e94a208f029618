/*
 * Counts down a whole number of seconds on a label and destroys itself once the count runs out. It
 * hides itself when the player quits the room. OnInitTime sets the start value and starts the
 * count that FixedUpdate advances.
 */
using UnityEngine;
using System;
using FrameWork;

public class UIFixScreenCD : MonoBehaviour
{
    private Transform m_transform;
    private UILabel m_timeText;
    private TweenScale m_tween;
    private float m_time;
    private float m_clock;         //时间
    private bool m_isStart;

    void Awake()
    {
        m_transform = transform;
        m_timeText = m_transform.FindChild("Time").GetComponent<UILabel>();

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnQuit);
    }

    private void OnQuit(System.Object obj)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        gameObject.SetActive(false);
    }

    public void OnInitTime(float time)
    {
        m_time = time;
        m_timeText.text = m_time.ToString();
        m_isStart = true;
    }

    void FixedUpdate()
    {
        if (m_isStart)
        {
            if (m_time <= 0)
            {
                m_isStart = false;
                GameObject.DestroyObject(this.gameObject);
            }
            m_clock += Time.deltaTime;

            // Time builds up in m_clock. Each full second lowers m_time by one and resets the
            // clock, so OnInitTime(3) shows 3, 2, 1, 0 and the next step destroys the object.
            if (m_clock >= 1f)
            {
                m_time--;
                m_timeText.text = m_time.ToString();
                m_clock = 0;
            }
        }
    }
}
