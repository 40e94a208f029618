/*
 * Shows the guild's current and next level, the member caps, the experience progress and the
 * upgrade cost, all read from GuildLevelTemplate entries by level. UpdateView runs on enable and
 * on the guild self-info notification, so the view refreshes after UpgradeGuild without needing a
 * callback. OnConfirm checks the top level, then experience, then cost, and only then asks for
 * confirmation. The values it checks are the fields that UpdateView last set.
 */
using UnityEngine;
using FrameWork;

public class UIGuildUpgrade : UIPopView
{
    #region Cache Component
    [NguiBufField(0)]
    Transform m_close;
    [NguiBufField(1)]
    UILabel m_labLevelCurrent;
    [NguiBufField(2)]
    UILabel m_labLimitCurrent;
    [NguiBufField(3)]
    UILabel m_labLevelNext;
    [NguiBufField(4)]
    UILabel m_labLimitNext;
    [NguiBufField(5)]
    UIProgressBar m_progress;
    [NguiBufField(6)]
    UILabel m_percent;
    [NguiBufField(7)]
    UISprite m_spCost;
    [NguiBufField(8)]
    UILabel m_labCost;
    [NguiBufField(9)]
    Transform m_confirm;
    [NguiBufField(10)]
    Transform m_tfNext;
    [NguiBufField(11)]
    Transform m_tfFullScale;
    #endregion

    private int m_level;
    private int m_levelMax;
    private ulong m_expCurrent;
    private ulong m_expPrevious;
    private ulong m_expUpdate;
    private Item m_cost;

	private void Awake()
	{
	    NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_close, (GameObject go) => {
			Utils.SetActive(transform, false);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_confirm, OnConfirm, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo, this, UpdateView);

        // The highest level is taken as the number of level templates, so levels are expected to
        // be keyed 1 through Count.
        m_levelMax = TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic.Count;
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateView();
    }

    private void UpdateView(object obj = null)
	{
		m_level = Singleton<GuildMgr>.Instance().SelfGuildInfo.Level;
        m_labLevelCurrent.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_LEVEL"), m_level);
        m_labLimitCurrent.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_MEMBERTOPLIMIT"), TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[m_level].MemberTopLimit);
        m_expCurrent = Singleton<GuildMgr>.Instance().SelfGuildInfo.Experience;
        // The target experience is the next level's requirement, or the current level's
        // requirement when already at the top level.
        m_expUpdate = TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[m_level == m_levelMax ? m_level : m_level + 1].Experience;
        m_percent.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_UPGRADEPERCENT"), m_expCurrent, m_expUpdate);
        m_expPrevious = TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[m_level].Experience;
        // Progress runs from the current level's experience to the target: with bounds of 1000 and
        // 3000 and 2000 earned, the bar shows 0.5; above the target it is full.
        if(m_expCurrent > m_expUpdate)
        {
            m_progress.value = 1;
        }
        else
        {
            m_progress.value = Mathf.Clamp(1f * (m_expCurrent - m_expPrevious) / (m_expUpdate - m_expPrevious), 0f, 1f);
        }
        
        Utils.SetActive(m_tfNext, m_level != m_levelMax);
        Utils.SetActive(m_tfFullScale, m_level == m_levelMax);
        
        // At the top level the next-level panel is hidden, and the cost icon uses the current
        // level's item together with a "full" text.
        if(m_level != m_levelMax)
        {
            m_labLevelNext.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_LEVEL"), m_level + 1);
            m_labLimitNext.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_MEMBERTOPLIMIT"), TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[m_level + 1].MemberTopLimit);
            // m_cost is set only below the top level; OnConfirm returns at the top level before it
            // reads m_cost.
            m_cost = TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[m_level + 1].CostItem;
            m_spCost.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_cost.ItemTemplateId].Icon;
            m_labCost.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_UPGRADE"), m_cost.Num.ToString());
        }
        else
        {
            m_spCost.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[m_level].CostItem.ItemTemplateId].Icon;
            m_labCost.text = Localization.Get("TEXT_GUILD_VALUE_UPGRADEFULL");
        }
	}

	private void OnConfirm(GameObject go)
	{
        if (m_level == m_levelMax)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_UPGRADE_FULLSCALE");
            return;
        }
        // Experience exactly equal to the target is enough to upgrade.
        if(m_expCurrent < m_expUpdate)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_UPGRADE_NOENOUGH");
            return;
        }
		if(!Utils.CheckCostItem(m_cost.ItemTemplateId, m_cost.Num))
		{
			return;
		}
		Singleton<UIPopsMgr>.Instance().CreateAskPop(string.Format("TIPS_GUILD_UPGRADE"), () => 
		{
            Singleton<GuildMgr>.Instance().UpgradeGuild();
        });
    }
}
