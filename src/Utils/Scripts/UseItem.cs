/*
 * Uses an item from the bag, or buys it from the shop first when the bag cannot supply it.
 * StartUse stores its arguments and asks Bag to consume the items; on success RealUse sends the
 * use request. Otherwise TryToBuyItem checks the player's gold or diamonds against the shop price
 * and either requests the purchase or shows a pop-up leading to the recharge view. A successful
 * purchase reply leads back to RealUse with the stored arguments.
 */
using FrameWork;
using System;
using SimpleJson;

public class UseItem
{
    private const int GoldItemId = 1001;
    private const int DiamondItemId = 2001;

    public int ItemId;

    private int mShopId;
    public MallTemplate goodTem;
    public ItemTemplate itemTem;

    private Action mdoWhenUse;
    private Action mdoWhenFailToUse;

    private JsonObject mData;
    private bool mShowRightNow;

    /// <summary>
    /// Defaults to 1 and is overwritten by every StartUse call.
    /// </summary>
    private int m_itemNumber = 1;

    public UseItem(int itemId, int shopId, Action doWhenUse = null, Action doWhenFailToUse = null)
    {
        this.ItemId = itemId;
        this.itemTem = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[itemId];

        this.mShopId = shopId;
        this.goodTem = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic[mShopId];

        this.mdoWhenUse = doWhenUse;
        this.mdoWhenFailToUse = doWhenFailToUse;
    }

    public void StartUse(JsonObject js = null, bool ShowRightNow = false, int number = 1)
    {
        // Kept in fields because RealUse may run later from the purchase reply, which brings none
        // of these values with it.
        mData = js; mShowRightNow = ShowRightNow; m_itemNumber = number;
        if (Singleton<Bag>.Instance().UseItem(ItemId, number))
        {
            RealUse();
        }
        else
        {
            TryToBuyItem();
        }
    }

    private void TryToBuyItem()
    {
        if (goodTem == null)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("道具数量不足");
            return;
        }
        var player = Singleton<GameMgr>.Instance().Self;

        // Only gold (1001) and diamond (2001) prices are compared; any other cost item leaves b
        // false. For example, a price of 500 gold against Money 300 gives false and leads to
        // FailToBuy.
        bool b = (this.goodTem.CostItemId == GoldItemId && player.Money >= (ulong)this.goodTem.CostItemNums)
            || (this.goodTem.CostItemId == DiamondItemId && player.Diamond >= (ulong)this.goodTem.CostItemNums);

        if (b)
        {
            BuyItem(player);
        }
        else
        {
            FailToBuy();
        }
    }

    private void FailToBuy()
    {
        PopObj pop;

        pop = new PopObj();
        pop.Type = PopType.NormalPopView;
        // The message names the currency the player lacks, taken from the item template of the
        // shop's cost item.
        pop.TextKey = string.Format(Localization.Get("LACK_OF_ITEM"), TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[this.goodTem.CostItemId].Name);
        // When the pop-up calls back, the failure action runs first, then the recharge view opens
        // on the gold or diamond tab; other cost items open nothing.
        pop.CallBack = new NotifyCallBack((object o) =>
        {
            if (this.mdoWhenFailToUse != null)
            {
                this.mdoWhenFailToUse();
            }
            if (this.goodTem.CostItemId == GoldItemId)
            {
                Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
            }
            else if (this.goodTem.CostItemId == DiamondItemId)
            {
                Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Diamod);
            }
        });
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    private void BuyItem(FrameWork.Player player)
    {
        // The request carries only the player id and the shop goods id; the count given to
        // StartUse is not part of it.
        var param = new JsonObject();
        param["uid"] = player.Uid;
        param["goodsId"] = this.mShopId;
        MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, param, this.ResponseBuyData, true, true);
    }

    private void RealUse()
    {
        // With mShowRightNow, mdoWhenUse runs right after the request is sent and NetMgr gets
        // null; otherwise the action is handed to NetMgr instead.
        if (mShowRightNow)
        {
            // More than one item goes through OnUseMoreThanOneProps, which takes no mData; a
            // single item goes through RequestUseProps with mData.
            if (m_itemNumber > 1)
            {
                MonoSingleton<NetMgr>.Instance().OnUseMoreThanOneProps(this.ItemId, m_itemNumber, null);
            }
            else
            {
                MonoSingleton<NetMgr>.Instance().RequestUseProps(this.ItemId, 0, mData, null);
            }

            if (mdoWhenUse != null)
            {
                mdoWhenUse();
            }
        }
        else
        {
            if (m_itemNumber > 1)
            {
                MonoSingleton<NetMgr>.Instance().OnUseMoreThanOneProps(this.ItemId, m_itemNumber, mdoWhenUse);
            }
            else
            {
                MonoSingleton<NetMgr>.Instance().RequestUseProps(this.ItemId, 0, mData, mdoWhenUse);
            }
        }
        // Sent on every RealUse, whichever branch ran.
        Utils.Notify(UIGameMsgType.UINotify_Use_Item, this.ItemId);
    }

    protected void ResponseBuyData(JsonObject msg)
    {
        var notify = new buyGoodsFromShop(msg);
        // When result is false nothing follows: no callback runs and no message is shown here.
        if (notify.result)
        {
            RealUse();
        }
    }
}
