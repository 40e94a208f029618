/*
 * Row in the join-request list. It shows an applicant from a GuildMember and sends approve or
 * reject for that GameID. After each reply it shows the server message and broadcasts
 * UINotify_Update_GuildAgreeList, which makes UIGuildAgreeList refetch and rebuild its rows. A
 * result of 0 marks the member list for refresh when the list closes.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 申请列表卡片组件
/// </summary>
public class UIGuildAgreeCard : MonoBehaviour
{
    #region UI变量
    /// <summary> 玩家头像 </summary>
    [NguiBufField(0)]
    UISprite m_spHeadPortrait;
    /// <summary> 玩家头像框 </summary>
    [NguiBufField(1)]
    UISprite m_spHeadFrame;
    /// <summary> VIP等级显示 </summary>
    [NguiBufField(2)]
    UILabel m_labVipLevel;
    /// <summary> 玩家昵称 </summary>
    [NguiBufField(3)]
    UILabel m_labNickname;
    /// <summary> 等级 </summary>
    [NguiBufField(4)]
    UILabel m_labLevel;
    /// <summary> 游戏ID </summary>
    [NguiBufField(5)]
    UILabel m_labGameID;
    /// <summary> 拒绝按钮 </summary>
    [NguiBufField(6)]
    Transform m_btnRefuse;
    /// <summary> 同意按钮 </summary>
    [NguiBufField(7)]
    Transform m_btnAgree;
    #endregion

    #region 本地数据
    /// <summary>
    /// Set by InitView; ApplyHandle reads its GameID, so InitView must run before either button is
    /// pressed.
    /// </summary>
    public GuildMember Data;
    #endregion

    #region 脚本周期函数

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_btnRefuse, DoRefuse, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnAgree, DoAgree, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    #endregion

    #region UI方法

    public void InitView(GuildMember member)
    {
        Data = member;
        m_spHeadPortrait.spriteName = member.HeadPortrait;
        m_spHeadFrame.spriteName = member.HeadFrame;
        m_labVipLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERVIP"), member.VipLevel);
        m_labNickname.text = member.NickName;
        m_labLevel.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_USERLEVEL"), member.Level);
        m_labGameID.text = member.GameID.ToString();
    }

    void DoRefuse(GameObject go)
    {
        ApplyHandle(false);
    }

    void DoAgree(GameObject go)
    {
        ApplyHandle(true);
    }

    void ApplyHandle(bool result)
    {
        // The same path serves both buttons, with only the result flag differing.
        Singleton<GuildMgr>.Instance().ApplyHandle(Data.GameID, result, res =>
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop(res.message);
            Utils.Notify(UIGameMsgType.UINotify_Update_GuildAgreeList, null);
            // The flag is set on result 0 whether the request approved or rejected.
            if (res.result == 0)
                UIGuildAgreeList.isNeedUpdateMemberList = true;
        });
    }
    #endregion
}
