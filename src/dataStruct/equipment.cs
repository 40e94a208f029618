/*
 * Describes one gun, resolved by its id from the item, gun, skill and gun attitude template
 * tables. The constructor loads the gun's normal skill and first born skill and sets level 1. It
 * stores the state only after that, so the initial ChangeSkill never notifies. Setting
 * EquipmentLevel reloads the attitude templates for the previous, current and next level.
 * ChangeSkill swaps the active skill and tells the UI when the player's equipped gun changes
 * skill.
 */
using SimpleJson;
using UnityEngine;
using FrameWork;


public class Equipment
{
    private ItemTemplate m_item;
    private GunTemplate m_gun;
    private EquipmentState m_state;
    private SkillTemplate m_normalSkill;
    private SkillTemplate m_skill;
    private SkillTemplate m_theLastSkill;
    private GunAttitudeTemplate m_TheLastLevelAttitude;
    private GunAttitudeTemplate m_Attitude;
    private GunAttitudeTemplate m_NextLavelAttitude;

    private int m_Level;
    private int m_SkillAwardID;
    /// <summary>
    /// Starts at 1, and the setter clamps lower values back to 1: setting 0 or -3 stores 1.
    /// </summary>
    private int m_AwardLevel = 1;

    public Equipment(int id, EquipmentState state)
    {
        m_item = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[id];
        m_gun = TemplateMgr<GunTemplateMgr, GunTemplate>.Dic[id];
        m_normalSkill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[m_gun.normalSkill];

        // A gun with no born skill keeps award id 0, and ChangeSkill then leaves its active skill
        // null.
        if (m_gun.bornSkillid.Count > 0)
        {
            m_SkillAwardID = Utils.TryParseInt(m_gun.bornSkillid[0]);
        }
        ChangeSkill(m_gun.bornSkillid);

        EquipmentLevel = 1;
        m_state = state;
    }

    /// <summary>
    /// Uses only the first id in the array; an empty array, or a skill that is already active,
    /// changes nothing.
    /// </summary>
    public void ChangeSkill(JsonArray ja,bool isPlayer = false) {
        if (ja.Count > 0 && m_skill != TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[Utils.TryParseInt(ja[0])] )
        {
            m_skill = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[Utils.TryParseInt(ja[0])];
            if (m_state == EquipmentState.Equipped && isPlayer)
            {
                Utils.Notify(UIGameMsgType.UINotify_Equipment_Skill_Change, m_skill.ID);
            }
        }
    }

    public GunAttitudeTemplate TheLastLevelAttitude
    {
        get { return m_TheLastLevelAttitude; }
    }

    public GunAttitudeTemplate Attitude
    {
        get { return m_Attitude; }
    }

    public GunAttitudeTemplate NextLevelAttitude
    {
        get { return m_NextLavelAttitude; }
    }

    public SkillTemplate normalSkill
    {
        get { return m_normalSkill; }
    }

    public SkillTemplate SKill
    {
        get { return m_skill; }
    }

    public EquipmentState EquipmentState
    {
        get { return m_state; }
        set { m_state = value; }
    }
  

    public int EquipmentLevel
    {
        get { return m_Level; }
        // Attitude keys join the gun id and a level as digits. Gun 301 at level 5 reads 3014, 3015
        // and 3016, and at level 1 the previous key is 3010. Level 10 gives 30110.
        set
        {
            m_Level = value;
            m_TheLastLevelAttitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(m_gun.ID.ToString() + (m_Level - 1).ToString())];
            m_Attitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(m_gun.ID.ToString() + m_Level.ToString())];
            m_NextLavelAttitude = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(m_gun.ID.ToString() + (m_Level + 1).ToString())];
        }
    }

    public int EquipmentGetAwardLevel
    {
        get { return m_AwardLevel; }
        set { m_AwardLevel = Mathf.Max(1, value); }
    }

    public int SkillGetAwardID
    {
        get { return m_SkillAwardID; }
        set
        {
            m_SkillAwardID = value;
        }
    }
   
    public ItemTemplate IemTemplate
    {
        get { return m_item; }
        set { m_item = value; }
    }

    public GunTemplate GunTemplate
    {
        get { return m_gun; }
        set { m_gun = value; }
    }
}
