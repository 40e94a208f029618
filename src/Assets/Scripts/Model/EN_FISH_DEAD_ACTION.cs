/// <summary>
/// 鱼死后的后续动作（服务器 actionId）
/// </summary>
public enum EN_FISH_DEAD_ACTION
{
    PRECIOUS = 1001,    //夺宝
}
