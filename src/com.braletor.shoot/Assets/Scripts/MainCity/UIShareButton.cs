/*
 * Invite-friends button: each enable hides it while appraisal mode is on. While the button is
 * active, the share-new message toggles its 'New' mark. A click logs an analytics event and
 * requests the invite-friends home page from the network manager.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 分享给朋友按钮
/// </summary>
public class UIShareButton : MonoBehaviour
{
    Transform m_tansform;

    Transform m_newMark;
	#region mono
    void Awake()
    {
        m_tansform = base.transform;
        m_newMark  = m_tansform.FindChild("New");

        Utils.OnClick(m_tansform, OnOpenInviteFriendView,EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Flush_Share_New, this, OnFlush);
    }
	#endregion

    void OnChangeStatus()
    {
        base.gameObject.SetActive(!Singleton<VersionSwitch>.Instance().OpenAppraisal);
    }

    void OnFlush(object obj)
    {
        if (base.gameObject.activeInHierarchy)
        {
            // The payload is cast to bool; messages that arrive while the button is inactive are
            // dropped, and the mark keeps its old state.
            m_newMark.gameObject.SetActive((bool)obj);
        }
    }

    void OnEnable()
    {
        OnChangeStatus();
    }

    void OnOpenInviteFriendView(GameObject obj)
    {
        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerClickButtonEvents("大厅之【好友招募】");
        MonoSingleton<NetMgr>.Instance().RequesInviteFriendsHomePage();
    }
}
