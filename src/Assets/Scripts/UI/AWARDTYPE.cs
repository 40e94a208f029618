/// <summary>
/// 成长奖励的类型
/// </summary>
public enum AWARDTYPE
{
    NONE,
    EQUIPMENTLEVEL,     //炮台等级奖励
    FORGELEVEL,         //技能锻造奖励
}
