/// <summary>
/// 充值成功弹框的数据
/// </summary>
public class ChargePop
{
    public int itemNums;    //得到的数量（月卡为天数）
    public int itemPrice;   //价格（元）
    public int itemType;    //商品类型 GoodsTemplate.MallItemType
}

/// <summary>
/// 商品类型 GoodsTemplate.MallItemType
/// </summary>
public enum GOODS_TYPE
{
    MONTH_CARD = 5,     //月卡
    ROOKIE_PACKAGE = 6, //新手礼包
}
