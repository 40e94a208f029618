/*
 * Fills a guild summary panel from a GuildInfo. Widgets are bound on every InitView call, and each
 * one is null-checked. A layout that leaves a widget unbound is therefore filled where it can be
 * and skipped elsewhere, rather than throwing.
 */
using UnityEngine;
using FrameWork;

public class UIGuildInfo : MonoBehaviour
{
    #region Nguibuf 属性绑定

    [NguiBufFieldAttribute(0)]
    UILabel m_labID;

    [NguiBufFieldAttribute(1)]
    UILabel m_labName;

    [NguiBufFieldAttribute(2)]
    UISprite m_spBadge;

    [NguiBufFieldAttribute(3)]
    UILabel m_labLevel;

    [NguiBufFieldAttribute(4)]
    UILabel m_labExperience;

    [NguiBufFieldAttribute(5)]
    UILabel m_labLevelLimit;

    [NguiBufFieldAttribute(6)]
    UILabel m_labVipLimit;

    [NguiBufFieldAttribute(7)]
    UILabel m_labDeclaration;

    [NguiBufFieldAttribute(8)]
    UILabel m_labPresidentName;

    [NguiBufFieldAttribute(9)]
    UISprite m_spPresidentIcon;

    [NguiBufFieldAttribute(10)]
    UILabel m_labPresidentVipLevel;

    [NguiBufFieldAttribute(11)]
    UISprite m_spPresidentHeadFrame;
    #endregion

    public void InitView(GuildInfo info)
    {
        // Binding here instead of in Awake sets the fields even if the object has never been
        // active, since Unity runs Awake only on activation.
        NguiBuf.Instance.DeSerilize(this, gameObject);

        if (m_labID != null) 
        {
            m_labID.text = info.ID.ToString();
        }

        if (m_labName != null) 
        {
            m_labName.text = info.Name;
        }

        if (m_spBadge != null) 
        {
            m_spBadge.spriteName = info.BadgeName;
        }

        if (m_labLevel != null) 
        {
            // The level and both limits go through localized templates that take the number as
            // text.
            m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_LEVEL"), info.Level.ToString());
        }

        if (m_labExperience != null) 
        {
            m_labExperience.text = info.Experience.ToString();
        }

        if (m_labLevelLimit != null) 
        {
            m_labLevelLimit.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERLEVEL"), info.MemberLevelLimit.ToString());
        }

        if (m_labVipLimit != null) 
        {
            m_labVipLimit.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERVIP"), info.MemberVipLimit.ToString());
        }

        if (m_labDeclaration != null) 
        {
            m_labDeclaration.text = info.Declaration;
        }

        if (m_labPresidentName != null) 
        {
            m_labPresidentName.text = info.President.NickName;
        }

        if (m_spPresidentIcon != null) 
        {
            m_spPresidentIcon.spriteName = info.President.HeadPortrait;
        }

        if (m_labPresidentVipLevel != null)
        {
            // The president's VIP label is hidden at VIP 0 and filled only above it.
            Utils.SetActive(m_labPresidentVipLevel, info.President.VipLevel > 0);
            if(info.President.VipLevel > 0)
            {
                m_labPresidentVipLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERVIP"), info.President.VipLevel.ToString());
            }
        }

        if(m_spPresidentHeadFrame != null)
        {
            // The head frame is hidden when the president has none, null or empty, so no blank
            // sprite name is assigned.
            Utils.SetActive(m_spPresidentHeadFrame, !string.IsNullOrEmpty(info.President.HeadFrame));
            if(!string.IsNullOrEmpty(info.President.HeadFrame))
            {
                m_spPresidentHeadFrame.spriteName = info.President.HeadFrame;
            }
        }
    }
}
