/*
 * Main guild hall screen, showing the guild summary, the player's money, diamonds and
 * contribution, and the buttons the player's post allows. Awake binds the widgets, caches the
 * local player, and registers for money, diamond, guild-info and new-application notices. OnEnable
 * calls the same handlers directly so the screen is current each time it opens, and registers a
 * back action that hides it.
 */
using UnityEngine;
using FrameWork;

public class UIGuildHall : MonoBehaviour 
{
    #region Nguibuf 属性绑定
    [NguiBufFieldAttribute(0)]
    Transform     m_tfClose;

    [NguiBufFieldAttribute(1)]
    Transform     m_tfGuildInfo;

    [NguiBufFieldAttribute(2)]
    Transform     m_tfGuildDetail;

    [NguiBufFieldAttribute(3)]
    Transform     m_tfShowDetail;

    [NguiBufFieldAttribute(4)]
    UILabel     m_labMoney;

    [NguiBufFieldAttribute(5)]
    UILabel     m_labDiamond;

    [NguiBufFieldAttribute(6)]
    UILabel     m_labContribution;

    [NguiBufFieldAttribute(7)]
    Transform     m_btnSetting;

    [NguiBufFieldAttribute(8)]
    Transform     m_btnPromotion;

    [NguiBufFieldAttribute(9)]
    Transform     m_btnUpgrade;

    [NguiBufFieldAttribute(10)]
    Transform     m_btnTreasure;

    [NguiBufFieldAttribute(11)]
    Transform     m_btnExchange;

    [NguiBufFieldAttribute(12)]
    Transform     m_tfNew;
    #endregion
    GuildMember m_memberInfo;

    GuildInfo m_guildInfo;

    Player m_player;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_player = Singleton<GameMgr>.Instance().Self;
        Utils.OnClick(m_tfClose,delegate (GameObject go)
        {
            gameObject.SetActive(false);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfShowDetail, delegate (GameObject go)
        {
            // Toggles the detail panel; OnEnable always starts it hidden.
            Utils.SetActive(m_tfGuildDetail, !m_tfGuildDetail.gameObject.activeInHierarchy);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_btnTreasure, delegate (GameObject go)
        {
            Singleton<InviteRoomMgr>.Instance().CheckRoomExist(false);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Change_Money, this, OnChangeMoney);
        Utils.Register(UIGameMsgType.UINotify_Change_Diamond, this, OnChangeDiamond);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo, this, UpdateGuildSelfInfo);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildApplyNew, this, UpdateNewApply);
    }

    void OnEnable()
    {
        UpdateGuildSelfInfo();
        UpdateNewApply();
        OnChangeMoney();
        OnChangeDiamond();
        Utils.SetActive(m_tfGuildDetail, false);

        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, delegate (object go)
        {
            Utils.SetActive(transform, false);
        });
    }

    /// <summary>
    /// Each handler takes an optional object so it can serve both as a message callback and as a
    /// direct call from OnEnable.
    /// </summary>
    void UpdateGuildSelfInfo(object obj = null)
    {
        m_memberInfo = Singleton<GuildMgr>.Instance().SelfMemberInfo;
        m_guildInfo = Singleton<GuildMgr>.Instance().SelfGuildInfo;

        m_tfGuildInfo.GetComponent<UIGuildInfo>().InitView(m_guildInfo);

        // Settings, upgrade and promotion are shown only to the president.
        Utils.SetActive(m_btnSetting, m_memberInfo.Post == GuildPost.President);
        Utils.SetActive(m_btnUpgrade, m_memberInfo.Post == GuildPost.President);
        Utils.SetActive(m_btnPromotion, m_memberInfo.Post == GuildPost.President);

        m_labContribution.text = m_memberInfo.Contribution.ToString();

        // While the puzzle feature is locked, the exchange button shows its Lock child and is
        // tinted gray; otherwise it is white.
        Utils.SetActive(m_btnExchange.FindChild("Lock"), m_guildInfo.IsPuzzleLocked);
        m_btnExchange.GetComponent<UITexture>().color = m_guildInfo.IsPuzzleLocked? Define.Gray: Color.white;
    }

    void OnChangeMoney(object obj=null)
    {
        m_labMoney.text = Utils.FormartGoldNum(m_player.Money);
    }

    void OnChangeDiamond(object obj = null)
    {
        m_labDiamond.text = Utils.FormartGoldNum(m_player.Diamond);
    }

    void UpdateNewApply(object obj = null)
    {
        Utils.SetActive(m_tfNew, Singleton<GuildMgr>.Instance().HaveNewApply);
    }
}
