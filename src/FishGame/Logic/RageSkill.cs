/// <summary>
/// <br/>Data    : 8/5/2014 4:28:30 PM
/// <br/>Describe: 狂暴模式技能
/// </summary>
using UnityEngine;

/// <summary>
/// Holds one rage skill's level, template, energy and a percent for display, which Update keeps as
/// either time left or energy filled.
/// </summary>
public class SinglRageSkill
{
    public bool isValid;
    public EN_RAGESKILL_TYPE type;

    private int _level;
    public bool isDirty;
    public float energy;
    public RageSkillTemplate template;
    public float percent;
    public bool unLock;
    public bool isSkipGuide;

    public float time = -1;

    private SinglRageSkill() { }

    public SinglRageSkill(EN_RAGESKILL_TYPE t, int l, float e, bool k)
    {
        this.type = t;
        this.level = l;
        this.energy = e;
        this.unLock = k;
    }

    public SinglRageSkill(int skillid, float e, bool k)
    {
        // The skill id packs type and level: 1203 gives type 1200 and level 3.
        this.type = (EN_RAGESKILL_TYPE)(skillid - skillid % 100);
        this.level = skillid % 100;
        this.energy = e;
        this.unLock = k;
    }

    public void Clear()
    {
        time = -1;
    }

    /// <summary>
    /// 技能等级
    /// </summary>
    public int level
    {
        get { return _level; }
        set
        {
            _level = value;
            // Setting the level looks up the template at type + level, e.g. 1200 + 3 = 1203, and
            // sets isValid from CheckID on that id.
            isValid = !RageSkillTemplateMgr.Dic.CheckID((int)type + _level);
            template = RageSkillTemplateMgr.Dic[(int)type + _level];
        }
    }

    public void Update(float dt)
    {
        // When isValid is true the display and timer are reset and nothing else runs.
        if (isValid)
        {
            percent = 0;
            time = -1;
            return;
        }

        if (time > 0)
        {
            // time counts down in milliseconds while dt is in seconds; with 3000 ms left and a
            // SkillLastTime of 5, percent is 3000 / 5 × 0.001 = 0.6.
            time -= (dt * 1000);
            percent = (time / (float)template.SkillLastTime) * 0.001f;
        }
        else
        {
            time = -1;
            // With no active timer, percent shows energy filled against the template energy, e.g.
            // 30 of 60 gives 0.5.
            percent = (float)(float)energy / (float)template.Energy;
        }
    }
}
