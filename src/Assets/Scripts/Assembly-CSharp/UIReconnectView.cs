/*
 * Counts down a 60-second reconnect window while visible and retries the connection on a growing
 * schedule. When time runs out, or a connect result is not a success, it shows a one-button pop
 * whose button logs out. InitView restarts the countdown. OnConnectResult stops it and hides the
 * view on success.
 */
using UnityEngine;
using FrameWork;

public class UIReconnectView : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait before each retry: 6, 7, 8, 9, 10, then 10 for every later retry. Retries
    /// fall at about 6, 13, 21, 30, 40 and 50 seconds elapsed, and the window ends at 60.
    /// </summary>
    private float[] _ReconnectTime = new float[]
    {
        6f,
        7f,
        8f,
        9f,
        10f
    };

    private UILabel m_timeLabel;

    private GameObject m_tipWin;

    private int m_reconnectCount;

    /// <summary>
    /// Seconds left in the window. FixedUpdate only counts while this is above zero.
    /// </summary>
    private float m_totleTime;

    private float m_reconnectTime;

    private static NotifyCallBack als;
    
    void Awake()
    {
        m_reconnectCount = 0;
        m_totleTime = 60f;
        m_timeLabel = transform.FindChild("tip/time").GetComponent<UILabel>();
    }

    /// <summary>
    /// Zeroing the timers stops FixedUpdate. Success is detected by comparing the result's string
    /// with the enum names.
    /// </summary>
    public void OnConnectResult(object obj)
    {
        m_totleTime = 0f;
        m_reconnectTime = 0f;
        m_reconnectCount = 0;
        m_timeLabel.transform.parent.gameObject.SetActive(false);
        var flag = obj.ToString();
        if (flag == GameStatus.GameStatus_Reconnected.ToString() ||
            flag == GameStatus.GameStatus_ConnectorConnected.ToString() ||
            flag == GameStatus.GameStatus_AccountLogined.ToString())
        {
            gameObject.SetActive(false);
        }
        else
        {
            Onpop(flag);
        }
    }

    private void Onpop(string key)
    {
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.TWOBUTTONPOPVIEW);
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.ONEBUTTONPOP);
        PopObj popObj;
        popObj = new PopObj();
        popObj.Type = FrameWork.PopType.Button1PopView;
        popObj.TextKey = key;
        popObj.CallBack = delegate(object o)
        {
            MonoSingleton<SDKManager>.Instance().Logout();
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
        // A GameObject converts to true while it exists, so this keeps the view active behind the
        // pop.
        this.gameObject.SetActive(gameObject);
    }

    public void InitView()
    {
        m_reconnectCount = 0;
        m_reconnectTime = 0f;
        m_timeLabel.transform.parent.gameObject.SetActive(true);
        m_totleTime = 60f;
        m_timeLabel.text = m_totleTime.ToString();
        m_tipWin = null;
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.TWOBUTTONPOPVIEW);
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.TWOBUTTONMAJORPOP);
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.TWOBUTTONPOPVIEWINPOP);
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.ONEBUTTONPOP);
    }

    /// <summary>
    /// In FixedUpdate, Time.deltaTime returns the fixed step, so both timers advance by that amount
    /// per call.
    /// </summary>
    void FixedUpdate()
    {
        if (this.gameObject.activeInHierarchy && m_totleTime > 0f)
        {
            m_timeLabel.text = Mathf.FloorToInt(m_totleTime).ToString();
            m_totleTime -= Time.deltaTime;
            if (m_totleTime <= 0f)
            {
                Debuger.Log("网络连接失败....");
                MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_ReconnectFailed;
                Onpop(GameStatus.GameStatus_ReconnectFailed.ToString());
                return;
            }
            m_reconnectTime += Time.deltaTime;
            // Once the count passes the table's end, each wait is 10 seconds.
            var num = (m_reconnectCount >= this._ReconnectTime.Length) ? 10f : _ReconnectTime[m_reconnectCount];
            if (m_reconnectTime >= num)
            {
                // The game status is set to Reconnected before each reconnect attempt.
                MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_Reconnected;
                MonoSingleton<Net>.Instance().Reconnect();
                m_reconnectTime = 0f;
                m_reconnectCount++;
            }
        }
    }
}
