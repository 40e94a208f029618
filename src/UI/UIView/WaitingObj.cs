/*
 * WaitingObj carries the settings for one waiting overlay, and UIWaiting shows it. The background
 * box appears at once, the label and animated dots appear after waitTime seconds, and after time
 * seconds the optional action runs and everything closes. Invoke timers drive each step.
 * CloseWaiting cancels all three, so closing early or disabling the object stops the timeout
 * action from firing.
 */
using System;
using UnityEngine;
using FrameWork;


    public class WaitingObj
    {
        public float waitTime;
        public Action action;
        public string str = "TEXT_UIWAITING";
        public float time = 5f;
        public string extra = string.Empty;
        public WaitingObj(string s, float t,float waitT = 0,string extraStr = "",Action act = null)
        {
            str = s;
            time = t;
            waitTime = waitT;
            // The message key joined with the extra text. It is used only in the timeout log line.
            extra = str + extraStr;
            action = act;
        }
    }


public class UIWaiting : MonoBehaviour
{
    protected UILabel m_label;
    protected Transform m_Go;
    protected Transform m_pointPar;

    protected int m_point = 0;
    protected Transform m_Box;
    protected Action m_Action;
    protected string m_infoString;
    protected void Awake()
    {
        m_Go = transform.FindChild("Go");
        m_Box = transform.FindChild("BG");
        m_label = transform.FindChild("Go/Sprite/Label").GetComponent<UILabel>();
        m_pointPar = transform.FindChild("Go/Point");
    }

    protected void PointChange()
    {
        for (int i = 0; i < m_pointPar.childCount; i++)
        {
            // Shows dots 0 through m_point mod the child count. With three children the pattern
            // grows 1, 2, 3 and then restarts at 1.
            m_pointPar.GetChild(i).gameObject.SetActive(i <= (m_point % m_pointPar.childCount));
        }
        m_point++;
    }

    protected void WaitEnd()
    {
        Debuger.Log("Request Waiting Too Long Time！！Message is：" + m_infoString);
        if (m_Action != null)
        {
            m_Action();
        }

        CloseWaiting();
    }

    public void StartWaiting(WaitingObj wo)
    {
        m_Box.gameObject.SetActive(true);
        m_infoString = wo.extra;
        m_label.text = wo.str;
        m_Action = wo.action;
        Invoke("WaitEnd", wo.time);
        // A negative waitTime shows the content immediately instead of scheduling it.
        if (wo.waitTime >= 0)
        {
            Invoke("Show", wo.waitTime);
        }
        else
        {
            Show();
        }
    }

    protected void Show()
    {
        m_Go.gameObject.SetActive(true);
        m_point = 0;
        // The guard stops repeated Show calls from stacking dot timers. Only the counter restarts.
        if (!IsInvoking("PointChange"))
        {
            InvokeRepeating("PointChange", 0.5f, 0.5f);
        }
    }

    public void CloseWaiting()
    {
        CancelInvoke("PointChange");
        CancelInvoke("WaitEnd");
        CancelInvoke("Show");
        m_Go.gameObject.SetActive(false);
        m_Box.gameObject.SetActive(false);
        // Deactivating triggers OnDisable, which calls CloseWaiting again. That second pass only
        // repeats the same cancels on an already inactive object.
        gameObject.SetActive(false);
    }

    protected void OnDisable()
    {
        CloseWaiting();
    }
}
