/*
 * Shows a small selection menu. Its chat, forge and rage buttons each first notify this menu's
 * close, then open the chat UI, the forge view or the rage skill view; the back button only closes
 * it. Init moves the menu to a world position. If KUANG_NU_FEI_DAN has upgrade items at level 1
 * and the player has a current rage skill, it shows a hand pointer, but only once per uid.
 */
using UnityEngine;
using FrameWork;

public class UIRagePaoTaiSelect : MonoBehaviour
{
    #region UI
    [NguiBufFieldAttribute(0)]
    private Transform m_RageView;
    [NguiBufFieldAttribute(1)]
    private Transform m_PaoTaiView;
    [NguiBufFieldAttribute(2)]
    private Transform m_BackButton;
    [NguiBufFieldAttribute(3)]
    private Transform m_hand;
    [NguiBufFieldAttribute(4)]
    private Transform m_ChatView;
    #endregion

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_RageView, (GameObject o) => { 
            Utils.Notify(UIGameMsgType.UINotify_Close_RagePaoTaiSelect_View, null);
            Utils.Notify(UIGameMsgType.UINotify_Open_RageSkill_View, null); 
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_PaoTaiView, (GameObject o) => {
            Utils.Notify(UIGameMsgType.UINotify_Close_RagePaoTaiSelect_View, null);
            Utils.Notify(UIGameMsgType.UINotigy_Open_Forge_View, null);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_ChatView, (GameObject o) => {
            Utils.Notify(UIGameMsgType.UINotify_Close_RagePaoTaiSelect_View, null);
            UIChat v = MonoSingleton<UIMgr>.Instance().ShowUI(EN_UI_TYPE.UICHAT, true).GetComponent<UIChat>();
            v.OnShow();
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_BackButton, (GameObject o) => {
            Utils.Notify(UIGameMsgType.UINotify_Close_RagePaoTaiSelect_View, null);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // The chat button is visible only when the version switch enables chat.
        Utils.SetActive(m_ChatView, Singleton<VersionSwitch>.Instance().OpenChat);
    }

    public void Init(Vector3 pos)
    {
        // The hand is hidden on every Init, so it shows only when Guide takes its first-time
        // branch.
        Utils.SetActive(m_hand, false);

        transform.position = pos;
        if (Singleton<RageSkillMgr>.Instance().CheckUpGradeItem(EN_RAGESKILL_TYPE.KUANG_NU_FEI_DAN, 1) && Singleton<GameMgr>.Instance().Self.CurRageSkill != null)
        {
            Guide();
        }
    }

    void Guide()
    {
        var tag = "rageGuideUpStar_select";
        // The tag is recorded as soon as the hand shows, so later Inits for the same uid leave it
        // hidden.
        if (!Singleton<RageGuideMgr>.Instance().CheckAcount(tag, Singleton<GameMgr>.Instance().Self.Uid))
        {
            Utils.SetActive(m_hand, true);
            Singleton<RageGuideMgr>.Instance().SetGuideData(tag, Singleton<GameMgr>.Instance().Self.Uid);
        }
    }
}
