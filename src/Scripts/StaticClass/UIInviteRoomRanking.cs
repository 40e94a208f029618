/*
 * Shows a popup ranking list for an invite room. Awake binds the serialized widgets, sets up a
 * pool cloned from a template row and makes the grid sort rows by score. InitView asks
 * InviteRoomMgr for ranking data and, once it arrives, rebuilds one row per ranking entry, then
 * repositions the grid so the custom sort runs. Rows are named by uid, which is how the sort
 * callback finds each row's score in RankingDataDic.
 */
using FrameWork;
using System;
using UnityEngine;

public class UIInviteRoomRanking : UIPopView
{
    [NguiBufField(0)]
    private Transform m_btnClose;
    [NguiBufField(1)]
    private UIScrollView m_svRankingList;
    [NguiBufField(2)]
    private UIGrid m_gridRanking;
    [NguiBufField(3)]
    private Transform m_tfRankingItem;

    Utils.SimplePool<Transform> m_poolRanking;
    private void Awake()
    {
        // Fills the NguiBufField fields by their index, so it must run before any of those fields
        // is used below.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_poolRanking = new Utils.SimplePool<Transform>(m_tfRankingItem);
        m_gridRanking.sorting = UIGrid.Sorting.Custom;
        m_gridRanking.onCustomSort = OnSortyByScore;
        m_btnClose.OnClick(o =>
        {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int OnSortyByScore(Transform a, Transform b)
    {
        // Row names are uids, so each must parse to a key of RankingDataDic. Comparing b's score
        // to a's gives descending order: a=10, b=20 yields 1, which places b first.
        var s = Singleton<InviteRoomMgr>.Instance().RankingDataDic[a.name.TryParseInt()].score;
        var s1 = Singleton<InviteRoomMgr>.Instance().RankingDataDic[b.name.TryParseInt()].score;
        return s1.CompareTo(s);
    }

    public void InitView()
    {
        Singleton<InviteRoomMgr>.Instance().OnRequestRankData(() =>
        {
            m_poolRanking.DestoryAll();
            // Rank numbers follow the dictionary's key enumeration order.
            int index = 1;

            foreach (var uid in Singleton<InviteRoomMgr>.Instance().RankingDataDic.Keys)
            {
                var node = m_poolRanking.Create(uid.ToString(), m_gridRanking.transform, Vector3.zero, uid.ToString());
                node.FindChild("PlayerName").GetComponent<UILabel>().text = Singleton<InviteRoomMgr>.Instance().RankingDataDic[uid].nickName;
                node.FindChild("FishScore").GetComponent<UILabel>().text = Singleton<InviteRoomMgr>.Instance().RankingDataDic[uid].score.FormartGoldNum();
                var per = Singleton<InviteRoomMgr>.Instance().RankingDataDic[uid].percentage;
                node.FindChild("Index").GetComponent<UILabel>().text = index.ToString();
                node.FindChild("Index").gameObject.SetActive(per == 0);
                node.FindChild("IndexSp").GetComponent<UILabel>().text = index.ToString();
                node.FindChild("IndexSp").gameObject.SetActive(per > 0);

                node.FindChild("Percentage").GetComponent<UILabel>().text = per > 0 ? string.Format("{0}%", per) : "--";
                var amount = Singleton<InviteRoomMgr>.Instance().RankingDataDic[uid].awardAmount;
                node.FindChild("AwardAmount").GetComponent<UILabel>().text = amount > 0 ? amount.FormartGoldNum() : "--";
                node.FindChild("Owner").gameObject.SetActive(uid == Singleton<InviteRoomMgr>.Instance().OwnerUid);
                index++;
            }

            // Reposition applies the score sort to the new rows, and ResetPosition then scrolls
            // the list back to its start.
            m_gridRanking.Reposition();
            m_svRankingList.ResetPosition();
        });
    }
}
