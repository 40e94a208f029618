/*
 * One row of the rank award list, showing rank, date, reward icon and amount for a MatchRoomAward
 * and letting the player claim it. InitView must run before any click, because it binds the
 * widgets and stores the award that OnGetAward and UpdateView read. A claim goes through
 * MatchRoomMgr. On success, the row, the matching entry in the manager's list and a notification
 * are updated, and an award pop-up opens.
 */
using System;
using FrameWork;
using UnityEngine;

public class UINuclearAwardItem : MonoBehaviour
{
    [NguiBufField(0)]
    UILabel m_labRank;

    [NguiBufField(1)]
    UILabel m_labDate;

    [NguiBufField(2)]
    UISprite m_awardIcon;

    [NguiBufField(3)]
    UILabel m_labAwardNum;

    [NguiBufField(4)]
    Transform m_tfGetAward;

    [NguiBufField(5)]
    Transform m_tfStatusFinish;

    [NguiBufField(6)]
    Transform m_tfStatusGained;

    MatchRoomAward m_matchAward;

    public void InitView(MatchRoomAward matchAward)
    {
        // Widgets are bound here rather than in Awake, so they exist only after the first
        // InitView.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfGetAward, OnGetAward);
        m_matchAward = matchAward;
        // Daily and weekly awards use different format strings, and any other rank type leaves the
        // label unchanged.
        if (matchAward.RankType == MatchAwardType.Daily)
        {
            m_labRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_03"), matchAward.Rank);
        }
        else if (matchAward.RankType == MatchAwardType.Weekly)
        {
            m_labRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_04"), matchAward.Rank);
        }
        // Date must have at least three dash-separated parts, so a value with parts A-B-C is shown
        // as A/B/C, and fewer parts throw.
        m_labDate.text = string.Format("{0}/{1}/{2}", matchAward.Date.Split('-')[0], matchAward.Date.Split('-')[1], matchAward.Date.Split('-')[2]);
        // Two item ids use fixed sprite names, and every other id takes its icon from the item
        // template table.
        if (matchAward.Award.ItemTemplateId == 2001)
        {
            m_awardIcon.spriteName = "ZuanShi3";
        } 
        else if (matchAward.Award.ItemTemplateId == 1001)
        {
            m_awardIcon.spriteName = "JinBi4";
        }
        else
        {
            m_awardIcon.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[matchAward.Award.ItemTemplateId].Icon;
        }
        // MakePixelPerfect resets the widget to the sprite's own size, and the 0.6 scale then
        // shrinks every icon by the same factor.
        m_awardIcon.MakePixelPerfect();
        m_awardIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
        m_labAwardNum.text = "X" + matchAward.Award.Num.ToString();
        UpdateView();
    }

    void OnGetAward(UnityEngine.Object obj)
    {
        // Only awards in Finish status can be claimed, and clicks in any other status do nothing.
        if (m_matchAward.Status == MatchAwardStatus.Finish)
        {
            MatchRoomMgr.Instance().GetNuclearRankAward(m_matchAward.AwardId, (IsGetAward, Award) =>
            {
                if (IsGetAward)
                {
                    m_matchAward.Status = MatchAwardStatus.Gained;
                    UpdateView();
                    // The manager's list holds its own entries, so the one with the same AwardId
                    // is marked Gained as well, and the notice fires for the first match only.
                    for (int i = 0; i < MatchRoomMgr.Instance().MatchRoomAwardList.Count; i++)
                    {
                        if (MatchRoomMgr.Instance().MatchRoomAwardList[i].AwardId == m_matchAward.AwardId)
                        {
                            MatchRoomMgr.Instance().MatchRoomAwardList[i].Status = MatchAwardStatus.Gained;
                            Utils.Notify(UIGameMsgType.UINotify_Update_NuclearRaceAwardNew);
                            break;
                        }
                    }
                    UIPopsMgr.Instance().CreateAwardPop(Award);
                }
            });
        }
    }

    void UpdateView()
    {
        // Each marker shows only for its own status, so any other status hides both.
        Utils.SetActive(m_tfStatusFinish, m_matchAward.Status == MatchAwardStatus.Finish);
        Utils.SetActive(m_tfStatusGained, m_matchAward.Status == MatchAwardStatus.Gained);
    }
}
