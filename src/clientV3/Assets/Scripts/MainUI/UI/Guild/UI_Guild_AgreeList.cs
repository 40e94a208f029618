/*
 * Pop-up that lists pending guild join requests and lets the player approve or reject them one at
 * a time or all at once. UpdateView fetches the list from GuildMgr and rebuilds one pooled
 * UIGuildAgreeCard per applicant, keyed by GameID. It runs again whenever a card broadcasts
 * UINotify_Update_GuildAgreeList after handling a request. The static isNeedUpdateMemberList flag
 * is cleared on enable and set when a card or the bulk action gets an approval reply. OnDisable
 * checks it, then refreshes self info and tells the member list to update.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

/// <summary>
/// 审批格
/// </summary>
public class UIGuildAgreeList : UIPopView
{
    #region UI变量
    [NguiBufField(0)]
    Transform m_btnClose;
    [NguiBufField(1)]
    UIScrollView m_scrollview;
    [NguiBufField(2)]
    UIGrid m_grid;
    [NguiBufField(3)]
    Transform m_btnRefuseAll;
    [NguiBufField(4)]
    Transform m_btnAgreeAll;
    [NguiBufField(5)]
    Transform m_tfAgreeCard;
    #endregion

    #region 对象池

    Utils.SimplePool<UIGuildAgreeCard> m_pool;
    #endregion

    #region 本地数据

    /// <summary>
    /// Shared with UIGuildAgreeCard, which sets it after a single request replies with result 0;
    /// only OnDisable reads it.
    /// </summary>
    public static bool isNeedUpdateMemberList;

    List<GuildMember> m_list;//审查列表
    #endregion

    #region 脚本周期函数

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_btnClose, go => { Utils.SetActive(transform, false); }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnRefuseAll, go => { HandelAll(false); }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnAgreeAll, go => { HandelAll(true); }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        m_pool = new Utils.SimplePool<UIGuildAgreeCard>(m_tfAgreeCard);

        Utils.Register(UIGameMsgType.UINotify_Update_GuildAgreeList, this, UpdateView);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        isNeedUpdateMemberList = false;
        UpdateView();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (isNeedUpdateMemberList)
        {
            Singleton<GuildMgr>.Instance().GetSelfInfo(res =>
            {
                Utils.Notify(UIGameMsgType.UINotify_Update_GuildMembers, false);
            });
        }
    }

    #endregion

    #region UI功能块

    void UpdateView(object obj = null)
    {
        Singleton<GuildMgr>.Instance().GetAgreeList(list =>
        {
            m_list = list;
            m_pool.DestoryAll();
            // An empty list clears the guild manager's new-application flag, which feeds the guild
            // button's red dot, and leaves the grid empty.
            if (list.Count == 0)
            {
                Singleton<GuildMgr>.Instance().HaveNewApply = false;
                return;
            }
            foreach (var member in list)
            {
                m_pool.Create(member.GameID.ToString(), m_grid.transform, Vector3.zero, member.GameID.ToString()).InitView(member);
            }
            m_grid.Reposition();
            m_scrollview.ResetPosition();
        });
    }

    void HandelAll(bool result)
    {
        if (m_list.Count <= 0)
            return;
        Singleton<UIPopsMgr>.Instance().CreateAskPop(result ? "TIPS_GUILD_AGREEALL" : "TIPS_GUILD_REFUSEALL", () =>
        {
            int tempCount = 0;
            int count = m_pool.Dic.Count;
            // Sends one request per card in the pool, and only the last key gets a callback, so
            // the success popup, list refresh and flag update happen once. With three cards, the
            // first two requests go out with a null callback and the third carries it.
            foreach (var key in m_pool.Dic.Keys)
            {
                tempCount++;
                if (tempCount == count)
                {
                    Singleton<GuildMgr>.Instance().ApplyHandle(Utils.TryParseInt(key.ToString()), result, res =>
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_OPERATE_SUCCESS");
                        UpdateView();
                        // The flag takes the chosen action, so only a bulk approval marks the
                        // member list for refresh.
                        isNeedUpdateMemberList = result;
                    });
                }
                else
                    Singleton<GuildMgr>.Instance().ApplyHandle(Utils.TryParseInt(key.ToString()), result, null);
            }
        });
    }

    #endregion
}
