/*
 * Popup that shows the current rookie package and lets the player buy it. Each time it is enabled,
 * it reads the package id from RechargeCommonApi and looks up that id in the package and goods
 * tables. It then clears both icon pools and builds one card per item: Gun items get a detailed
 * card with stats and a detail button, and all others get a plain item icon. Item prices are
 * summed into a total label, and the purchase label uses the goods price instead. Clock messages
 * drive the countdown and close the popup at zero, and purchase checks the id before buying.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using System;

public class UIRookiePackage : UIPopView
{
    private Transform mTransformClose;
    private Transform mTransformPurchase;
    private UIGrid mGrid;
    private Transform mBattery;
    private Transform mItem;
    private UILabel mLabelRemainingTime;
    private UILabel mLabelPurchasePrice;
    private UILabel mLabelTotalPrice;

    /// <summary>
    /// The same id is the key into both RookiePackageTemplate and GoodsTemplate, so the two tables
    /// must share package ids.
    /// </summary>
    private int mRookiePackageId;
    /// <summary>
    /// Set by InitItem for each Gun item, so with several Guns the last one wins; OnViewDetail
    /// opens the forge for this id.
    /// </summary>
    private int mBatteryId;
    private RookiePackageTemplate mRookiePackageTemplate;
    private List<RookiePackageItem> mRookiePackageList;
    private GoodsTemplate mGoodsTemplate;

    private Utils.SimplePool<Transform> mBatteryPool;
    private Utils.SimplePool<UIItemIcon> mItemPool;

    private void Awake()
    {
        mTransformClose = transform.FindChild("UIFrame/PriClose");
        mTransformPurchase = transform.FindChild("UIFrame/PriPurchase");
        mGrid = transform.FindChild("UIFrame/Package/PriGrid").GetComponent<UIGrid>();
        mBattery = transform.FindChild("GO/PriBattery");
        mItem = transform.FindChild("GO/UIItemIcon");
        mLabelRemainingTime = transform.FindChild("UIFrame/Remaining/PriTime").GetComponent<UILabel>();
        mLabelPurchasePrice = transform.FindChild("UIFrame/PriPurchase/PriPrice").GetComponent<UILabel>();
        mLabelTotalPrice = transform.FindChild("UIFrame/TotalPrice/Label").GetComponent<UILabel>();

        mBatteryPool = new Utils.SimplePool<Transform>(mBattery);
        mItemPool = new Utils.SimplePool<UIItemIcon>(mItem);

        Utils.OnClick(mTransformClose, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mTransformPurchase, OnPurchase, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Registered in Awake, so clock ticks also reach a hidden popup; FreshRemainingTime checks
        // activeInHierarchy for that reason.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Fresh_Time, this, FreshRemainingTime);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnBackEvent);
        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        mRookiePackageId = MonoSingleton<RechargeCommonApi>.Instance().mRookiePackageInfo.id;
        mRookiePackageTemplate = TemplateMgr<RookiePackageTemplateMgr,RookiePackageTemplate>.Dic[mRookiePackageId];
        mRookiePackageList = mRookiePackageTemplate.Package;
        mGoodsTemplate = TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[mRookiePackageId];

        // Clearing both pools first keeps a re-enable from stacking a second set of cards in the
        // grid.
        mBatteryPool.DestoryAll();
        mItemPool.DestoryAll();

        // The total is the sum of item prices, e.g. items priced 10, 20 and 30 show 60; it is
        // separate from the goods price shown on the purchase button.
        int price = 0;
        bool noBattery = true;
        foreach (RookiePackageItem item in mRookiePackageList)
        {
            InitItem(item);
            price += item.Price;
            // The lookup stops once any Gun item has been seen, since one is enough to choose the
            // wider layout.
            if (noBattery)
            {
                ItemTemplate tmp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[item.Id];
                if (tmp != null && tmp.Type == ItemType.Gun)
                {
                    noBattery = false;
                }
            }

        }

        mGrid.Reposition();
        mLabelTotalPrice.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_11"),price);
        // Without a Gun card, the total label's parent moves to x 60 instead of x 179.
        if (noBattery)
        {
            mLabelTotalPrice.transform.parent.localPosition = new Vector3(60, -82, 0);
        }
        else
        {
            mLabelTotalPrice.transform.parent.localPosition = new Vector3(179, -82, 0);
        }
        

        mLabelPurchasePrice.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"),mGoodsTemplate.Price);
    }

    /// <summary>
    /// Items whose id has no ItemTemplate produce no card at all.
    /// </summary>
    private void InitItem(RookiePackageItem item)
    {
        Transform tmp ;
        UISprite icon;
        ItemTemplate _ItemTemplate = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[item.Id];
        if (_ItemTemplate != null)
        {
            if (_ItemTemplate.Type == ItemType.Gun)
            {
                tmp = mBatteryPool.Create(item.Id.ToString() , mGrid.transform ,Vector3.zero);
                icon = tmp.FindChild("PriIcon").GetComponent<UISprite>();
                icon.spriteName = _ItemTemplate.Icon;
                Utils.ResizeSprit(icon.GetComponent<UISprite>(), 80, 80);
                mBatteryId = item.Id;
                // The gun attitude id is the item id with "1" appended as text, e.g. item 305
                // looks up 3051.
                GunAttitudeTemplate gunAttitudeTemplate = TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic[Utils.TryParseInt(string.Concat(item.Id , "1"))];
                // Fills the description with 550 minus the speed, and the critical and score
                // values each multiplied by 100.
                tmp.FindChild("Describe/PriLabel").GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_ROOKIE_05"), 550 - gunAttitudeTemplate.speed,gunAttitudeTemplate.critical * 100f ,gunAttitudeTemplate.socreAdd *100f);
                Utils.OnClick(tmp.FindChild("PriViewDetail"), OnViewDetail, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                tmp.FindChild("PriName").GetComponent<UILabel>().text = _ItemTemplate.Name;

            }
            else
            {
                UIItemIcon tmpIcon = mItemPool.Create(item.Id.ToString(), mGrid.transform, Vector3.zero);
                // Other items use the generic icon, with the item's count taken from the package
                // entry.
                tmpIcon.Set(new Item(item.Id, item.Num),true);
                tmpIcon.transform.FindChild("Name").GetComponent<UILabel>().text = _ItemTemplate.Name;
            }
                

            
        }
    }

    /// <summary>
    /// Confirms with RechargeCommonApi that the shown package id is still current; only then does
    /// it buy the goods with that id and close, otherwise it shows an error popup.
    /// </summary>
    private void OnPurchase(GameObject go)
    {
        MonoSingleton<RechargeCommonApi>.Instance().CheckCurRookiePackageId(mRookiePackageId , (bool isSuccess) => {
            if (isSuccess)
            {
                MonoSingleton<RechargeCommonApi>.Instance().buyGoods(TemplateMgr<GoodsTemplateMgr, GoodsTemplate>.Dic[mRookiePackageId]);
                OnBackEvent(null);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_GET_ROOKIE_PACKAGE_ERROR");
            }
        });
        
    }

    /// <summary>
    /// Ignores clocks other than ROOKIE; at zero or fewer seconds left it closes the popup instead
    /// of showing a countdown.
    /// </summary>
    private void FreshRemainingTime(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;
        Clock clock = (Clock)obj;
        if (clock.Key != EN_CLOCK_TYPE.ROOKIE)
            return;
        if (clock.leftSecond <= 0)
        {
            OnBackEvent(null);
        }
        else
        {
            mLabelRemainingTime.text = string.Format(Localization.Get("TEXT_ROOKIE_04"),Utils.FomatTime(clock.leftSecond));
        }
    }

    /// <summary>
    /// Acts only if the stored Gun id exists in the GunTemplate table; it closes the popup first
    /// and then asks for the forge view with that id.
    /// </summary>
    private void OnViewDetail(GameObject obj)
    {
        if (TemplateMgr<GunTemplateMgr, GunTemplate>.Dic.CheckID(mBatteryId))
        {
            OnBackEvent(null);
            Utils.Notify(UIGameMsgType.UINotigy_Open_Forge_View, mBatteryId);
        }
    }
}
