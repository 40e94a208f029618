/// <summary>
/// 购买、装备炮台的服务器结果码，名字即提示文字的键
/// </summary>
public enum BuyResult
{
    BUY_ITEM_NOT_ENOUGH = -1,   //道具不足
}
