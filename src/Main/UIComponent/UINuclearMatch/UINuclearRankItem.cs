/*
 * One row of the weekly or daily rank list. It shows a player's name and score, or a placeholder,
 * together with the reward template's rank range text, award icon and amount. Each Init call binds
 * its widget fields first, because InitViewPlayerInfo runs the NguiBuf deserialization every time.
 */
using UnityEngine;

public class UINuclearRankItem : MonoBehaviour
{
    [NguiBufFieldAttribute(0)]
    Transform m_tfDiadema = null;
    [NguiBufFieldAttribute(1)]
    UILabel m_labRank = null;
    [NguiBufFieldAttribute(2)]
    UISprite m_awardIcon = null;
    [NguiBufFieldAttribute(3)]
    UILabel m_labAwardNum = null;
    [NguiBufFieldAttribute(4)]
    UILabel m_labName = null;
    [NguiBufFieldAttribute(5)]
    UILabel m_labScore = null;

    public void InitViewWeekRank(NuclearMatchWeeklyRankTemplate itWeekRank, MatchRankPlayerInfo playInfo)
    {
        // Must run first, because InitViewPlayerInfo binds the fields used below.
        this.InitViewPlayerInfo(playInfo);
        // m_tfDiadema shows only on the weekly row for template 1; daily rows always hide it.
        Utils.SetActive(m_tfDiadema, itWeekRank.TemplateId == 1);
        // The rank label is optional; when it is unbound, the rank text step is skipped.
        if (m_labRank != null)
        {
            // Template ids 1–3 use format 05 and keep the label effect; id 4 and above use format
            // 06 and clear the effect.
            if (itWeekRank.TemplateId > 3)
            {
                m_labRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_06"), itWeekRank.RankRage);
                m_labRank.effectStyle = UILabel.Effect.None;
            }
            else
            {
                m_labRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_05"), itWeekRank.RankRage);
            }
        }
        Utils.SetIcon(m_awardIcon, itWeekRank.Awards);
        // The icon is set to its native size with no extra scaling.
        m_awardIcon.MakePixelPerfect();
        m_labAwardNum.text = "X" + itWeekRank.Awards.Num.ToString();
    }

    public void InitViewDayRank(NuclearMatchDailyRankTemplate itDayRank, MatchRankPlayerInfo playInfo)
    {
        this.InitViewPlayerInfo(playInfo);
        Utils.SetActive(m_tfDiadema, false);
        if (m_labRank != null)
        {
            if (itDayRank.TemplateId > 3)
            {
                m_labRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_06"), itDayRank.RankRage);
                m_labRank.effectStyle = UILabel.Effect.None;
            }
            else
            {
                m_labRank.text = string.Format(Localization.Get("TEXT_NUCLEAR_FORMAT_WEEKRANK_05"), itDayRank.RankRage);
            }
        }
        Utils.SetIcon(m_awardIcon, itDayRank.Awards);
        m_awardIcon.MakePixelPerfect();
        m_labAwardNum.text = "X" + itDayRank.Awards.Num.ToString();
    }
    public void InitViewPlayerInfo(MatchRankPlayerInfo playInfo)
    {
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        // A null player or a null name both show the placeholder key; a null player also blanks
        // the score.
        if (playInfo != null)
        {
            m_labName.text = playInfo.Name != null ? playInfo.Name : "TEXT_NUCLEAR_LABLE_09";
            m_labScore.text = playInfo.Score.ToString();
        }
        else
        {
            m_labName.text = "TEXT_NUCLEAR_LABLE_09";
            m_labScore.text = string.Empty;
        }
    }
}
