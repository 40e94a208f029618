/*
 * Fills one row of the guild promotion ranking from a GuildInfo. Awake binds the NGUI fields, and
 * the list view then calls InitView with the row's 1-based rank.
 */
using UnityEngine;
using FrameWork;

public class UIGuildPromotionCard : MonoBehaviour
{
    #region Cache Component
    [NguiBufField(0)]
    UILabel m_labNumber;
    [NguiBufField(1)]
    UISprite m_spNumber;
    [NguiBufField(2)]
    UISprite m_spBadge;
    [NguiBufField(3)]
    UILabel m_labLevel;
    [NguiBufField(4)]
    UILabel m_labName;
    [NguiBufField(5)]
    UILabel m_labPresident;
    [NguiBufField(6)]
    UILabel m_labMember;
    [NguiBufField(7)]
    UILabel m_labActive;
    #endregion

    public GuildInfo Data;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }

    public void InitView(int number, GuildInfo info)
    {
        m_labNumber.text = number.ToString();
        // The rank sprite name is the prefix followed by the number, and the sprite is shown only
        // for ranks 1 to 3; lower ranks show only the text label.
        m_spNumber.spriteName = "PHB_Zi" + number.ToString();
        Utils.SetActive(m_spNumber, number < 4);
        m_spBadge.spriteName = info.BadgeName;
        m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_LEVEL"), info.Level);
        m_labName.text = info.Name;
        m_labPresident.text = info.President.NickName;
        // The member text shows the current member count against the guild's member cap.
        m_labMember.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_MEMBERS"), info.MemberNumber, info.MemberTopLimit);
        m_labActive.text = info.ActiveValue.ToString();
    }
}
