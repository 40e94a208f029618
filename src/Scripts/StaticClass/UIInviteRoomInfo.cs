/*
 * An in-room panel that shows the invite room number, current fish score and award amount from
 * InviteRoomMgr, with buttons that open the rule and ranking popups. Awake registers for score
 * refresh notifications. InitView sets the title and forces one refresh so the labels are filled
 * right away.
 */
using FrameWork;
using UnityEngine;

public class UIInviteRoomInfo : MonoBehaviour
{
    [NguiBufField(0)]
    private UILabel m_labRoomNo;
    [NguiBufField(1)]
    private UILabel m_labCurrentScore;
    [NguiBufField(2)]
    private UILabel m_labAwardAmount;
    [NguiBufField(3)]
    private Transform m_tfRuleDesc;
    [NguiBufField(4)]
    private Transform m_tfRanking;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        m_tfRuleDesc.OnClick(go => { MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIINVITEROOMRULE); }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_tfRanking.OnClick(go => { MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIINVITEROOMRANKING).GetComponent<UIInviteRoomRanking>().InitView(); }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // The score labels update on each fish score notification, but only while the panel is
        // active.
        Utils.Register(UIGameMsgType.UINotify_Refresh_FishScore, this, OnRefreshFishScore);
    }

    public void InitView()
    {
        m_labRoomNo.text = string.Format(Localization.Get("TEXT_INVITEROOM_TITLE_01"), Singleton<InviteRoomMgr>.Instance().InviteCode);
        // Calling the handler directly with null fills the labels at once, since it ignores its
        // argument.
        OnRefreshFishScore(null);
    }

    /// <param name="o"></param>
    private void OnRefreshFishScore(object o)
    {
        // Skips updates while inactive, which includes the InitView call if the panel is not yet
        // active.
        if (!gameObject.activeInHierarchy) return;
        m_labCurrentScore.text = string.Format(Localization.Get("TEXT_INVITEROOM_SCORE_VALUE"), Singleton<InviteRoomMgr>.Instance().TotalFishScore.FormartGoldNum(), Singleton<InviteRoomMgr>.Instance().CurrentLevelScore.FormartGoldNum());
        // A total award of zero shows "--" instead of a formatted zero.
        m_labAwardAmount.text = Singleton<InviteRoomMgr>.Instance().TotalAwardAmount == 0 ? "--" : string.Format(Localization.Get("TEXT_INVITEROOM_AWARD_VALUE"), Singleton<InviteRoomMgr>.Instance().TotalAwardAmount.FormartGoldNum());
    }
}
