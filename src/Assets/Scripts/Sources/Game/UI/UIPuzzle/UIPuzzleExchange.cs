/*
 * Pop-up listing guild puzzle exchange records. On enable it requests them from GuildMgr. The
 * callback shows a placeholder when the list is null or empty, and otherwise rebuilds one pooled
 * row per record, newest first.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class UIPuzzleExchange : UIPopView
{
    [NguiBufField(0)]
    Transform m_tfClose;
    [NguiBufField(1)]
    UIScrollView m_scrollview;
    [NguiBufField(2)]
    UIGrid m_grid;
    [NguiBufField(3)]
    UnityEngine.Transform m_tfExchangeRecordItem;
    [NguiBufField(4)]
    UnityEngine.Transform m_tfNoRecord;

    Utils.SimplePool<UIExchangeRecordItem> m_pool;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_tfClose, (go)
            =>
        {
            gameObject.SetActive(false);
        });

        m_pool = new Utils.SimplePool<UIExchangeRecordItem>(m_tfExchangeRecordItem);

        m_grid.sorting = UIGrid.Sorting.Custom;
        m_grid.onCustomSort = SortDate;
    }

    /// <summary>
    /// Negating the string comparison puts later dates first. This ordering holds only if m_recDate
    /// strings sort the same way as the dates they hold, as a fixed-width year-first format does.
    /// </summary>
    int SortDate(Transform a, Transform b)
    {
        string aDate = a.GetComponent<UIExchangeRecordItem>().m_recDate;
        string bDate = b.GetComponent<UIExchangeRecordItem>().m_recDate;
        return -aDate.CompareTo(bDate);
    }

    protected override void OnEnable()
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIPOPBACKGROUND);
        Singleton<GuildMgr>.Instance().GetGuildExchaangePzRec(ShowGuildExchaangePzRec);
    }

    void ShowGuildExchaangePzRec(List<GuildExchangeRecord> dealList, JsonObject playerList)
    {
        if (null == dealList || dealList.Count == 0)
        {
            Utils.SetActive(m_tfNoRecord, true);
            Utils.SetActive(m_scrollview.transform, false);
            return;
        }
        Utils.SetActive(m_tfNoRecord, false);
        Utils.SetActive(m_scrollview.transform, true);
        // Old rows are cleared before each rebuild, and new rows are keyed by record Id.
        m_pool.DestoryAll();

        foreach (GuildExchangeRecord item in dealList)
        {
            var ui = m_pool.Create(item.Id.ToString(), m_grid.transform, Vector3.zero, item.Id.ToString());
            ui.InitView(item, playerList, Singleton<GameMgr>.Instance().Self.Uid);
        }
        m_grid.Reposition();
        m_scrollview.ResetPosition();
    }
}
