/// <summary>
/// 锻造弹框的类型
/// </summary>
public enum EN_FORGEPOP_TYPE
{
    EQUIPMENTLEVELUP,   //炮台升级
    SKILLLEVELUP,       //技能升级
}
