/*
 * Row in the guild list. It fills its labels from a GuildInfo and, when clicked, broadcasts that
 * info over UINotify_Update_GuildRecommend, so the browsing panel updates its detail view and
 * selection.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 公会列表卡片组件
/// </summary>
public class UIGuildApplyCard : MonoBehaviour
{
    #region UI变量
    /// <summary> 公会徽章 </summary>
    [NguiBufField(0)]
    UISprite m_spBadge;
    /// <summary> 等级显示 </summary>
    [NguiBufField(1)]
    UILabel m_labLevel;
    /// <summary> 公会名称 </summary>
    [NguiBufField(2)]
    UILabel m_labName;
    /// <summary> 会长名称 </summary>
    [NguiBufField(3)]
    UILabel m_labPresident;
    /// <summary> 公会人数 </summary>
    [NguiBufField(4)]
    UILabel m_labMember;

    [NguiBufField(5)]
    UILabel m_labNameActive;
    [NguiBufField(6)]
    UILabel m_labPresidentActive;
    [NguiBufField(7)]
    UILabel m_labMemberActive;
    #endregion

    #region 本地数据
    /// <summary>
    /// Kept so that the click handler and the browsing panel's first-row selection can send the
    /// guild this row shows.
    /// </summary>
    public GuildInfo Data;
    #endregion

    #region 脚本周期函数
    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(transform, go =>
        {
            Utils.Notify(UIGameMsgType.UINotify_Update_GuildRecommend, Data);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }
    #endregion

    #region UI方法

    public void InitView(GuildInfo info)
    {
        Data = info;
        m_spBadge.spriteName = info.BadgeName;
        // Level and member counts go through localized format strings; the member text takes the
        // current count and then the upper limit.
        m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_LEVEL"), info.Level);
        m_labName.text = info.Name;
        m_labPresident.text = info.President.NickName;
        m_labMember.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_MEMBERS"), info.MemberNumber, info.MemberTopLimit);
        // The Active labels receive the same texts, so both label sets always match.
        m_labNameActive.text = m_labName.text;
        m_labPresidentActive.text = m_labPresident.text;
        m_labMemberActive.text = m_labMember.text;
    }

    #endregion
}
