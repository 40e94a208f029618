/*
 * Shows the actions an officer can take on another guild member: transfer presidency, promote,
 * demote or kick out. InitView takes the target's uid and post and compares that post with the
 * local member's own post to decide which buttons show. It then resizes the backing sprite to fit
 * the visible buttons. Each button asks for confirmation through UIPopsMgr before calling
 * GuildMgr, and passes OnClose so the panel hides when the request completes.
 */
using UnityEngine;
using FrameWork;

public class UIGuildPostChange : MonoBehaviour
{
    #region Cache Component
    [NguiBufField(0)]
    UISprite m_spBaseplate;
    [NguiBufField(1)]
    Transform m_collider;
    [NguiBufField(2)]
    UIGrid m_grid;
    [NguiBufField(3)]
    Transform m_btnTransfer;
    [NguiBufField(4)]
    Transform m_btnPromote;
    [NguiBufField(5)]
    Transform m_btnDemote;
    [NguiBufField(6)]
    Transform m_btnKickout;
    #endregion

    /// <summary>
    /// Target member's uid, stored by InitView and read later by the promote and kick-out
    /// confirmations.
    /// </summary>
    private int m_uid;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // Clicking the collider outside the buttons hides the panel.
        Utils.OnClick(m_collider, (GameObject go) => 
        {
            OnClose();
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnTransfer, (GameObject go) => 
        {
            Singleton<UIPopsMgr>.Instance().CreateAskPop("TIPS_GUILD_PERSIDENT_TRANSFER", () => 
            {
                Singleton<GuildMgr>.Instance().PresidentTransfer(OnClose);
            });
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnPromote, (GameObject go) => 
        {
            Singleton<UIPopsMgr>.Instance().CreateAskPop("TIPS_GUILD_ADMIN_PROMOTE", () => 
            {
                Singleton<GuildMgr>.Instance().AdminPromote(m_uid, OnClose);
            });
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnDemote, (GameObject go) => 
        {
            Singleton<UIPopsMgr>.Instance().CreateAskPop("TIPS_GUILD_ADMIN_DEMOTE", () => 
            {
                Singleton<GuildMgr>.Instance().AdminDemote(OnClose);
            });
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnKickout, (GameObject go) => 
        {
            Singleton<UIPopsMgr>.Instance().CreateAskPop("TIPS_GUILD_MEMBER_KICKOUT", () => 
            {
                Singleton<GuildMgr>.Instance().MemberKickout(m_uid, OnClose);
            });
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Each button needs a particular pair of posts: transfer and demote need a president acting on
    /// an admin, promote needs a president acting on a non-admin, and kick-out needs a president or
    /// admin acting on anyone except the president.
    /// </summary>
    public void InitView(int uid, GuildPost post)
    {
        m_uid = uid;
        GuildMember self = Singleton<GuildMgr>.Instance().SelfMemberInfo;
        Utils.SetActive(m_btnTransfer, self.Post == GuildPost.President && post == GuildPost.Admin);
        Utils.SetActive(m_btnPromote, self.Post == GuildPost.President && post != GuildPost.Admin);
        Utils.SetActive(m_btnDemote, self.Post == GuildPost.President && post == GuildPost.Admin);
        Utils.SetActive(m_btnKickout, (self.Post == GuildPost.President || self.Post == GuildPost.Admin)
                                        && post != GuildPost.President);
        m_grid.Reposition();
        // Counts the buttons still visible after repositioning; if this pair of posts leaves none,
        // the panel hides itself.
        int count = 0;
        foreach(Transform child in m_grid.GetChildList())
        {
            if(child.gameObject.activeInHierarchy)
            {
                count++;
            }
        }
        if(count == 0)
        {
            OnClose();
        }
        // Each missing button takes 63 units off a 310 base, with between 0 and 4 missing; with 2
        // visible buttons the height is 310 - 2*63 = 184.
        m_spBaseplate.height = 310 - Mathf.Clamp(4 - count, 0, 4) * 63;
    }

    private void OnClose()
    {
        Utils.SetActive(transform, false);
    }
}
