/*
 * Drives a tabbed recharge and shop panel. Awake finds the child widgets, builds two card pools
 * and wires the tab clicks and message subscriptions. Each tab click calls OpenRechagre with a tab
 * code, which picks the top strip and scroll view to show. It then clears a pool and rebuilds its
 * cards from a template table filtered by type, and repositioning the grid scrolls its list back
 * to the start. A VIP header shows max level, first recharge or progress to the next level, and is
 * refreshed on enable and on recharge or VIP messages. Closing is requested by broadcasting a
 * message rather than by deactivating the panel here.
 */
using UnityEngine;
using FrameWork;
using System;
using System.Collections.Generic;

public class UIRechargeView : MonoBehaviour {
	/// <summary>
	/// Prefab cloned by mRechargePool for recharge, exchange and entity-conversion cards.
	/// </summary>
	public Transform m_GoodsPrefabs;
    /// <summary>
    /// Prefab cloned by mMallPool for mystery-shop cards.
    /// </summary>
    public Transform m_MaillPrefabs;

    private Transform m_openVipView;
    private Transform m_backButton;
    private Transform m_scrollbar;
    private UIScrollView m_scrollviewCharge;
    private UIGrid m_gridCharge;
    private UIScrollView m_scrollviewMall;
    private UIGrid m_gridMall;
    private Transform m_ExchangeRecord;


    private UILabel m_phoneItemNum;
    private UILabel m_phoneItemNum_price;

    private UnityEngine.Vector3 numPos1 = new Vector3(0f, -25f, 0f);
    private UnityEngine.Vector3 numPos2 = new Vector3(0f, -60f, 0f);
    private UILabel m_phoneDes;

	private UIToggle m_diamondToggle;
	private UIToggle m_goldToggle;
    private UIToggle m_exchangeToggle;
    private UIToggle m_mysteryShopToggle;
    private UIToggle m_EntityConversionToggle;
    

	private Transform m_notDiamond;
	private Transform m_first;
	private Transform m_normal;
	private Transform m_max;
	private Transform m_topLabFrame;
	private Vector3 pos;
	private UILabel m_labelLeft;
	private UILabel m_labelRight;

    private List<MallTemplate> m_AllShopTemplate = new List<MallTemplate>();
    private List<GoodsTemplate> m_AllExchangeTemplate = new List<GoodsTemplate>();
	/// <summary>
	/// Read once when the component is created, so every later VIP check uses the player object
	/// that was current at that moment.
	/// </summary>
	private Player player = Singleton<GameMgr> .Instance ().Self;
    
