/*
 * Shows the guild red packet pool, the player's score and rank, the previous award and who
 * received it, and a ranking of members. UpdateView reads the bag count of item 4701 for the pour
 * button and then requests the packet info from GuildMgr. It requests the member ranking inside
 * that callback, so the list is rebuilt only after the info has arrived. Pouring needs at least
 * one of that item plus a confirmation, and afterwards the view refreshes with the cache bypassed.
 */
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class UIGuildRedPacket : UIPopView
{
    #region Cache Component
    [NguiBufField(0)]
    Transform m_btnClose;
    [NguiBufField(1)]
    UILabel m_labCurrentTotal;
    [NguiBufField(2)]
    UILabel m_labCurrentScore;
    [NguiBufField(3)]
    UILabel m_labCurrentRank;
    [NguiBufField(5)]
    UILabel m_labPreviousAward;
    [NguiBufField(6)]
    UILabel m_labPreviousName;
    [NguiBufField(7)]
    Transform m_btnInjecte;
    [NguiBufField(8)]
    UILabel m_labInjecte;
    [NguiBufField(9)]
    UIScrollView m_scrollview;
    [NguiBufField(10)]
    UIGrid m_grid;
    [NguiBufField(11)]
    Transform m_tfPlayerCard;
    [NguiBufField(12)]
    Transform m_tfRedPackageDesBtn;    
    #endregion

    private Utils.SimplePool<UIGuildRedPacketCard> m_pool;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_btnClose, (GameObject go) => {
            Utils.SetActive(transform, false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnInjecte, OnRedPacketPour, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_pool = new Utils.SimplePool<UIGuildRedPacketCard>(m_tfPlayerCard);

        Utils.OnClick(m_tfRedPackageDesBtn, (GameObject go) => 
        {
            Singleton<UIPopsMgr>.Instance().ShowRuleDescribe("TEXT_RULE_TITEL_02", "TEXT_RULE_CONTENT_02");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateView();
    }

    private void UpdateView(bool isCache = true)
    {
        // With none in the bag, the button shows a separate "none" text instead of a count of 0.
        int count = Singleton<Bag>.Instance().GetItemNum(4701);
        m_labInjecte.text = count == 0 ? Localization.Get("TEXT_GUILD_VALUE_REDPACKETNONE") :
            string.Format(Localization.Get("TEXT_GUILD_VALUE_REDPACKETPOUR"), count.ToString());
        Singleton<GuildMgr>.Instance().GetRedPacketInfo((GuildPacketInfo res) => 
        {
            // Both the pool total and the cap from the guild level template are multiplied by 1000
            // before gold formatting, so a total of 5 is shown as the formatted form of 5000.
            m_labCurrentTotal.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_REDPACKETPOOL"), 
                Utils.FormartGoldNum(res.currentTotal * 1000ul), Utils.FormartGoldNum(TemplateMgr<GuildLevelTemplateMgr, GuildLevelTemplate>.Dic[Singleton<GuildMgr>.Instance().SelfGuildInfo.Level, 1].RedPacketTopLimit * 1000));
            m_labCurrentScore.text = res.currentScore.ToString();
            // Rank 0 means the player has no rank.
            m_labCurrentRank.text = res.currentRank == 0 ? Localization.Get("TEXT_GUILD_VALUE_NORANKING") : res.currentRank.ToString();
            m_labPreviousAward.text = Utils.FormartGoldNum(res.previousAward);
            m_labPreviousName.text = res.previousName;
            // The old cards are cleared before the ranking request, so the grid stays empty until
            // that second reply arrives.
            m_pool.DestoryAll();
            Singleton<GuildMgr>.Instance().GetRedPacketRanking((List<GuildMember> list) => 
            {
                foreach(var item in list)
                {
                    // Rank is the 1-based position in the list, and it also keys the pooled card.
                    var index = list.IndexOf(item) + 1;
                    m_pool.Create(index, m_grid.transform, Vector3.zero, index.ToString()).InitView(index, item);
                }
                m_grid.Reposition();
                m_scrollview.ResetPosition();
            }, isCache);
        }, isCache);
    }

    private void OnRedPacketPour(GameObject go)
    {
        int count = Singleton<Bag>.Instance().GetItemNum(4701);
        // The count is checked again at click time because it may have changed since the label was
        // set.
        if(count == 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_REDPACKET_01");
            return;
        }
        Singleton<UIPopsMgr>.Instance().CreateAskPop("TIPS_GUILD_REDPACKETPOUR", () => 
        {
            Singleton<GuildMgr>.Instance().RedPacketPour(() => 
            {
                UpdateView(false);
            });
        });
    }
}
