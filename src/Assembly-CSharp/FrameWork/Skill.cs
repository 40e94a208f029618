/// <summary>
/// Plain data holder that pairs a skill identifier with the chair id it belongs to; the setters
/// store values with no checks or notifications.
/// </summary>
public class Skill
{ 
    private int m_templateId;
    private int m_chairId;
    private int m_skillId;

    /// <summary>
    /// 技能标识
    /// </summary>
    public int SkillId
    {
        get { return m_skillId; }
        set
        {
            m_skillId = value;
        }
    }

    /// <summary>
    /// 子弹座位Id
    /// </summary>
    public int ChairId
    {
        get { return m_chairId; }
        set
        {
            m_chairId = value;
        }
    }
}
