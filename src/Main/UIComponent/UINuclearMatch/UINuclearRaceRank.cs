/*
 * Weekly ranking pop-up. It builds one row per weekly rank template, fills the rows in order with
 * MatchRoomMgr's weekly players and leaves the remaining rows as placeholders. It also shows the
 * player's own weekly score and rank. Everything is built once, in Awake, from whatever
 * MatchRoomRankWeekList holds at that moment; nothing here rebuilds it on later openings.
 */
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class UINuclearRaceRank : UIPopView
{
    [NguiBufFieldAttribute(0)]
    UILabel m_weekTopScore = null;
    [NguiBufFieldAttribute(1)]
    UILabel m_WeekRank = null;
    [NguiBufFieldAttribute(2)]
    UIGrid m_rankGrid = null;
    [NguiBufFieldAttribute(3)]
    Transform m_tfNuclearRankItem = null;
    [NguiBufFieldAttribute(4)]
    Transform m_tfClose = null;
    Utils.SimplePool<UINuclearRankItem> m_NuclearRankPool = null;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        m_NuclearRankPool = new Utils.SimplePool<UINuclearRankItem>(m_tfNuclearRankItem);
        m_rankGrid.sorting = UIGrid.Sorting.Custom;
        m_rankGrid.onCustomSort = SortGuildNuclearRank;
        Utils.OnClick(m_tfClose, (go) =>
        {
            Utils.SetActive(this.transform, false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        this.InitNuclearRank(Singleton<MatchRoomMgr>.Instance().MatchRoomRankWeekList);
    }

    private int SortGuildNuclearRank(Transform a, Transform b)
    {
        // Rows are named by rank number, so string comparison puts "10" before "2"; with ten or
        // more templates the grid order is textual.
        return a.name.CompareTo(b.name);
    }

    private void InitNuclearRank(List<MatchRankPlayerInfo> _matchRankPlayerInfoList = null)
    {
        m_weekTopScore.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_01"), Singleton<MatchRoomMgr>.Instance().MatchRankSelfInfo.WeekScore);
        m_WeekRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_02"), Singleton<MatchRoomMgr>.Instance().MatchRankSelfInfo.WeekRank);
        // Clears earlier rows before recreating one per weekly template id from 1 to Count.
        m_NuclearRankPool.DestoryAll();
        for (var i = 1; i < TemplateMgr<NuclearMatchWeeklyRankTemplateMgr, NuclearMatchWeeklyRankTemplate>.Dic.GetTotalDic.Count + 1; i++)
        {
            UINuclearRankItem item = m_NuclearRankPool.Create(i.ToString(), m_rankGrid.transform, Vector3.zero, i.ToString());
            var template = TemplateMgr<NuclearMatchWeeklyRankTemplateMgr, NuclearMatchWeeklyRankTemplate>.Dic[i];
            // Player i fills row i while the list lasts, e.g. three players fill rows 1–3 and
            // every row from 4 gets null.
            if (i < _matchRankPlayerInfoList.Count + 1)
            {
                item.InitViewWeekRank(template, _matchRankPlayerInfoList[i - 1]);
            }
            else
            {
                item.InitViewWeekRank(template, null);
            }
        }
        m_rankGrid.Reposition();
    }
}
