/*
 * Pop-up listing the race rank awards. Each enable resets the scroll view and asks MatchRoomMgr
 * for the award list. When that request succeeds, a non-empty MatchRoomAwardList is rebuilt into
 * pooled UINuclearAwardItem rows in a name-sorted grid. An empty list shows the tip instead.
 */
using UnityEngine;

public class UINuclearRaceAward : UIPopView
{
    [NguiBufFieldAttribute(0)]
    Transform m_tfClose = null;
    [NguiBufFieldAttribute(1)]
    UIScrollView m_awardScrollview = null;
    [NguiBufFieldAttribute(2)]
    UIGrid m_awardGrid = null;
    [NguiBufFieldAttribute(3)]
    Transform m_tfNucleaAwardItem = null;
    [NguiBufFieldAttribute(4)]
    Transform m_tfTip = null;
    Utils.SimplePool<UINuclearAwardItem> m_NuclearAwardPool = null;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        Utils.OnClick(m_tfClose, (go) =>
        {
            Utils.SetActive(this.transform, false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // The pool creates each award row from the m_tfNucleaAwardItem template.
        m_NuclearAwardPool = new Utils.SimplePool<UINuclearAwardItem>(m_tfNucleaAwardItem);
        m_awardGrid.sorting = UIGrid.Sorting.Custom;
        m_awardGrid.onCustomSort = SortGuildNuclearAward;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_awardScrollview.ResetPosition();
        this.InitView();
    }

    public void InitView()
    {
        // When the request fails (res is false) nothing changes, so the rows and the tip keep
        // whatever state the last successful load left.
        Singleton<MatchRoomMgr>.Instance().GetNuclearRankAwardList((res) =>
        {
            if (res)
            {
                // 有内容
                if (Singleton<MatchRoomMgr>.Instance().MatchRoomAwardList.Count > 0)
                {
                    this.InitNuclearAward();
                    Utils.SetActive(m_tfTip, false);
                }
                else
                {
                    Utils.SetActive(m_tfTip, true);
                }

            }
        });
    }


    private int SortGuildNuclearAward(Transform a, Transform b)
    {
        // Orders rows by GameObject name with string comparison, so numeric names sort as text,
        // e.g. "10" before "9".
        return a.name.CompareTo(b.name);
    }

    private void InitNuclearAward(object obj = null)
    {
        // Previous rows are cleared before the rebuild, so repeated enables don't duplicate
        // entries.
        m_NuclearAwardPool.DestoryAll();
        foreach (var itAward in Singleton<MatchRoomMgr>.Instance().MatchRoomAwardList)
        {
            UINuclearAwardItem itItem = m_NuclearAwardPool.Create(itAward.AwardId.ToString(), m_awardGrid.transform, Vector3.zero, itAward.Date + itAward.AwardId.ToString());
            itItem.InitView(itAward);
        }
        // Reposition runs after every row exists, so the custom sort sees the full set; the scroll
        // view is reset afterwards to fit the new content.
        m_awardGrid.Reposition();
        m_awardScrollview.ResetPosition();
    }
}
