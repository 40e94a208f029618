/*
 * Lets the player set up a new guild and submit it: badge, name, and the minimum player level and
 * VIP needed to join. InitView resets a GuildInfo draft in m_info to the configured defaults and
 * refreshes the labels. The button handlers wired in Awake edit that same object, with levels
 * clamped by OnLevelChange and OnVipChange. OnConfirm checks the name and then asks GuildMgr to
 * create the guild from m_info. InitView has to run before any button is used, since every handler
 * reads m_info.
 */
using UnityEngine;
using FrameWork;

public class UIGuildCreate : MonoBehaviour 
{
    #region Nguibuf 属性绑定
    [NguiBufFieldAttribute(0)]
    Transform   m_tfConfirm;//创建按钮

    [NguiBufFieldAttribute(1)]
    UISprite    m_tfBadgeIcon;//徽章

    [NguiBufFieldAttribute(2)]
    Transform   m_tfBadgeChange;//更换徽章

    [NguiBufFieldAttribute(3)]
    UIInput     m_inputName;//名字输入

    [NguiBufFieldAttribute(4)]
    UILabel     m_labLevel;//等级
    
    [NguiBufFieldAttribute(5)]
    Transform   m_tfLevelLowers;//等级降低
    
    [NguiBufFieldAttribute(6)]
    Transform   m_tfLevelRaise;//等级上升
    
    [NguiBufFieldAttribute(7)]
    UILabel     m_labVip;//vip

    [NguiBufFieldAttribute(8)]
    Transform   m_tfVipLowers;//vip降低

    [NguiBufFieldAttribute(9)]
    Transform   m_tfVipLRaise;//vip上升

    [NguiBufFieldAttribute(10)]
    UISprite    m_spCost;//费用道具图片

    [NguiBufFieldAttribute(11)]
    UILabel     m_labCost;//费用
	#endregion
	
	/// <summary>
	/// Draft of the guild being created. It is null until InitView runs, and each InitView call
	/// replaces it with a fresh object.
	/// </summary>
	GuildInfo m_info;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfBadgeChange, delegate (GameObject go)
        {
            // The badge picker gets the current badge id and reports the chosen one back through
            // OnBadgeChange.
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIGUILDBADGE).GetComponent<UIGuildBadge>().InitView(m_info.BadgeID, OnBadgeChange);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfLevelLowers, delegate (GameObject go)
        {
            // The field is changed first and then passed in, so OnLevelChange only has to pull it
            // back when it leaves the allowed range.
            OnLevelChange(--m_info.MemberLevelLimit);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfLevelRaise, delegate (GameObject go)
        {
            OnLevelChange(++m_info.MemberLevelLimit);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfVipLowers, delegate (GameObject go)
        {
            OnVipChange(--m_info.MemberVipLimit);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfVipLRaise, delegate (GameObject go)
        {
            OnVipChange(++m_info.MemberVipLimit);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfConfirm, OnConfirm,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void InitView()
    {
        m_info = new GuildInfo();
        m_info.BadgeID = 1;
        m_info.MemberLevelLimit = GuildConfig.ShowCondition.Level;
        m_info.MemberVipLimit = GuildConfig.ShowCondition.VipLevel;
        // Badge 1 matches the BadgeID set above, so the icon and the stored id agree.
        m_tfBadgeIcon.spriteName = TemplateMgr<GuildBadgeTemplateMgr, GuildBadgeTemplate>.Dic[1].SpriteName;
        OnLevelChange(m_info.MemberLevelLimit);
        OnVipChange(m_info.MemberVipLimit);

        m_spCost.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[GuildConfig.CreateCost.ItemTemplateId].Icon;
        m_inputName.value = string.Empty;
        m_labCost.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_CREATE"), GuildConfig.CreateCost.Num);
    }

    void OnBadgeChange(int id)
    {
        m_tfBadgeIcon.spriteName = TemplateMgr<GuildBadgeTemplateMgr, GuildBadgeTemplate>.Dic[id].SpriteName;
        m_info.BadgeID = id;
    }

    void OnLevelChange(int value)
    {
        // The allowed range runs from the configured showing level up to 40. With a minimum of 10,
        // lowering from 10 gives 9, which is reset to 10; raising from 40 gives 41, which is set
        // back to 40. The label always shows the clamped field, not value.
        if (value > 40)
            m_info.MemberLevelLimit = 40;
        if (value < GuildConfig.ShowCondition.Level)
            m_info.MemberLevelLimit = GuildConfig.ShowCondition.Level;

        m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERLEVEL"), m_info.MemberLevelLimit);
    }

    void OnVipChange(int value)
    {
        // Same clamp for VIP, with 12 as the top.
        if (value > 12)
            m_info.MemberVipLimit = 12;
        if (value < GuildConfig.ShowCondition.VipLevel)
            m_info.MemberVipLimit = GuildConfig.ShowCondition.VipLevel;

        m_labVip.text =string.Format(Localization.Get("TEXT_GUILD_VALUE_USERVIP"), m_info.MemberVipLimit);
    }

    void OnConfirm(GameObject go)
    {
        m_info.Name = m_inputName.value;
        // The checks run in order: empty, one character, more than six, then sensitive words. Only
        // a name of 2 to 6 characters with no flagged words goes on.
        int length = m_info.Name.Length;

        if (length == 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_CREATE_01");
        }
        else if (length < 2)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_CREATE_02");
        }
        else if (length > 6)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_CREATE_03");
        }
        else if (Singleton<SensitiveWordMgr>.Instance().CheckString(m_info.Name))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_KEYWORDS");
            // A flagged name is wiped from both the draft and the input box.
            m_info.Name = string.Empty;
            m_inputName.value = string.Empty;
        }
        else
        {
            // CheckCreateCondition decides on its own whether to stop here, and this method shows
            // nothing more when it fails.
            if (!Singleton<GuildMgr>.Instance().CheckCreateCondition())
                return;

            Singleton<UIPopsMgr>.Instance().CreateAskPop("TIPS_GUILD_CREATE",delegate ()
            {
                 // Runs only if the player accepts the prompt, and sends m_info as it stands at
                 // that moment.
                 Singleton<GuildMgr>.Instance().CreateMine(m_info);
            }, null);
        }
    }
}
