/// <summary>
/// 商城页签（UINotify_Open_RechargeView 的参数）
/// </summary>
public enum MALLTYPE
{
    GOLD = 1,       //金币
    DIAMOND = 2,    //钻石
}