	private List<VipTemplate> viptemplates;
	/// <summary>
	/// This one pool serves both goods cards and entity-conversion cards; each builder calls
	/// DestoryAll first, so only one kind is present in m_gridCharge at a time.
	/// </summary>
	private Utils.SimplePool<UISingleShopGoodsCard> mRechargePool;
    private Utils.SimplePool<UISingleShopGoodsCard> mMallPool;
    private Transform m_viptop;
    private Transform m_conversionTop;
	private void Awake()
	{
		mRechargePool = new Utils.SimplePool<UISingleShopGoodsCard>(m_GoodsPrefabs);
        mMallPool = new Utils.SimplePool<UISingleShopGoodsCard>(m_MaillPrefabs);

		m_viptop = transform.FindChild("TopLabFrame");
        m_conversionTop = transform.FindChild("EntityConversionPart");


		m_openVipView = transform.FindChild("TopLabFrame/VipRight");
		m_backButton = transform.FindChild ("BgFrame/Head/BackButton");
		m_scrollviewCharge = transform.FindChild("ScrollView1").GetComponent<UIScrollView>();
		m_gridCharge = transform.FindChild("ScrollView1/Grid").GetComponent<UIGrid>();
        // Every Reposition after a rebuild also resets the scroll view, so a freshly filled list
        // starts at its first card instead of the old scroll offset.
        m_gridCharge.onReposition = () =>
        {
            m_scrollviewCharge.ResetPosition();
        };
        m_scrollviewMall = transform.FindChild("ScrollView2").GetComponent<UIScrollView>();
         m_gridMall= transform.FindChild("ScrollView2/Grid").GetComponent<UIGrid>();
        m_gridMall.onReposition = () =>
        {
            m_scrollviewMall.ResetPosition();
        };
        m_diamondToggle = transform.FindChild("TopFrame/DiamondToggle").GetComponent<UIToggle>();

        m_goldToggle = transform.FindChild("TopFrame/GoldToggle").GetComponent<UIToggle>();

        m_exchangeToggle = transform.FindChild("TopFrame/ExchangeToggle").GetComponent<UIToggle>();
        Utils.SetActive(m_exchangeToggle, Singleton<VersionSwitch>.Instance().ShowExchange);//显示兑换场物品开关
        m_mysteryShopToggle = transform.FindChild("TopFrame/MysteryShopToggle").GetComponent<UIToggle>();

		m_EntityConversionToggle = transform.FindChild("TopFrame/EntityConversionToggle").GetComponent<UIToggle>();
        // When this switch is off the tab is hidden, and OpenRechagre also redirects tab code 6 to
        // the gold tab, so the conversion part cannot be reached by a direct call either.
        Utils.SetActive(m_EntityConversionToggle, Singleton<VersionSwitch>.Instance().OpenItemexchange);//实体兑换开关

        m_ExchangeRecord = transform.FindChild("EntityConversionPart/recordButton");
        m_phoneItemNum = transform.FindChild("EntityConversionPart/PboneItemAmount").GetComponent<UILabel>();
        m_phoneItemNum_price = transform.FindChild("EntityConversionPart/PboneItemAmount/Label1").GetComponent<UILabel>();
        m_phoneDes = transform.FindChild("EntityConversionPart/PboneItemAmount/des").GetComponent<UILabel>();
        
        
        m_topLabFrame = transform.FindChild("TopLabFrame");
        m_normal = m_topLabFrame.FindChild("NormalRecharge");
        m_first = m_topLabFrame.FindChild("FirstRecharge");
        m_max = m_topLabFrame.FindChild("MaxVip");
        m_labelLeft =m_normal.FindChild("Label2").GetComponent<UILabel>();
        m_labelRight = m_normal.FindChild ("Label4").GetComponent<UILabel> ();
		// Indexed by VIP level in ChangeVipNeedDiamond; the last index is treated as the maximum
		// level.
		viptemplates =TemplateMgr<VipTemplateMgr,VipTemplate>.Dic.GetTotalDic;
        // Listeners are registered before the first header refresh, and both run once in Awake.
        UIListener();

		ChangeVipNeedDiamond ();
	}



    /// <summary>
    /// The optional object parameter lets this serve directly as the UINotify_New_Item handler. The
    /// price line divides the count by 10 as a float, e.g. 25 items show 2.5.
    /// </summary>
    private void UpdatePhoneCard(object obj = null)
    {
        int phoneCardNum = Singleton<Bag>.Instance().GetItemNum(8201);
        m_phoneItemNum.text  = string.Format(Localization.Get("EXCHANGEPHONECARD"), phoneCardNum);
        m_phoneItemNum_price.text = string.Format(Localization.Get("EXCHANGEPHONECARD_001"), phoneCardNum / 10f);
        m_phoneDes.text = string.Format(Localization.Get("EXCHANGEHINT_010"));
    }

