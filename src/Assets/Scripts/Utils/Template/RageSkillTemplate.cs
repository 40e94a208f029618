/*
 * Holds one rage skill template parsed from a json entry. Analysic fills every property: it
 * localizes the name and description, looks up the bullet template by "bulletId", and builds the
 * upgrade cost item from "upgrade". Missing ints default to -1, floats to 0 and strings to empty.
 * RageSkillTemplateMgr loads the "pubSkill" entries when it is constructed. Callers look templates
 * up by type value plus level.
 */
using UnityEngine;
using SimpleJson;

public class RageSkillTemplate : FrameWork.ITemplate
{
    public BulletTemplate BulletTemplete { get; private set; }
    public int ID { get; private set; }
    public string Name { get; private set; }
    public int level { get; private set; }
    public int MaxLevel { get; private set; }
    public EN_RAGESKILL_TYPE Type { get; private set; }
    public string SkillIcon { get; private set; }
    public int UnlockLevel { get; private set; }
    public Item UpGradeConsume { get; private set; }
    public string SkillDes { get; private set; }
    public int LastSkill { get; private set; }
    public int NextSkill { get; private set; }
    public int Energy { get; private set; }
    public int SkillLastTime { get; private set; }
    public float BulletRange { get; private set; }
    public float SkillParam { get; private set; }
    public string BuffPath { get; private set; }
   
    public void Analysic(int templateId, JsonObject templateJson)
    {
        ID = templateId;
        Name = Localization.Get(Utils.GetString(templateJson, "name", string.Empty));
        level = Utils.GetInt(templateJson, "level", -1);
        MaxLevel = Utils.GetInt(templateJson, "maxlevel", -1);
        Type = (EN_RAGESKILL_TYPE)Utils.GetInt(templateJson, "type", -1);
        // The bullet templates are read while this entry is parsed, so their manager must already
        // be able to serve "bulletId".
        BulletTemplete = FrameWork.TemplateMgr<BulletTemplateMgr, BulletTemplate>.Dic[Utils.GetInt(templateJson, "bulletId", -1)];
        SkillIcon = Utils.GetString(templateJson, "skillIcon", string.Empty);
        UnlockLevel = Utils.GetInt(templateJson, "unlockLevel", -1);
        UpGradeConsume = Item.CreateItemFromJson(Utils.GetJson(templateJson, "upgrade"));
        SkillDes = Localization.Get(Utils.GetString(templateJson, "skillDesc", string.Empty));
        LastSkill = Utils.GetInt(templateJson, "lastSkill", -1);
        NextSkill = Utils.GetInt(templateJson, "nextSkillId", -1);
        Energy = Utils.GetInt(templateJson, "energy", -1);
        SkillLastTime = Utils.GetInt(templateJson, "skillLastTime", -1);
        BulletRange = Utils.GetFloat(templateJson, "bulletRange", 0);
        // SkillParam is read from the json key "Probabilty", spelled exactly that way.
        SkillParam = Utils.GetFloat(templateJson, "Probabilty", 0);
        BuffPath = Utils.GetString(templateJson, "buffPath", string.Empty);
    }
}

public class RageSkillTemplateMgr : FrameWork.TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>
{
    public RageSkillTemplateMgr()
        : base()
    {
        // Loading happens in the constructor, so the templates are ready as soon as the manager
        // exists.
        Load("pubSkill");
    }
}
