/*
 * Shows one shop card that is either an exchange-mall entry or a recharge goods entry, and handles
 * its buy button. Each Set overload stores its template and clears the other one, fills the cost
 * and name texts, then calls ResertInitGoldMessage. That method decides the bonus, hot, promotion
 * and limit parts from whichever template is set. The same refresh reruns on the recharge-success
 * and exchange-update notifications registered in Awake. A click checks reachability first, then
 * sends goods to RechargeCommonApi.buyGoods, with a local Diamond check for MallItemType 0, or
 * sends mall entries to ExchangeShop.
 */
using UnityEngine;
using System;
using SimpleJson;
using FrameWork;


public class UISingleShopGoodsCard : MonoBehaviour
{

    /// <summary>
    /// Holds this card's child controls by slot index; Awake reads slots 0 to 15 from it.
    /// </summary>
    private UIPart self;  //  ui控件获取
    Transform mDonate;  //  赠送部分
    UILabel mDanateNum;  //  赠送数量
    UILabel mDonateInfoTitle;  //  所获得的
    Transform mDonateFirstTime;  //  首充部分
    Transform mPromotionBg;       //  促销背景
    Transform mHot;       //  热卖
    UILabel mCostNum; //  花费数量
    UISprite mCostIcon; //  花费图标
    /// <summary>
    /// After either Set call exactly one of mMt and mGt is non-null, since each Set clears the
    /// other; both stay null until the first Set.
    /// </summary>
    MallTemplate mMt; //  兑换商城数据
    GoodsTemplate mGt; //  商品数据
    /// <summary>
    /// Assigned once when the component is constructed, so it keeps referring to the player object
    /// GameMgr held at that moment.
    /// </summary>
    private FrameWork.Player player = Singleton<GameMgr>.Instance().Self;

    Transform mBuyButton; //  兑换购买按钮
    UILabel mName; //  名称
    Transform mExchange;   //  兑换部分
    UILabel mExchageLimit;  //  兑换限制次数
    UILabel mExchangeServerLimit; //  全服兑换限制次数
    UIItemIcon mItem;  //  物品展示图标
    //兑换商店

    UISprite m_exchange_CostIcon;
    UILabel m_exchange_CostNum;

    private void Awake()
    {
        // Slot indices must match the order configured on the UIPart; every field below depends on
        // its slot number.
        self = GetComponent<UIPart>();
        mItem = self.Get<UIItemIcon>(0);
        mDonate = self.Get(1);
        mDanateNum = self.Get<UILabel>(2);
        mDonateFirstTime = self.Get(3);
        mPromotionBg = self.Get(4);
        mHot = self.Get(5);
        mCostNum = self.Get<UILabel>(6);
        mCostIcon = self.Get<UISprite>(7);
        m_exchange_CostIcon = self.Get<UISprite>(8);
        mBuyButton = self.Get(9);
        mName = self.Get<UILabel>(10);
        mDonateInfoTitle = self.Get<UILabel>(11);
        mExchange = self.Get(12);
        mExchageLimit = self.Get<UILabel>(13);
        mExchangeServerLimit = self.Get<UILabel>(14);
        m_exchange_CostNum = self.Get<UILabel>(15);

        Utils.OnClick(mBuyButton, OnClickButton);
        // Recharge success and exchange updates both rerun the visibility refresh; the message
        // payload is ignored by it.
        Utils.Register(UIGameMsgType.UINotify_Recharge_Sucess, this, ResertInitGoldMessage);
        Utils.Register(UIGameMsgType.UINotify_Update_ExchangeItem, this, ResertInitGoldMessage);
    }

    void OnClickButton(GameObject button)
    {
        // Checked before any purchase path, so an offline tap only shows the no-network popup.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_NET");
            return;
        }

