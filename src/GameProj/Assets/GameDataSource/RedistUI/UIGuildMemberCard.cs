/*
 * Member list card showing a GuildMember's portrait, VIP and player level, post, contribution and
 * online state. InitView fills it and keeps the member in the public Data field for code that
 * reads the card later.
 */
using UnityEngine;
using FrameWork;

public class UIGuildMemberCard : MonoBehaviour 
{
    #region Nguibuf 属性绑定
    [NguiBufFieldAttribute(0)]
    UISprite m_spHeadPortrait;

    [NguiBufFieldAttribute(1)]
    UISprite m_spHeadFrame;

    [NguiBufFieldAttribute(2)]
    UILabel m_labVipLevel;

    [NguiBufFieldAttribute(3)]
    UILabel m_labNickName;

    [NguiBufFieldAttribute(4)]
    UILabel m_labLevel;

    [NguiBufFieldAttribute(5)]
    Transform m_tfPresident;

    [NguiBufFieldAttribute(6)]
    Transform m_tfAdmin;

    [NguiBufFieldAttribute(7)]
    Transform m_tfMember;

    [NguiBufFieldAttribute(8)]
    UILabel m_labContribution;

    [NguiBufFieldAttribute(9)]
    UILabel m_labOnLine;

    [NguiBufFieldAttribute(10)]
    UILabel m_labLastLogin;
    #endregion

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }

    /// <summary>
    /// Last member passed to InitView; null before the first call.
    /// </summary>
    public GuildMember Data;

    public void InitView(GuildMember member)
    {
        Data = member;

        m_spHeadPortrait.spriteName = member.HeadPortrait;
        m_spHeadFrame.spriteName = member.HeadFrame;

        m_labVipLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERVIP"), member.VipLevel);
        m_labNickName.text = member.NickName;
        m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERLEVEL"), member.Level);

        Utils.SetActive(m_tfPresident, member.Post == GuildPost.President);
        Utils.SetActive(m_tfAdmin, member.Post == GuildPost.Admin);
        // When Post is one of these three values, exactly one post marker is shown.
        Utils.SetActive(m_tfMember, member.Post == GuildPost.Member);

        m_labContribution.text = member.Contribution.ToString();
        // The online label and the last-login label are never shown together, and the login time
        // is written even while its label is hidden.
        Utils.SetActive(m_labOnLine, member.IsOnline);
        Utils.SetActive(m_labLastLogin, !member.IsOnline);
        m_labLastLogin.text = member.LastLoginTime;
    }
}
