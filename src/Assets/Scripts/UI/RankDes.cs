/*
 * Shows the title and body text explaining one rank type and sizes a background sprite to fit
 * them. Awake binds the three widgets through NguiBuf, which must happen before setRankDesInfo
 * runs, and Height reports the resulting background height to callers.
 */
using UnityEngine;
using FrameWork;

public class RankDes : MonoBehaviour {
    [NguiBufField(0)]
    private UILabel m_RankDesTitle;
    [NguiBufField(1)]
    private UILabel m_RankDesContent;
    [NguiBufField(2)]
    private UISprite m_Bg;

    public int Height
    {
        get
        {
            return m_Bg.height;
        }
    }

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }

    public void setRankDesInfo(int rankType)
    {
        RankTemplate template = TemplateMgr<RankTemplateMgr, RankTemplate>.Dic[rankType];
        m_RankDesTitle.text = template.ExplainTitle;
        m_RankDesContent.text = template.ExplainContent;
        // Uses the label heights after the new text is set, plus 50 units of padding; e.g. labels
        // of 30 and 120 give a background of 200.
        m_Bg.height = m_RankDesTitle.height + m_RankDesContent.height + 50;
    }
}