        if (mGt != null)
        {
            if(mGt.MallItemType == 0)
            {
                // MallItemType 0 is priced against the Diamond balance locally, e.g. 50 held and
                // Price 80 opens a two-button popup whose callback opens the recharge view on its
                // Diamod tab, and buyGoods is not called.
                if (player.Diamond >= (ulong)mGt.Price)
                {
                    MonoSingleton<RechargeCommonApi>.Instance().buyGoods(mGt);
                }
                else
                {
                    PopObj popObj = new PopObj();
                    popObj.Type = PopType.Button2PopView;
                    popObj.TextKey = "TEXT_NOENOUGHT_GEM";
                    popObj.CallBack = o =>
                    {
                        Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Diamod);
                    };
                    Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
                }
            }
            else
            {
                // Other goods types go straight to buyGoods with no local balance check.
                MonoSingleton<RechargeCommonApi>.Instance().buyGoods(mGt);
            }
        }

        if (mMt != null)
        {
            // Mall entries skip any local balance check and are handed to ExchangeShop with a null
            // second argument.
            Singleton<ExchangeShop>.Instance().StartExchange(mMt, null);
        }
    }

    /// <summary>
    /// Both cost labels get CostItemNums, the exchange cost icon takes the cost item's Icon name,
    /// and mName gets the goods item's name, all looked up in ItemTemplateMgr.Dic by CostItemId and
    /// GoodsItemId.
    /// </summary>
    public void Set(MallTemplate template, bool showBg = false)
    {
        this.mMt = template;
        this.mGt = null;

        m_exchange_CostNum.text = mMt.CostItemNums.ToString();
        mCostNum.text = mMt.CostItemNums.ToString();

        m_exchange_CostIcon.spriteName = ItemTemplateMgr.Dic[mMt.CostItemId].Icon;

        Utils.SetActive(mCostIcon, true);
        Utils.SetIcon(mCostIcon, mMt.CostItemId, 1, 40);

        mName.text = ItemTemplateMgr.Dic[mMt.GoodsItemId].Name;

        string str = String.Empty;

        // Type 1 labels the item as "x" plus the formatted count; any other Type puts the
        // formatted count into the TEXT_CHARGESUCCESS_11 format string.
        if (mMt.Type != 1)
        {
            str = String.Format(Localization.Get("TEXT_CHARGESUCCESS_11"), Utils.SwitchMoneyNumbers(mMt.GoodsItemNums));
        }
        else
        {
            str = "x" + Utils.SwitchMoneyNumbers(mMt.GoodsItemNums);
        }

        mItem.Set(new Item(mMt.GoodsItemId, mMt.GoodsItemNums), str, showBg);

        // Runs last, after mMt is set and mGt cleared, so the refresh takes the exchange branch.
        ResertInitGoldMessage();
    }

    public void Set(GoodsTemplate template)
    {
        this.mGt = template;
        this.mMt = null;

        // Mirrors OnClickButton: type 0 shows the cost icon and the TEXT_CHARGESUCCESS_09 price,
        // any other type hides the icon and uses TEXT_CHARGESUCCESS_05.
        if(mGt.MallItemType == 0)
        {
            Utils.SetActive(mCostIcon, true);
            Utils.SetIcon(mCostIcon, 2001, 1, 60);
            mCostNum.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_09"), mGt.Price);
        }
        else
        {
            Utils.SetActive(mCostIcon, false);
            mCostNum.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), mGt.Price.ToString());
        }

        mName.text = ItemTemplateMgr.Dic[mGt.ItemId].Name;

        ResertInitGoldMessage();
    }

    /// <summary>
    /// Recomputes which badges, bonus and limit parts are visible from whichever template is set;
    /// called by both Set overloads and both registered notifications.
    /// </summary>
    private void ResertInitGoldMessage(object o = null)
    {
        // Only TabId 1 exchange entries get limit texts; other mall tabs and an unset card reach
        // the final else, which hides the hot, promotion and bonus parts.
        if (this.mMt != null && mMt.TabId == 1)
        {
            Utils.SetActive(mHot, false);
            Utils.SetActive(mPromotionBg, false);

            Utils.SetActive(mDonate, false);
            Utils.SetActive(mExchange, true);
            Utils.SetActive(mCostNum, false);

            string str = string.Empty;

            // Personal limit: a closed exchange wins first, then Limit 0 or below picks
            // EXCHANGECOUNT_002, else remaining over total, e.g. LeftLimit 3 and Limit 5 fill
            // EXCHANGECOUNT_001 with 3 and 5.
            if (!mMt.OpenExchange)
            {
                str = Localization.Get("EXCHANGECOUNT_003");
            }
            else if (mMt.Limit <= 0)
            {
                str = Localization.Get("EXCHANGECOUNT_002");
            }
            else
            {
                str = string.Format(Localization.Get("EXCHANGECOUNT_001"), mMt.LeftLimit, mMt.Limit);
            }
            mExchageLimit.text = str;

            // Server limit is checked in order: closed, no cap (MaxServerLimit 0 or below), cap
            // used up (ServerLimit 0 or below), otherwise the remaining ServerLimit count.
            if (!mMt.OpenExchange)
            {
                mExchangeServerLimit.text = Localization.Get("EXCHANGECOUNT_005");
            }
            else if (mMt.MaxServerLimit <= 0)
            {
                mExchangeServerLimit.text = Localization.Get("EXCHANGECOUNT_007");
            }
            else if (mMt.ServerLimit <= 0 && mMt.MaxServerLimit > 0)
            {
                mExchangeServerLimit.text = Localization.Get("EXCHANGECOUNT_004");
            }
            else
            {
                mExchangeServerLimit.text = string.Format(Localization.Get("EXCHANGECOUNT_006"), mMt.ServerLimit);
            }
        }

        // Goods are decorated only once RechargeCommonApi has GoodsJson; while it is null the card
        // reaches the final else and shows no bonus or badges.
        if (this.mGt != null && MonoSingleton<RechargeCommonApi>.Instance().GoodsJson != null)
        {
            Utils.SetActive(mExchange, false);
            mDonateInfoTitle.text = "TEXT_CHARGEVIEW_09";

            //  是否有双倍商品的介绍
            if (!MonoSingleton<RechargeCommonApi>.Instance().GoodsJson.ContainsKey(this.mGt.ID.ToString()) && this.mGt.IsDoubleInFirstCharge)
            {
                // Reached when the goods ID is not a key in GoodsJson and the template doubles on
                // first charge: promotion background, bonus and first-time marker show, with the
                // bonus equal to BaseNum.
                Utils.SetActive(mPromotionBg, true);
                Utils.SetActive(mDonate, true);
                Utils.SetActive(mHot, false);
                Utils.SetActive(mDonateFirstTime, true);

                this.mDanateNum.text = Utils.SwitchMoneyNumbers(this.mGt.BaseNum); //  双倍数值
                this.mItem.Set(new Item(this.mGt.ItemId, this.mGt.BaseNum), "x" + Utils.SwitchMoneyNumbers(this.mGt.BaseNum)); //  双倍数值

            }
            else
            {
                this.mItem.Set(new Item(this.mGt.ItemId, this.mGt.BaseNum), "x" + Utils.SwitchMoneyNumbers(this.mGt.BaseNum)); //  双倍数值

                // Bonus is RealNums minus BaseNum, e.g. RealNums 120 and BaseNum 100 show 20; zero
                // or negative hides the bonus part.
                if (this.mGt.RealNums - this.mGt.BaseNum > 0)
                {
                    Utils.SetActive(mDonate, true); //  副本赠送的数量
                    this.mDanateNum.text = Utils.SwitchMoneyNumbers(this.mGt.RealNums - this.mGt.BaseNum); //  赠送数额 总数额 - 基础数额
                    mDonateFirstTime.gameObject.SetActive(false); 
                }
                else
                {
                    Utils.SetActive(mDonate, false); 
                }

                // PromotationType above 0 shows the hot badge; the promotion background stays
                // hidden in this branch either way.
                if (this.mGt.PromotationType <= 0)
                {
                    Utils.SetActive(mHot, false);
                    Utils.SetActive(mPromotionBg, false); 
                }
                else
                {
                    Utils.SetActive(mPromotionBg, false);
                    Utils.SetActive(mHot, true);
                }
            }
        }
        else
        {
            Utils.SetActive(mHot, false);
            Utils.SetActive(mPromotionBg, false);
            Utils.SetActive(mDonate, false);
        }
    }
}
