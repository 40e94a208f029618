/*
 * Guild browsing panel: it pages through recommended guilds or looks one up by a six-character ID,
 * shows them as pooled UIGuildApplyCard rows, and applies to the selected one. Selection travels
 * through the UINotify_Update_GuildRecommend message. RefreshList and card clicks send a
 * GuildInfo, and UpdateGuildDetail stores it in m_guildSelected and fills the detail panel. The
 * detail panel and apply button are shown only while the list has entries, so ApplySingle always
 * acts on a row that was sent. InitView resets paging to the first page.
 */
using FrameWork;
using UnityEngine;

public class UIGuildApply : MonoBehaviour
{
    #region UI变量

    [NguiBufField(0)]
    UIScrollView m_scrollview;
    [NguiBufField(1)]
    UIGrid m_grid;
    [NguiBufField(2)]
    Transform m_tfGuildInfo;
    [NguiBufField(3)]
    UIInput m_inputSearch;
    [NguiBufField(4)]
    Transform m_tfSearch;
    [NguiBufField(5)]
    Transform m_tfRefresh;
    [NguiBufField(6)]
    Transform m_tfGuildCard;
    [NguiBufField(7)]
    Transform m_tfApplySingle;
    #endregion

    #region 对象池
    Utils.SimplePool<UIGuildApplyCard> m_pool;
    #endregion

    #region 本地数据
    private GuildInfo m_guildSelected;
    /// <summary>
    /// Index of the next recommendation page to request; it advances by one each time a request is
    /// issued.
    /// </summary>
    int m_pageCount;//代表当前页数
    #endregion

    #region 脚本周期函数
    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.SetActive(m_tfGuildInfo, false);
        Utils.SetActive(m_tfApplySingle, false);

        Utils.OnClick(m_tfRefresh, go =>
        {
            if (GuildConfig.CheckOperateInterval())
                GetRecommendNextPage(true);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfSearch, OnSearch, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfApplySingle, ApplySingle, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Update_GuildRecommend, this, UpdateGuildDetail);
        m_pool = new Utils.SimplePool<UIGuildApplyCard>(m_tfGuildCard);
    }
    #endregion

    #region UI方法

    public void InitView()
    {
        m_pageCount = 0;
        GetRecommendNextPage();
    }

    /// <summary>
    /// When isPageEnd is set by the refresh button and a page comes back empty, paging wraps to
    /// page 0 and requests again, so refreshing past the last page cycles to the start. The empty
    /// result still reaches RefreshList, which clears the cards. Example: InitView requests page 0
    /// and moves the counter to 1, so the next refresh asks for page 1.
    /// </summary>
    void GetRecommendNextPage(bool isPageEnd = false)
    {
        Singleton<GuildMgr>.Instance().GetRecommend(m_pageCount, list =>
        {
            if (list == null || list.Count == 0)
            {
                if (isPageEnd)
                {
                    m_pageCount = 0;
                    GetRecommendNextPage();
                }
                else
                    return;
            }
            RefreshList(list);
        });
        m_pageCount++;
    }

    void UpdateGuildDetail(object obj)
    {
        m_guildSelected = (GuildInfo)obj;
        // When the version switch hides declarations, placeholder text replaces the selected
        // guild's declaration before the detail panel shows it.
        if (!Singleton<VersionSwitch>.Instance().ShowGuildDeclaration)
        {
            m_guildSelected.Declaration = "这会长很懒，什么也没留下";
        }
        m_tfGuildInfo.GetComponent<UIGuildInfo>().InitView(m_guildSelected);
    }

    void OnSearch(GameObject go)
    {
        string s = m_inputSearch.value;
        // The input must be exactly six characters; anything else shows a hint and sends no
        // request.
        if (string.IsNullOrEmpty(s) || s.Length != 6)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_SEARCH_01");
            return;
        }
        if (!GuildConfig.CheckOperateInterval())
            return;
        Singleton<GuildMgr>.Instance().SearchGuildByID(Utils.TryParseInt(s), list =>
        {
            if (list == null || list.Count == 0)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_SEARCH_02");
            }
            RefreshList(list);
        });
    }

    void RefreshList(System.Collections.Generic.List<GuildInfo> list)
    {
        m_pool.DestoryAll();
        Utils.SetActive(m_tfGuildInfo, list != null && list.Count != 0);
        Utils.SetActive(m_tfApplySingle, list != null && list.Count != 0);
        if (list == null || list.Count == 0)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            m_pool.Create(i.ToString(), m_grid.transform, new Vector3(0, 0, 0), i.ToString()).InitView(list[i]);
        }
        m_grid.Reposition();
        m_scrollview.ResetPosition();
        // Cards are keyed by index, so key 0 is the first guild. Its toggle is switched on and its
        // data broadcast, so the detail panel and the selection start on it.
        m_pool.Dic["0"].transform.GetComponent<UIToggle>().value = true;
        Utils.Notify(UIGameMsgType.UINotify_Update_GuildRecommend, m_pool.Dic["0"].Data);
    }
    #endregion

    #region 各种操作

    void ApplySingle(GameObject go)
    {
        Singleton<GuildMgr>.Instance().ApplyToJoin(new int[] { m_guildSelected.ID });
    }

    #endregion
}
