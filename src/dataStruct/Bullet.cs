/*
 * Carries the state of one fired bullet: chair, gun, rate, angle, lock target and the templates
 * that decide how it behaves. Data resolves the bullet template, preferring the rage skill's
 * template whenever RageSkill is set. The Skill setter also loads the template named by the
 * skill's bulletId. Apart from these two, the properties are plain field wrappers.
 */
using UnityEngine;
using FrameWork;

public class Bullet
{
    private int m_gunId;
    private float m_angle;
    private int m_chairId;
    private int m_rate;
    private int m_bulletId;
    private bool m_isLockState;
    private Transform m_lockFishReference;
    private SkillTemplate m_skill;
    private float m_clickDistance;
    private RageSkillTemplate m_type;
    private BulletTemplate _data;

    public RageSkillTemplate RageSkill
    {
        get { return m_type; }
        set { m_type = value; }
    }
    public float ClickDistance
    {
        get { return m_clickDistance; }
        set { m_clickDistance = value; }
    }
    public Transform LockFishReference {
        get {
            return m_lockFishReference;
        }
        set { 
            m_lockFishReference = value;
        }
    }
    public int Id
    {
        get { return m_bulletId; }
        set { m_bulletId = value;}
    }
    public int Rate { 
        get { 
            return m_rate;
        }
        set { 
            m_rate = value;
        }
    }

    public int ChairId { 
        get { 
            return m_chairId;
        }
        set { 
            m_chairId = value;
        }
    }
    public int EquipmentId { 
        get {
            return m_gunId;
        }
        set { 
            m_gunId = value;
        }
    }

    public BulletTemplate Data
    {
        get {
            // While RageSkill is set, Data ignores the stored template; setting RageSkill back to
            // null makes the stored template visible again.
            if (RageSkill == null) return _data;
            return RageSkill.BulletTemplete; 
        }
        set {
            _data = value; 
        }
    }
    public SkillTemplate Skill { 
        get { 
            return m_skill;
        }
        set { 
            m_skill = value;
            // When the skill is null or its bulletId is not in the bullet table, the previous
            // template is kept. Otherwise, whichever of Data and Skill is set last decides the
            // stored template.
            if (m_skill != null && TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic.CheckID(m_skill.bulletId))
                _data = TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[m_skill.bulletId];
        }
    }
    public float Angle {
        get {
            return m_angle;
        }
        set { 
            m_angle = value;
        }
    }

    public bool isLockState {
        get {
            return m_isLockState;
        }
        set { 
            m_isLockState = value;
        }
    }
}
