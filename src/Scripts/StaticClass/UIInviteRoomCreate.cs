/*
 * An invite room popup with two pages chosen by PageType: one to create or join a room, and one
 * shown once a room exists. Awake wires every button once and registers for time refresh
 * notifications. InitView then picks the visible page, fills in the room number on the created
 * page, and shows the invite message row when GuildMgr's check allows it. The copy and send
 * buttons read the room number back from m_labRoomNo, so they depend on InitView having set it.
 * Closing hides the popup and stops the invite room clock.
 */
using FrameWork;
using UnityEngine;

public class UIInviteRoomCreate : UIPopView
{
    public enum PageType
    {
        CREATE_OR_JOIN,
        ALREADY_CREATED
    }

    [NguiBufField(0)]
    private Transform m_btnClose;
    [NguiBufField(1)]
    private Transform m_pageCreateOrJoin;
    [NguiBufField(2)]
    private Transform m_pageAlreadyCreated;
    [NguiBufField(3)]
    private Transform m_btnCreateRoom;
    [NguiBufField(4)]
    private Transform m_btnJoinRoom;
    [NguiBufField(5)]
    private UILabel m_labRoomNo;
    [NguiBufField(6)]
    private UILabel m_labLeftTime;
    [NguiBufField(7)]
    private Transform m_btnJoinSelf;
    [NguiBufField(8)]
    private Transform m_btnJoinOther;
    [NguiBufField(9)]
    private Transform m_btnCopyRoomNo;
    [NguiBufField(10)]
    private Transform m_tfInviteMessage;
    [NguiBufField(11)]
    private Transform m_btnSendInviteMsg;

    /// <summary>
    /// The page InitView last showed. It is set before the pages are toggled, so exactly one page
    /// is active.
    /// </summary>
    private PageType m_pageType;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // Hiding the popup alone would leave the INVITEROOM clock running, so the clock is stopped
        // here as well.
        m_btnClose.OnClick(o =>
        {
            gameObject.SetActive(false);
            Clock.StopClock(EN_CLOCK_TYPE.INVITEROOM);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_btnCreateRoom.OnClick(o =>
        {
            Singleton<InviteRoomMgr>.Instance().CheckRoomVoucher();
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Both join buttons send the switch notification and open the number entry popup with an
        // empty code, so that popup starts with cleared slots.
        m_btnJoinRoom.OnClick(o =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Switch_InviteRoomCreate);
            MonoSingleton<UIMgr>.Instance().OpenInviteRoomInputNo(string.Empty);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_btnJoinSelf.OnClick(o =>
        {
            // Joins using the InviteCode already stored on InviteRoomMgr, not anything typed here.
            Singleton<InviteRoomMgr>.Instance().OnRequestJoinRoom();
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_btnJoinOther.OnClick(o =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Switch_InviteRoomCreate);
            MonoSingleton<UIMgr>.Instance().OpenInviteRoomInputNo(string.Empty);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        
        m_btnCopyRoomNo.OnClick(CopyToClipboard, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_btnSendInviteMsg.OnClick(go =>
        {
            Singleton<GuildMgr>.Instance().SendInviteMessage(m_labRoomNo.text);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Registered once in Awake, so ticks arrive whether or not the popup is visible;
        // OnRefreshTime filters them.
        Utils.Register(UIGameMsgType.UINotify_Fresh_Time, this, OnRefreshTime);
    }

    public void InitView(PageType pageType)
    {
        m_pageType = pageType;

        m_pageCreateOrJoin.SetActive(m_pageType == PageType.CREATE_OR_JOIN);
        m_pageAlreadyCreated.SetActive(m_pageType == PageType.ALREADY_CREATED);


        // Only the created page shows a room number. On the other page the label keeps whatever it
        // held before.
        if (m_pageType == PageType.ALREADY_CREATED)
        {
            m_labRoomNo.text = Singleton<InviteRoomMgr>.Instance().InviteCode;
        }

        m_tfInviteMessage.SetActive(Singleton<GuildMgr>.Instance().CheckShowCondition());
    }

    private void OnRefreshTime(object obj)
    {
        // Ignores ticks while the popup is hidden and ticks from other clocks. The sender object
        // is cast to Clock.
        if (!gameObject.activeInHierarchy) return;
        Clock clock = (Clock)obj;
        if (clock.Key != EN_CLOCK_TYPE.INVITEROOM) return;
        // The label changes only while seconds remain, so at zero it keeps the last value shown.
        if (clock.leftSecond > 0)
        {
            m_labLeftTime.text = clock.leftSecond.FomatTime();
        }
    }

    /// <param name="go"></param>
    private void CopyToClipboard(GameObject go)
    {
        // Copies the displayed room number through the SDK manager and confirms with a message
        // popup.
        MonoSingleton<SDKManager>.Instance().CopyTextMsg(m_labRoomNo.text);
        Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_INVITEROOM_MESSAGE_07");
    }
}
