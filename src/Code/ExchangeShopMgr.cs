/*
 * Runs the exchange shop's client side. StartExchange checks a mall template against its open
 * flag, server and personal limits, the player's balance of the cost item and VIP level. It then
 * either runs a caller's action or asks for confirmation through Buy, which leads to Exchange
 * sending the purchase request. ResponseBuyData applies the server's counts back onto the shared
 * template objects through UpdateExchangeItem, which Clear also resets. Templates are looked up by
 * ID in the global template dictionaries, so every screen sees the same mutated objects.
 */
using System;
using FrameWork;
using UnityEngine;
using SimpleJson;

public class ExchangeShop : Singleton<ExchangeShop>
{
	/// <summary>
	/// Zeroes the remaining personal and server limits on every mall template, so StartExchange
	/// refuses any limited item until UpdateExchangeItem is called with fresh server data.
	/// </summary>
	public void Clear()
	{
		TemplateMgr<MallTemplateMgr,MallTemplate>.Dic.GetTotalDic.ForEach(delegate(MallTemplate m){
            m.LeftLimit = 0;
            m.ServerLimit = 0;
        });
	}

    /// <summary>
    /// `count` is the number of times already used, not the amount left: with Limit 5 and count 2,
    /// LeftLimit becomes 3. IDs missing from the mall dictionary are ignored and send no
    /// notifications.
    /// </summary>
    public void UpdateExchangeItem(int id, int count, int serverLimit)
    {
		if (TemplateMgr<MallTemplateMgr,MallTemplate>.Dic.CheckID(id))
		{
			MallTemplate data = TemplateMgr<MallTemplateMgr,MallTemplate>.Dic[id];
			data.LeftLimit = data.Limit - count;
            data.ServerLimit = serverLimit;
			Utils.Notify(UIGameMsgType.UINotify_Update_ExchangeItem, id);
            Utils.Notify(UIGameMsgType.UINotify_Item_Voucher, false);
		}
    }

    public void StartExchange(MallTemplate mMt, Action action = null)
    {
        // The checks run in a fixed order and stop at the first failure, so only one hint pop is
        // shown. Limits are checked before balance, and VIP level comes last.
        if(mMt == null)
            return;
        if (!mMt.OpenExchange)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_001");
            return;
        }
        // A limit of zero or less means no limit, so the remaining counters only matter when
        // MaxServerLimit or Limit is positive.
        if(mMt.MaxServerLimit > 0 && mMt.ServerLimit <= 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_007");
            return;
        }
        if(mMt.Limit > 0 && mMt.LeftLimit <= 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_002");
            return;
        }
        
        // The cost item's template is fetched up front because each insufficient-balance pop shows
        // its name.
        ItemTemplate iMt = TemplateMgr<ItemTemplateMgr,ItemTemplate>.Dic[mMt.CostItemId];
        
        Player self = Singleton<GameMgr>.Instance().Self;
        
