/*
 * Recharge prompt with two modes, picked each time it is enabled. A player whose FirstAcitivity
 * flag is false sees the first-charge offer, built from goods 30015 and the awards of goods 88888.
 * Other players see the next VIP level's awards, the amount still needed and that level's linked
 * goods. The charge button buys whichever goods ID the mode stored in m_BuyGoodsId. The view also
 * listens for its own mermaid-animation message, which it sends on enable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FrameWork;

public class UIRechargeGuideView : UIPopView
{
	private Transform m_exitButton;
	private Transform m_chargeButton;
	private Transform m_otherChargeButton;

    private Transform m_firstChargeTitle;
    private Transform m_otherTitle;
    private UILabel m_awardLabel;
    private UILabel m_promotionLabel;

    private UILabel m_rmbLabelOfCharegeButton;
    private UILabel m_goldLabelOfChargeButton;

	private Transform m_mry;
	/// <summary>
	/// Position of the mermaid saved just before its tween starts, and put back when the mermaid is
	/// hidden.
	/// </summary>
	private Vector3 m_mryPos;

    private UIGrid m_grid;
    /// <summary>
    /// Goods ID bought by the charge button; set in OnEnable for first-charge mode or from the VIP
    /// template's Next field.
    /// </summary>
    private int m_BuyGoodsId;
    public Transform m_AwardItem;
    private Utils.SimplePool<UIItemIcon> m_awardPool;

	void Awake ()
	{
		m_exitButton = transform.Find ("BgFrame/ExitButton");
		m_chargeButton = transform.Find ("ChargeFrame/ChargeButton");
		m_otherChargeButton = transform.Find ("ChargeFrame/OtherChargeButton");

		m_firstChargeTitle = transform.Find ("TopTitle/FirstCharge");
		m_otherTitle = transform.Find ("TopTitle/Other");
		m_awardLabel = transform.Find ("ExtraInfo/Content/AwardLabel").GetComponent <UILabel>();
        m_promotionLabel = transform.Find("ChargeFrame/Promotion/Label").GetComponent<UILabel>();

        m_rmbLabelOfCharegeButton = m_chargeButton.Find("RMBLabel").GetComponent<UILabel>();
        m_goldLabelOfChargeButton = m_chargeButton.Find("GoldLabel").GetComponent<UILabel>();

		m_mry = transform.Find ("Mermaid");
        m_grid = transform.Find("AwardList/Grid").GetComponent<UIGrid>();
        m_awardPool = new Utils.SimplePool<UIItemIcon>(m_AwardItem);
		UIListener ();
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        // Mode choice: a false FirstAcitivity flag selects the first-charge offer with fixed goods
        // 30015; otherwise the VIP path sets m_BuyGoodsId itself.
        if (!Singleton<GameMgr>.Instance().Self.FirstAcitivity)
        {
            m_BuyGoodsId = 30015;
            InitViewFromTemplate();
        }
        else
        {
            InitViewFromVipTemplate();
        }

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_On_AnimationMRY, true);
    }

    private void UIListener()
    {
        Utils.OnClick(m_exitButton, CloseChargeView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_chargeButton, OnChargeView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_otherChargeButton, OnSlelectChargeiew, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Subscribes to the same message OnEnable sends, so enabling the view replays the mermaid
        // entrance.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_On_AnimationMRY, this, OnSwitchMeiRenYu);

    }

	private void CloseChargeView (GameObject obj)
	{
		gameObject.SetActive (false);
	}

    private void OnChargeView(GameObject obj)
    {
        // Buys the goods chosen by the active mode, then leaves the view through OnBackEvent.
        MonoSingleton<RechargeCommonApi>.Instance().buyGoods(TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[m_BuyGoodsId]); 
        OnBackEvent(obj);
	}

	private void OnSlelectChargeiew (GameObject obj)
	{
        // Opens the recharge view on its gold tab and leaves this prompt.
        Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
		OnBackEvent (obj);
	}

	/// <summary>
	/// A null message is ignored. true saves the current position and replays the TweenPosition
	/// from its start. false moves the mermaid back to the saved position. Visibility follows the
	/// flag in both cases.
	/// </summary>
	private void OnSwitchMeiRenYu (object obj)
	{
		if (obj == null)
			return;
		bool active = Convert.ToBoolean (obj);
		if (!active)
		{
			m_mry.localPosition = m_mryPos;
		} else
		{
			m_mryPos = m_mry.localPosition;
            TweenPosition pos = m_mry.gameObject.GetComponent<TweenPosition>();
			pos.ResetToBeginning ();
			pos.PlayForward ();

		}
		m_mry.gameObject.SetActive (active);
	}

    private void InitViewFromTemplate()
    {
        // Goods 88888 supplies the award count and award icons; the goods being bought supplies
        // the price shown.
        GoodsTemplate goodsValue = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[88888];
        GoodsTemplate buyTemplate = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[m_BuyGoodsId];

        m_firstChargeTitle.gameObject.SetActive(true);
        m_otherTitle.gameObject.SetActive(false);
        m_awardLabel.text = string.Format(Localization.Get("TEXT_CHARGEGUIDE_03"), goodsValue.RealNums);
        m_promotionLabel.text = string.Format(Localization.Get("TEXT_CHARGEGUIDE_05"), buyTemplate.Price);
        m_awardPool.DestoryAll();
        foreach (var value in goodsValue.AwardList)
        {
            MyInstantiate(value);
        }
        m_grid.GetComponent<UIGrid>().Reposition();

        m_rmbLabelOfCharegeButton.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), buyTemplate.Price);
        // The gold label shows twice the base amount; a BaseNum of 60000 displays as
        // FormartGoldNum(120000).
        m_goldLabelOfChargeButton.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_06"), Utils.FormartGoldNum(buyTemplate.BaseNum * 2));
    }

    /// <summary>
    /// Pooled icons are named by item template ID and scaled to 1.3 times their prefab size.
    /// </summary>
    private void MyInstantiate(Item item)
    {
        UIItemIcon tmp = m_awardPool.Create(item.ItemTemplateId.ToString(), m_grid.gameObject.transform, Vector3.zero);
        tmp.Set (item);
        tmp.transform.localScale = Vector3.one * 1.3f;
    }

    private void InitViewFromVipTemplate()
    {
        List<VipTemplate> vipTmp = TemplateMgr<VipTemplateMgr, VipTemplate>.Dic.GetTotalDic;

        // Takes the VIP list entry at index VIP + 1; the title text also shows VIP + 1 as the
        // target level.
        VipTemplate tmp = vipTmp[Singleton<GameMgr>.Instance().Self.VIP + 1];

        m_firstChargeTitle.gameObject.SetActive(false);
        m_otherTitle.gameObject.SetActive(true);
        m_awardLabel.text = string.Format(Localization.Get("TEXT_CHARGEGUIDE_04"), (Singleton<GameMgr>.Instance().Self.VIP + 1 ));
        // Amount still missing for that level, e.g. VipRmb 100 and VipExp 30 give 70.
        int lack = tmp.VipRmb - Singleton<GameMgr>.Instance().Self.VipExp;
        m_promotionLabel.text = string.Format(Localization.Get("TEXT_CHARGEGUIDE_06"), lack, Singleton<GameMgr>.Instance().Self.VIP + 1);
        m_awardPool.DestoryAll();
        foreach (var value in tmp.AwardList)
        {
            MyInstantiate(value);
        }
        m_grid.GetComponent<UIGrid>().Reposition();
        
        // The goods to buy comes from the template's Next field. If no goods is found, the view
        // hides and the button labels keep their old text.
        m_BuyGoodsId = tmp.Next;
        GoodsTemplate vipGoods = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[m_BuyGoodsId];

        if (vipGoods == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Shows doubled base gold only when RechargeCommonApi.GoodsJson has no key for this goods
        // ID and the goods is flagged IsDoubleInFirstCharge; otherwise RealNums is shown.
        int num = 0;
        // 添加判断是否双倍
        if (!MonoSingleton<RechargeCommonApi>.Instance().GoodsJson.ContainsKey(m_BuyGoodsId.ToString()) && vipGoods.IsDoubleInFirstCharge)
        {
            num = vipGoods.BaseNum * 2;
        }
        else
        {
            num = vipGoods.RealNums;
        }

        m_rmbLabelOfCharegeButton.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), vipGoods.Price);
        m_goldLabelOfChargeButton.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_06"), Utils.FormartGoldNum(num));

    }
}
