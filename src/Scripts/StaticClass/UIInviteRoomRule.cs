/*
 * A rule popup that lists each score level from InviteRoomScoreLevelTemplateMgr: level id,
 * required fish score, coin award and prop award count. Rows come from a pool and are built only
 * on the first enable, while the grid is still empty. Every enable resets the scroll view.
 */
using FrameWork;
using System;
using UnityEngine;

public class UIInviteRoomRule : UIPopView
{
    [NguiBufField(0)]
    private Transform m_btnClose;
    [NguiBufField(1)]
    private UIScrollView m_svGradeList;
    [NguiBufField(2)]
    private UIGrid m_gridGrade;
    [NguiBufField(3)]
    private Transform m_tfGradeItem;

    Utils.SimplePool<Transform> m_poolGrade;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_poolGrade = new Utils.SimplePool<Transform>(m_tfGradeItem);
        m_btnClose.OnClick(o =>
        {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Later enables find the rows already present and skip rebuilding.
        if (m_gridGrade.transform.childCount <= 0)
        {
            foreach (var rule in InviteRoomScoreLevelTemplateMgr.Dic.GetTotalDic)
            {
                // Entries with Id 0 are left out of the list.
                if (rule.Id == 0) continue;
                var node = m_poolGrade.Create(rule.Id.ToString(), m_gridGrade.transform);
                node.FindChild("Index").GetComponent<UILabel>().text = rule.Id.ToString();
                node.FindChild("Score").GetComponent<UILabel>().text = rule.FishScore.FormartGoldNum();
                node.FindChild("CoinAward").GetComponent<UILabel>().text = rule.CoinAward.FormartGoldNum();
                node.FindChild("PropAward").GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_INVITEROOM_AWARDNUM"), rule.PropAwardAmount);
            }
            m_gridGrade.Reposition();
        }
        // Runs on every enable, so the list reopens at its starting scroll position.
        m_svGradeList.ResetPosition();
    }
}
