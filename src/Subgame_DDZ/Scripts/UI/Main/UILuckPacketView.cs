/*
 * A lobby button for the per-round lucky packet. It opens the packet view through a GameMgr
 * notification and keeps a "New" marker in step with the packet state, both when the button is
 * enabled and when a round-refresh message arrives.
 */
using FrameWork;
using UnityEngine;


public class UILuckyPacketButton : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// 提示UI
    /// </summary>
    Transform m_label;

    protected Transform m_tansform;
    protected Transform m_newMark;

    bool m_isMainView;

    /// <summary>
    /// Taken from GameMgr when the component is constructed, before Awake runs.
    /// </summary>
    protected Player player = Singleton<GameMgr>.Instance().Self;
    #endregion

    #region 公共方法
    void Awake()
    {
        m_isMainView = true;
        m_tansform = transform;
        m_newMark = m_tansform.FindChild("New");
        OnListener();
    }
    #endregion

    #region 侦听
    /// <summary>
    /// 侦听
    /// </summary>
    void OnListener()
    {
        Utils.OnClick(m_tansform, OnOpenView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_RefLuckyPacketRound, this, OnTip);
    }
    #endregion

    #region 界面激活
    void OnEnable()
    {
        if (Singleton<LuckyPaketMgr>.Instance().ButtonToggle)
        {
            Singleton<LuckyPaketMgr>.Instance().RequirPacketsList((obj) =>
            {
                // The marker follows HasPacket as read when the packet-list request calls back.
                m_newMark.gameObject.SetActive(Singleton<LuckyPaketMgr>.Instance().HasPacket);
            });
        }
    }
    #endregion

    #region 提示
    /// <summary>
    /// 提示
    /// </summary>
    /// <param name="obj"></param>
    void OnTip(object obj)
    {
        // Updates are skipped while the button is hidden, so the marker is refreshed only by the
        // request made on the next enable.
        if (!gameObject.activeInHierarchy)
            return;

        // The payload must be a bool; it is passed to the free-icon refresh and also sets the
        // marker.
        Utils.Notify(UIGameMsgType.UINotify_Refresh_FreeIconButton, (bool)obj);
        m_newMark.gameObject.SetActive((bool)obj);
    }
    #endregion

    #region 打开/隐藏
    /// <summary>
    /// 打开/隐藏
    /// </summary>
    /// <param name="bt"></param>
    void OnOpenView(GameObject bt)
    {
        // Records an analytics event before asking for the view to be shown.
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerLuckyPacketEvents("大厅之【每轮红包】", 0);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_LuckyPacketView_Toggle, true);
    }
    #endregion
}