        // Cost item 1001 is compared against the player's Money, 2001 against Diamond and 3001
        // against ExchangePoint. Any other ID is counted in the bag.
        if(mMt.CostItemId == 1001)
        {
            if(self.Money < (ulong)mMt.CostItemNums)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_009", iMt.Name);
                return;
            }
        }
        else if(mMt.CostItemId == 2001)
        {
            if(self.Diamond < (ulong)mMt.CostItemNums)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_009", iMt.Name);
                return;
            }
        }
        else if (mMt.CostItemId == 3001)
        {
          if (self.ExchangePoint < (int)mMt.CostItemNums)
          {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_009", iMt.Name);
            return;
          }
        }
        else
        {
            int count = Singleton<Bag>.Instance().GetItemNum(mMt.CostItemId);
            if(count < mMt.CostItemNums)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_009", iMt.Name);
                return;
            }
            else if (mMt.Type != 1)
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.EXCHANGEPHONE).GetComponent<UIExchangePhone>().Init(mMt);
                return;
            }
        }
        if(self.VIP < mMt.IsVIP)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("EXCHANGEHINT_009", "贵族等级");
            return;
        }
        // Every check has passed here. A caller-supplied action replaces the default confirmation,
        // so that caller must send the exchange itself.
        if(action == null)
            Buy(mMt);
        else
            action();

    }


    /// <summary>
    /// Builds "NameXCount" strings for what is paid and what is received, e.g. cost 100 of an item
    /// gives "&lt;name&gt;X100". It shows a two-button confirmation whose callback sends Exchange,
    /// so nothing goes to the server unless the player confirms.
    /// </summary>
    void Buy(MallTemplate mMt)
    {
        ItemTemplate costIMt = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[mMt.CostItemId];
        string before = costIMt.Name + "X" + mMt.CostItemNums;
        ItemTemplate mItem = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[mMt.GoodsItemId];
        string after = mItem.Name + "X" + mMt.GoodsItemNums;
        PopObj obj = new PopObj
        {
            Type = PopType.Button2PopView,
            TextKey = "TEXT_BEFORE_BUY_GOODS",
            args = new string[] { before, after },
            CallBack = ((object o) => { Exchange(mMt); })
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(obj);
    }
    
    /// <summary>
    /// 兑换道具消息
    /// </summary>
    public void Exchange(MallTemplate mt, string info = null)
    {
        JsonObject js = new JsonObject();
        js["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
        js["goodsId"] = mt.ID;
        // Only tab 1 goods carry the SDK channel ID, plus the optional `info` string when it is
        // non-empty.
        if (mt.TabId == 1)
        {
            js["channelId"] = MonoSingleton<SDKManager>.Instance().ChannelID;
            if (!string.IsNullOrEmpty(info))
            {
                js["info"] = info;
            }
        }
        // The template is captured in the callback so the response can update limits and choose
        // the result pop for this exact item.
        MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, js,
           (JsonObject js1) => { ResponseBuyData(js1, mt); });
    }

    /// <summary>
    /// 返回兑换道具消息
    /// </summary>
    void ResponseBuyData(JsonObject msg, MallTemplate mMt)
    {
        buyGoodsFromShop response = new buyGoodsFromShop(msg);
        // Success needs both a parsed response and a true result; anything else falls to the
        // refresh-and-error branch.
        if (response.AnalysisDone && response.result)
        {
            // Limits are rewritten only for limited goods, using the server's used-times count and
            // remaining server stock.
            if (mMt.Limit > 0)
            {
                UpdateExchangeItem(mMt.ID, response.times, response.serverLimit);
            }
            // Type 2 and Type 3 goods get a fixed text pop instead of an award pop. Any other type
            // shows the goods item and amount as an award.
            if (mMt.Type == 2)
            {
                PopObj obj = new PopObj
                {
                    Type = PopType.Button1PopView,
                    TextKey = Localization.Get("EXCHANGEHINT_003"),
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(obj);	
            }
            else if(mMt.Type == 3)
            {
                PopObj obj = new PopObj
                {
                    Type = PopType.Button1PopView,
                    TextKey = Localization.Get("EXCHANGEHINT_008"),
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(obj);	
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(mMt.GoodsItemId, mMt.GoodsItemNums);
            }
        }
        else
        {
			// On failure the client asks for the exchange goods list again, then broadcasts an
			// update with a null ID, meaning no single item. The error pop is created straight
			// away and does not wait for the refresh.
			MonoSingleton<Net>.Instance().Request(RequestPro.getExchangeGoods, null, 
            (JsonObject data) => 
            {
                GetExchangeGoodsListResp response2 = new GetExchangeGoodsListResp(data);
                Utils.Notify(UIGameMsgType.UINotify_Update_ExchangeItem, null); 
            }, false);
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_LACK_OF_ITEM",Localization.Get(response.message));
        }
    }

}