    private void UIListener()
    {
        // The back button and the quit-room message both end in OnCloseCurrentView.
        Utils.OnClick(m_backButton, OnCloseCurrentView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_openVipView,OnOpenVipView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_ExchangeRecord, OnRecord, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Tab codes passed to OpenRechagre: diamond 2, gold 1, exchange 4, mystery shop 5, entity
        // conversion 6.
        Utils.OnClick(m_diamondToggle.transform, (GameObject g) =>
        {
            OpenRechagre(2);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_goldToggle.transform, (GameObject g) =>
        {
            OpenRechagre(1);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_exchangeToggle.transform, (GameObject g) =>
        {
            OpenRechagre(4);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_mysteryShopToggle.transform, (GameObject g) =>
        {
            OpenRechagre(5);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_EntityConversionToggle.transform, (GameObject g) =>
        {
            OpenRechagre(6);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        
        // All three VIP-related messages run the same header refresh; the payload is ignored.
        Utils.Register(UIGameMsgType.UINotify_Recharge_Sucess, this, ChangeVipNeedDiamond);
        Utils.Register(UIGameMsgType.UINotify_VIP_LevelUp, this, ChangeVipNeedDiamond);
        Utils.Register(UIGameMsgType.UINotify_Change_VIPExp, this, ChangeVipNeedDiamond);
        Utils.Register(UIGameMsgType.UINotify_New_Item, this, UpdatePhoneCard);

        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnCloseCurrentView);
    }

    private void OnRecord(GameObject sender)
    {
        // Fetches the exchange history with an empty request body; only a parsed response opens
        // the record view, otherwise the error is just logged and nothing is shown.
        MonoSingleton<Net>.Instance().Request(RequestPro.getExchangeRecord, new SimpleJson.JsonObject(),
            msg =>
            {
                ExchangeGoodsRecordResp goodsResult = new ExchangeGoodsRecordResp(msg);
                if (goodsResult.AnalysisDone)
                {
                    UIExchangeRecord recordView = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.EXCHANGERECORDVIEW).GetComponent<UIExchangeRecord>();
                    recordView.Display(goodsResult.records);
                }
                else
                {
                    Debuger.LogError("Load Exchange Record Error !");
                }
            },true,true);
    }


	private void OnOpenVipView(GameObject go)
	{
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.UIVIPSHOWVIEW);
		// The panel hides itself after the VIP view is created; OnEnable refreshes the header when
		// it is shown again.
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Public so other code can open a given tab directly. Example: toggle 6 with OpenItemexchange
	/// off becomes 1, so the gold tab opens. The VIP strip is shown for every code except 6, and
	/// the charge scroll view for every code except 5, where the mall view replaces it.
	/// </summary>
	public void OpenRechagre(int toggle)
	{
        if (!Singleton<VersionSwitch>.Instance().OpenItemexchange && toggle == 6)
        toggle = 1;
        Utils.SetActive(m_viptop, toggle != 6);
        Utils.SetActive(m_conversionTop, toggle == 6);
        
        Utils.SetActive(m_scrollviewCharge, toggle != 5);
        Utils.SetActive(m_scrollviewMall,toggle == 5);
        // Gold maps to goods type 3, diamond to 1, exchange to 0 and the mystery shop to mall type
        // 1. Code 3 behaves like 1. The default case only selects the gold toggle and leaves the
        // grid's current cards as they are.
        switch (toggle)
        {
            case 1:
                m_goldToggle.value = true;
                InitGoodsCard(3);
                break;

            case 2:
                m_diamondToggle.value = true;
                InitGoodsCard(1);
                break;

            case 3:
                m_goldToggle.value = true;
                InitGoodsCard(3);
                break;
            case 4:
                m_exchangeToggle.value = true;
                InitGoodsCard(0);
                break;
            case 5:
                m_mysteryShopToggle.value = true;
                InitMallCard(1);
                break;

            case 6:
                m_EntityConversionToggle.value = true;
                CalculateEntityConversionMethod();
                break;
            default:
                m_goldToggle.value = true;
                break;
        }
	}

    /// <summary>
    /// The conversion cards are built only when the network response arrives, from MallTemplate
    /// entries of types 1, 2 and 3. The item count labels are updated right away without waiting
    /// for it.
    /// </summary>
    private void CalculateEntityConversionMethod()
    {
        MonoSingleton<Net>.Instance().Request(RequestPro.getExchangeGoods, new SimpleJson.JsonObject(),
        msg =>
        {
            GetExchangeGoodsListResp shopsResult = new GetExchangeGoodsListResp(msg);
            InitRealShopsCard(1, 2, 3);
        },true,true);
        UpdatePhoneCard();
    }

	/// <summary>
	/// Keeps a template only if it is shown, is not a test item unless the test switch is on, and
	/// has its MallItemType in the given list (Array.IndexOf &gt;= 0). Example: with type {3}, a
	/// shown non-test item of MallItemType 3 gets a card.
	/// </summary>
	private void InitGoodsCard(params int[] type)
	{
		List<GoodsTemplate> totals = TemplateMgr<GoodsTemplateMgr,GoodsTemplate>.Dic.GetTotalDic;
        this.mRechargePool.DestoryAll();
        foreach (GoodsTemplate current in totals)
		{
            // Test items appear only when both the template and the VersionSwitch mark test mode.
            if (current.IsShow && (!current.IsTest || Singleton<VersionSwitch>.Instance().IsTest) && Array.IndexOf(type, current.MallItemType) >= 0)
            {
                this.InitSingleGoodsCard(current);
            }
		}
		this.m_gridCharge.Reposition();
	}


    /// <summary>
    /// 初始化商场物体
    /// </summary>
    /// <param name="type"></param>
    private void InitMallCard(params int[] type)
    {
        // TabId 1 entries are left out here because InitRealShopsCard builds exactly those into
        // the charge grid, so the two tabs split the MallTemplate table by TabId.
        List<MallTemplate> totals = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic.GetTotalDic;
        this.mMallPool.DestoryAll();
        foreach (MallTemplate current in totals)
        {
            if (current.isShow && current.TabId != 1 && Array.IndexOf(type, current.Type) >= 0)
            {
                this.InitSingleMallCardItem(current);
            }
        }
        this.m_gridMall.Reposition();
    }



    /// <summary>
    /// 初始化兑换场物品
    /// </summary>
    /// <param name="type"></param>
    private void InitRealShopsCard(params int[] type)
    {
        List<MallTemplate> totals = TemplateMgr<MallTemplateMgr, MallTemplate>.Dic.GetTotalDic;
        this.mRechargePool.DestoryAll();
        foreach (MallTemplate current in totals)
        {
            if (current.isShow && current.TabId == 1 && Array.IndexOf(type, current.Type) >= 0)
            {
                this.InitSingleShopCardItem(current);
            }
        }
        this.m_gridCharge.Reposition();
    }



    /// <summary>
    /// The object name is the template ID and the last argument is ID + 100 as a string, e.g. ID 5
    /// gives "105"; mall cards pass the plain ID and conversion cards pass Order.
    /// </summary>
    private void InitSingleGoodsCard(GoodsTemplate template)
    {
        mRechargePool.Create( template.ID.ToString(), m_gridCharge.transform, Vector3.zero,(template.ID+100).ToString()).Set(template);
    }

    private void InitSingleMallCardItem(MallTemplate template)
    {
        // The second Set argument is true for mall cards and false for conversion cards, which
        // share the UISingleShopGoodsCard type.
        this.mMallPool.Create(template.ID.ToString(), this.m_gridMall.transform, Vector3.zero, template.ID.ToString()).Set(template,true);
    }

    private void InitSingleShopCardItem(MallTemplate template)
    {
        mRechargePool.Create(template.ID.ToString(), m_gridCharge.transform, Vector3.zero,template.Order.ToString()).Set(template,false);
    }

	/// <summary>
	/// Skipped while the panel is inactive; OnEnable calls it again on show, so messages missed
	/// while hidden do not leave the header stale.
	/// </summary>
	public void ChangeVipNeedDiamond(object o=null)
	{
		if (!gameObject.activeInHierarchy)
			return;
		// Example: with 10 VIP templates, level 9 is the maximum and only the max banner is shown.
		if (player.VIP == viptemplates.Count - 1) {
			m_normal.gameObject.SetActive (false);
			m_first.gameObject.SetActive (false);
			m_max.gameObject.SetActive (true);
		}
		else if (!player.FirstAcitivity) {
			m_normal.gameObject.SetActive (false);
			m_first.gameObject.SetActive (true);
			m_max.gameObject.SetActive (false); 
		} else {
			m_normal.gameObject.SetActive (true);
			m_first.gameObject.SetActive (false);
			m_max.gameObject.SetActive (false);
			// Reads the next level's template. Example: VipRmb 100 and VipExp 30 show 70 still
			// needed, and the right label shows VIP + 1 as the target level.
			VipTemplate vipTemplate = (VipTemplate)viptemplates [player.VIP+1];
			m_labelLeft.text = string.Format (Localization.Get ("TEXT_CHARGESUCCESS_05"),vipTemplate.VipRmb-player.VipExp);
			m_labelRight.text = string.Format (Localization.Get ("TEXT_CHARGESUCCESS_10"),player.VIP+1);
		}
	}

    /// <summary>
    /// Back-key callback pushed onto the BackEventMgr stack in OnEnable; it takes the same route as
    /// the back button.
    /// </summary>
    private void UIRechargeView_BackMessageEvent(object obj)
    {
        OnCloseCurrentView(gameObject);
    }

    /// <summary>
    /// Takes object so one method can serve as a click handler and a message handler; the actual
    /// closing is left to whoever handles UINotify_Close_RechargeView.
    /// </summary>
    private void OnCloseCurrentView(object obj)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Close_RechargeView, null);
    }
    private void OnEnable()
    {
        ChangeVipNeedDiamond();
        // Pushed on every enable, so each show registers this panel for the back key again.
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, UIRechargeView_BackMessageEvent);
    }
}
