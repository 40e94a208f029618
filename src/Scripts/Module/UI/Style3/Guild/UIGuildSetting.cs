/*
 * Edits the guild badge, the level and VIP entry limits and the declaration on a copy of the guild
 * info, so nothing is sent until Confirm. InitView runs on enable and on the guild self-info
 * notification; it rebuilds m_infoModify from GuildMgr.SelfGuildInfo and redraws the labels. The
 * plus and minus buttons change the copy first, then call OnLevelChange or OnVipChange to clamp
 * and display the value. Confirm adds the declaration, rejects sensitive words and sends the copy
 * through GuildMgr.UpdateGuildInfo.
 */
using UnityEngine;
using FrameWork;

public class UIGuildSetting : UIPopView
{
	#region Cache Component
	[NguiBufField(0)]
	Transform m_tfClose;
	[NguiBufField(1)]
	UISprite m_spBadge;
	[NguiBufField(2)]
	Transform m_tfBadgeChange;
	[NguiBufField(3)]
	UILabel m_labName;
	[NguiBufField(4)]
	Transform m_tfNameChange;
	[NguiBufField(5)]
	UILabel m_labLevel;
	[NguiBufField(6)]
	Transform m_tfLevelReduce;
	[NguiBufField(7)]
	Transform m_tfLevelAdd;
	[NguiBufField(8)]
	UILabel m_labVip;
	[NguiBufField(9)]
	Transform m_tfVipReduce;
	[NguiBufField(10)]
	Transform m_tfVipAdd;
	[NguiBufField(11)]
	UIInput m_inputDeclaration;
	[NguiBufField(12)]
	Transform m_tfConfirm;
	#endregion
	
	/// <summary>
	/// The copy takes only the ID, the badge and the two limits from the current guild. The
	/// declaration is filled in at confirm, and the name is not copied because renaming goes
	/// through a notification instead.
	/// </summary>
	private GuildInfo m_infoModify;

	protected override void OnEnable()
	{
		base.OnEnable();
		InitView();
	}

	private void Awake()
	{
		NguiBuf.Instance.DeSerilize (this,gameObject);
		Utils.OnClick(m_tfClose,(GameObject go) => {
			gameObject.SetActive(false);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_tfBadgeChange, (GameObject go) => {
            // The badge picker receives the current badge ID and OnBadgeChange as its callback.
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIGUILDBADGE).GetComponent<UIGuildBadge>().InitView(m_infoModify.BadgeID, OnBadgeChange);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfNameChange, (GameObject go) => {
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildModifyName, true);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfLevelReduce, (GameObject go) => {
			// The field is changed in place before the call, so OnLevelChange receives the new
			// value and clamps the field directly.
			OnLevelChange(--m_infoModify.MemberLevelLimit);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_tfLevelAdd,(GameObject go) => {
			OnLevelChange(++m_infoModify.MemberLevelLimit);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		 Utils.OnClick(m_tfVipReduce,(GameObject go) => {
			OnVipChange(--m_infoModify.MemberVipLimit);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick(m_tfVipAdd,(GameObject go) => {
			OnVipChange(++m_infoModify.MemberVipLimit);
		}, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
		Utils.OnClick (m_tfConfirm, OnConfirm, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo, this, UpdataUIGuildSetting);
    }

    void UpdataUIGuildSetting(object obj = null)
    {
        InitView();
    }

	public void InitView()
	{
		var info = Singleton<GuildMgr>.Instance().SelfGuildInfo;
		// A new object is created each time, so unconfirmed edits are discarded when the guild
		// info updates or the panel reopens.
		m_infoModify = new GuildInfo ();
        m_infoModify.ID = info.ID;
		m_infoModify.BadgeID = info.BadgeID;
		m_infoModify.MemberLevelLimit = info.MemberLevelLimit;
		m_infoModify.MemberVipLimit = info.MemberVipLimit;

        m_spBadge.spriteName = info.BadgeName;
        m_labName.text = info.Name;
        m_inputDeclaration.value = info.Declaration;
		OnLevelChange (m_infoModify.MemberLevelLimit);
		OnVipChange (m_infoModify.MemberVipLimit);
	}
	
	private void OnBadgeChange(int id)
	{
		if (id != m_infoModify.BadgeID) {
			m_infoModify.BadgeID = id;
			m_spBadge.spriteName = TemplateMgr<GuildBadgeTemplateMgr,GuildBadgeTemplate>.Dic[id].SpriteName;
		}
	}
	
	private void OnLevelChange(int value)
	{
		// The range is GuildConfig.ShowCondition.Level to 40; pressing add at 40 makes the field
		// 41, which is set back to 40 here.
		if (value > 40) 
		{
			m_infoModify.MemberLevelLimit = 40;
		}
		if (value < GuildConfig.ShowCondition.Level) 
		{
			m_infoModify.MemberLevelLimit = GuildConfig.ShowCondition.Level;
		}
		m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERLEVEL"), m_infoModify.MemberLevelLimit);
	}
	
	private void OnVipChange(int value)
	{
		// The VIP range is GuildConfig.ShowCondition.VipLevel to 12, clamped the same way.
		if (value > 12) 
		{
			m_infoModify.MemberVipLimit = 12;
		}
		if (value < GuildConfig.ShowCondition.VipLevel) 
		{
			m_infoModify.MemberVipLimit = GuildConfig.ShowCondition.VipLevel;
		}
		m_labVip.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERVIP"),m_infoModify.MemberVipLimit);
	}
	
	private void OnConfirm(GameObject go)
	{
		m_infoModify.Declaration = m_inputDeclaration.value;
		// If the sensitive word check finds a match, a warning is shown and nothing is sent.
		if(Singleton<SensitiveWordMgr>.Instance().CheckString(m_infoModify.Declaration))
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_KEYWORDS");
			return;
		}
		Singleton<GuildMgr>.Instance ().UpdateGuildInfo (m_infoModify);
	}
}
