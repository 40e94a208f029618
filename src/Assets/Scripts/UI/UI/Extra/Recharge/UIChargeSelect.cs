/*
 * Confirm-purchase popup: SetPayMessage fills the item name, icon, amount and price from a
 * GoodsTemplate and keeps the template. The buy button hands that template to RechargeCommonApi
 * and hides the popup, and the close button runs the popup's OnBackEvent.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 购买确认弹框：显示商品与价格，确定后购买
/// </summary>
public class UIChargeSelect : UIPopView
{
    private UILabel m_name;
    private UISprite m_icon;
    private UILabel m_num;
    private UILabel m_price;
    private GoodsTemplate m_template;

    void Awake()
    {
        m_name = transform.FindChild("Name").GetComponent<UILabel>();
        m_icon = transform.FindChild("Icon").GetComponent<UISprite>();
        m_num = transform.FindChild("Num").GetComponent<UILabel>();
        m_price = transform.FindChild("Price").GetComponent<UILabel>();
        Utils.OnClick(transform.FindChild("BuyButton"), OnBuy, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(transform.FindChild("CloseButton"), OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void SetPayMessage(GoodsTemplate template, int goodstype)
    {
        m_template = template;
        // The name comes from the item table entry for ItemId, so ItemId must exist there; the
        // price format is chosen by MallItemType, 0 versus any other value.
        m_name.text = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[template.ItemId].Name;
        Utils.SetIcon(m_icon, template.ItemId, template.RealNums);
        m_num.text = "x" + Utils.SwitchMoneyNumbers(template.RealNums);
        if (template.MallItemType == 0)
        {
            m_price.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_09"), template.Price);
        }
        else
        {
            m_price.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), template.Price);
        }
    }

    private void OnBuy(GameObject go)
    {
        MonoSingleton<RechargeCommonApi>.Instance().buyGoods(m_template);
        // The popup is hidden, not destroyed, once the purchase has been handed off.
        gameObject.SetActive(false);
    }
}
