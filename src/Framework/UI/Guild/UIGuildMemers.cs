/*
 * Guild member list popup: each time it is enabled it rebuilds one pooled card per member fetched
 * from GuildMgr, orders them with SortMembers through the grid's custom sort, and refreshes the
 * member count and the new-application marker. Clicking another member's card opens the
 * post-change panel for that member. The apply-list button and the describe part only show for a
 * President or Admin. Notifications registered in Awake rerun the same three refresh methods, so
 * each accepts a null argument.
 */
using FrameWork;
using System.Collections.Generic;
using UnityEngine;

public class UIGuildMembers : UIPopView {
    [NguiBufField(0)]private Transform m_btnClose;
    [NguiBufField(1)]private UIScrollView m_scrollview;
    [NguiBufField(2)]private UIGrid m_grid;
    [NguiBufField(3)]private Transform m_btnAgreeList;
    [NguiBufField(4)]private Transform m_btnQuitGuild;
    [NguiBufField(5)]private UILabel m_labMemberNumber;
    [NguiBufField(6)]private Transform m_tfMemberCard;
    [NguiBufField(7)]private Transform m_tfPostChange;
    [NguiBufField(8)]private Transform m_tfDescribe;
    [NguiBufField(9)]private Transform m_tfNew;

    private Utils.SimplePool<UIGuildMemberCard> m_pool;
    private int m_memberIDSelected;

    void Awake() {
        // DeSerilize is the only place in this code where the NguiBufField fields get values, so
        // it must run before any of them are wired up.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_btnClose, delegate(GameObject go) {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnAgreeList, delegate(GameObject go) {
            //设置红点消失
            GuildMgr.Instance().HaveNewApply = false;
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildAgreeList, true);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnQuitGuild, QuitGuild, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_grid.sorting = UIGrid.Sorting.Custom; //按成员排序规则
        // Every m_grid.Reposition call in UpdateView orders the cards with this comparer.
        m_grid.onCustomSort = SortMembers;
        m_pool = new Utils.SimplePool<UIGuildMemberCard>(m_tfMemberCard);
        // UpdateView may receive a bool payload here, which is passed on to GetMembers; a null
        // payload counts as true.
        Utils.Register(UIGameMsgType.UINotify_Update_GuildMembers, this, UpdateView);
        //刷新顶部人数显示
        Utils.Register(UIGameMsgType.UINotify_Update_GuildSelfInfo, this, UpdateMemberInfo);
        Utils.Register(UIGameMsgType.UINotify_Update_GuildApplyNew, this, UpdateNewApply);
    }

    /// <summary>
    /// Orders the President first, then Admin, then everyone else by contribution, highest first.
    /// Two cards with the same non-Member post compare equal, so contribution does not break ties
    /// among Admins. Example: two Members with 50 and 80 give 80.CompareTo(50) &gt; 0, so the 80
    /// card goes first.
    /// </summary>
    int SortMembers(Transform a, Transform b){
        GuildMember ma = a.GetComponent<UIGuildMemberCard>().Data;
        GuildMember mb = b.GetComponent<UIGuildMemberCard>().Data;
        if (ma.Post != GuildPost.Member || mb.Post != GuildPost.Member)
        {
            if (ma.Post == mb.Post) return 0;
            if (ma.Post == GuildPost.President) return -1;
            if (mb.Post == GuildPost.President) return 1;
            if (ma.Post == GuildPost.Admin) return -1;
            if (mb.Post == GuildPost.Admin) return 1;
        }
        //贡献值高的 排前面
        return mb.Contribution.CompareTo(ma.Contribution);
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so the fields and the pool already exist, and every
    /// reopen refreshes all three parts.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        UpdateView();
        UpdateMemberInfo();
        UpdateNewApply();
    }

    void UpdateMemberInfo(object obj = null) {
        GuildInfo info = GuildMgr.Instance().SelfGuildInfo;
        m_labMemberNumber.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_MEMBERS"),
                              info.MemberNumber, info.MemberTopLimit);
    }

    void UpdateView(object obj = null) {
        // A non-null payload is cast straight to bool, so any other payload type throws here.
        bool HaveSelf = obj == null ? true : (bool)obj;
        GuildMember member = GuildMgr.Instance().SelfMemberInfo;
        //会长副会长才显示入会请求按钮
        Utils.SetActive(m_btnAgreeList, (member.Post == GuildPost.President ||
                                         member.Post == GuildPost.Admin));
        Utils.SetActive(m_tfDescribe, (member.Post == GuildPost.President ||
                                       member.Post == GuildPost.Admin));
        //显示成员列表
        GuildMgr.Instance().GetMembers(delegate(List<GuildMember> list) {
            // Clearing happens inside the callback, right before the new cards are built from the
            // returned list.
            m_pool.DestoryAll();
            foreach (GuildMember item in list) {
                UIGuildMemberCard card = m_pool.Create(item.GameID.ToString(),
                                            m_grid.transform, Vector3.zero, item.GameID.ToString());
                Utils.OnClick(card.transform, delegate(GameObject go) {
                    // The id comes from parsing the clicked object's name, so this depends on
                    // cards being created with the GameID string; clicking your own card does
                    // nothing.
                    m_memberIDSelected = Utils.TryParseInt(go.name);
                    if (GuildMgr.Instance().SelfMemberInfo.GameID != m_memberIDSelected) {
                        Utils.SetActive(m_tfPostChange, true);
                        // card is declared inside the loop, so each handler reads the post of its
                        // own card.
                        m_tfPostChange.GetComponent<UIGuildPostChange>().InitView(
                                                m_memberIDSelected, card.Data.Post);
                    }
                }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                card.InitView(item);
            }
            // Reposition applies SortMembers, and ResetPosition then returns the scroll view to
            // its start for the new list.
            m_grid.Reposition();
            m_scrollview.ResetPosition();
        }, HaveSelf);
    }

    void QuitGuild(GameObject go) {
        // The prompt key depends on whether the current player is President; GuildMgr's QuitGuild
        // runs only from the confirm callback.
        Singleton<UIPopsMgr>.Instance().CreateAskPop(
             GuildMgr.Instance().SelfMemberInfo.Post == GuildPost.President ?
                    "TIPS_GUILD_PRESIDENTQUIT" : "TIPS_GUILD_MEMBERQUIT",
                delegate {GuildMgr.Instance().QuitGuild();}, null);
    }

    void UpdateNewApply(object obj = null) {
        Utils.SetActive(m_tfNew, GuildMgr.Instance().HaveNewApply);
    }
}
