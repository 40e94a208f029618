/*
 * Runs the shop screens end to end against the test servers: each test enters the hall as a new
 * account and opens a shop screen from the hall or by notification. It then checks the shown grid
 * children, label texts, pops and the player's fields. Charges for packs come back unpaid, so
 * those tests check that nothing is credited, while exchanges for gold, points or goods and the
 * month card's claim do go through. Click runs one engine step per click, and server replies are
 * waited for with GameWorld.Pump. View, Click, Text and Shown are internal.
 */
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The shop's jobs: a registered player opens them from the hall's buttons, against the servers' stand-in.
public class ShopTests
{
    /// <summary>
    /// Null while the screen isn't open, which the tests use to wait for pops with Pump.
    /// </summary>
    internal static GameObject View(EN_UI_TYPE type)
    {
        return GameWorld.Screen(type);
    }

    /// <summary>
    /// The single engine step lets the frame's reaction to the click run before the caller checks
    /// the screens.
    /// </summary>
    internal static void Click(EN_UI_TYPE type, string path)
    {
        UICamera.Click(GameWorld.Child(type, path).gameObject);
        Engine.Step();
    }

    internal static string Text(EN_UI_TYPE type, string path)
    {
        return GameWorld.Child(type, path).GetComponent<UILabel>().text;
    }

    // the names of the shown children of a grid
    internal static string[] Shown(EN_UI_TYPE type, string path)
    {
        // Names come in child order, which the tests compare against goods ids.
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        foreach (Transform child in GameWorld.Child(type, path))
        {
            // activeSelf ignores whether a parent is hidden, so only the child's own flag decides.
            if (child.gameObject.activeSelf) names.Add(child.name);
        }
        return names.ToArray();
    }

    static Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    // the stand-in on free ports, and a newly registered player in the hall
    static Servers.GameServers Hall(string account)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        GameWorld.Boot(servers);
        // A failed entry stops the test here rather than at a later lookup of a hall child.
        Assert.True(GameWorld.EnterHall(account));
        return servers;
    }

    // the shop on its real-goods tab, reached from the hall's charge button and the guide's "other" button
    static void OpenExchangeTab()
    {
        Click(EN_UI_TYPE.MAINVIEW, "Bottom/Charge");
        Click(EN_UI_TYPE.UIRECHARGEGUIDE, "ChargeFrame/OtherChargeButton");
        Click(EN_UI_TYPE.RECHARGEVIEW, "TopFrame/EntityConversionToggle");
        // Waits until the tab's grid shows exactly four goods; any other count fails the wait.
        Assert.True(GameWorld.Pump(() => Shown(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid").Length == 4));
    }

    [Fact]
    public void RechargeShop_ListsThePacksOfItsTab_AndAPaymentComesBackUnpaid_NothingCredited()
    {
        using (Hall("shopper01"))
        {
            // a new player sees the first-charge offer: goods 30015, the awards of goods 88888
            Click(EN_UI_TYPE.MAINVIEW, "Bottom/Charge");
            // The first-charge promotion text is formatted with 6, and its award list shows three
            // entries.
            Assert.Equal(string.Format(Localization.Get("TEXT_CHARGEGUIDE_05"), 6), Text(EN_UI_TYPE.UIRECHARGEGUIDE, "ChargeFrame/Promotion/Label"));
            Assert.Equal(3, Shown(EN_UI_TYPE.UIRECHARGEGUIDE, "AwardList/Grid").Length);
            Click(EN_UI_TYPE.UIRECHARGEGUIDE, "ChargeFrame/OtherChargeButton");
            // The guide's other-charge button opens the recharge view on a tab with goods 111 and
            // 112; the diamond toggle switches the grid to 101 to 103.
            Assert.Equal(new[] { "111", "112" }, Shown(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid"));
            Click(EN_UI_TYPE.RECHARGEVIEW, "TopFrame/DiamondToggle");
            Assert.Equal(new[] { "101", "102", "103" }, Shown(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid"));
            Assert.Equal("x60", Text(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/101/Item/Num"));

            // Buying 101 ends in the charge-fail pop with no waiting screen left, no diamonds and
            // FirstAcitivity still false.
            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/101/Buy");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(Localization.Get("TEXT_CHARGE_FAIL"), Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Assert.Null(View(EN_UI_TYPE.UIRECHARGEWAITING));
            Assert.Equal(0UL, Self.Diamond);
            Assert.False(Self.FirstAcitivity);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void GoldForDiamonds_WithTooFewDiamonds_OffersTheDiamondTab()
    {
        using (Hall("shopper02"))
        {
            // Opens the recharge view by notification on its gold tab, not through the hall's
            // buttons.
            Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Gold);
            Click(EN_UI_TYPE.RECHARGEVIEW, "TopFrame/ExchangeToggle");
            // Goods 113 costs diamonds the new player lacks, so a two-button pop offers the
            // diamond tab, and Ensure leaves that toggle on.
            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/113/Buy");
            Assert.Equal(Localization.Get("TEXT_NOENOUGHT_GEM"), Text(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            Assert.True(GameWorld.Child(EN_UI_TYPE.RECHARGEVIEW, "TopFrame/DiamondToggle").GetComponent<UIToggle>().value);
        }
    }

    [Fact]
    public void RookiePackage_ShowsItsItemsAndPrice_AndBuyingItComesBackUnpaid()
    {
        using (Hall("shopper03"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Left/RookiePackage");
            // The package grid shows a battery entry, then two item icons; the price text is
            // formatted with 6.
            Assert.Equal(new[] { "PriBattery(Clone)", "UIItemIcon(Clone)", "UIItemIcon(Clone)" }, Shown(EN_UI_TYPE.ROOKIEPACKAGE, "UIFrame/Package/PriGrid"));
            Assert.Equal(string.Format(Localization.Get("TEXT_CHARGESUCCESS_05"), 6), Text(EN_UI_TYPE.ROOKIEPACKAGE, "UIFrame/PriPurchase/PriPrice"));
            Click(EN_UI_TYPE.ROOKIEPACKAGE, "UIFrame/PriPurchase");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(Localization.Get("TEXT_CHARGE_FAIL"), Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            // The unpaid purchase leaves the package active.
            Assert.True(RechargeCommonApi.Instance().mRookiePackageInfo.isActive);
        }
    }

    [Fact]
    public void MonthCard_TheHeldCardsDailyAwardIsClaimedOnce_AndCredited()
    {
        using (Servers.GameServers servers = Hall("shopper04"))
        {
            // The kept servers give the account card 50001 for 30 days after it has entered the
            // hall.
            Assert.True(servers.SetCard("shopper04", "50001", 30));
            Click(EN_UI_TYPE.MAINVIEW, "Left/MonthCard");
            // Waits until the held card shows 30 days; card 50000, which isn't held, shows a
            // different button label from the held card's claim label.
            Assert.True(GameWorld.Pump(() => Text(EN_UI_TYPE.UIMONTHCARD, "Go/50001/Days") == "30"));
            Assert.Equal(Localization.Get("TEXT_MONTHCARD_02"), Text(EN_UI_TYPE.UIMONTHCARD, "Go/50000/Button/Label"));
            Assert.Equal(Localization.Get("TEXT_ONLINE_02"), Text(EN_UI_TYPE.UIMONTHCARD, "Go/50001/Button/Label"));

            // Claiming takes a day off, 30 to 29, and credits 20000 gold on top of the 1000 start
            // gold for 21000, plus 10 diamonds.
            Click(EN_UI_TYPE.UIMONTHCARD, "Go/50001/Button");
            Assert.True(GameWorld.Pump(() => Text(EN_UI_TYPE.UIMONTHCARD, "Go/50001/Days") == "29"));
            Assert.Equal(21000UL, Self.Money);
            Assert.Equal(10UL, Self.Diamond);
            // No Awarded call here, so the award pop is still open.
            Assert.NotNull(View(EN_UI_TYPE.GETITEMANI));
            // claimed today: the button buys (renews) the card now
            Assert.Equal(Localization.Get("TEXT_MONTHCARD_01"), Text(EN_UI_TYPE.UIMONTHCARD, "Go/50001/Button/Label"));
        }
    }

    [Fact]
    public void ExchangeShop_PhoneCreditNeedsTheSameNumberTwice_ThenIsRedeemedAndListedInTheHistory()
    {
        using (Hall("shopper05"))
        {
            OpenExchangeTab();
            // The phone-credit amount label is formatted with 10.
            Assert.Equal(string.Format(Localization.Get("EXCHANGEPHONECARD"), 10), Text(EN_UI_TYPE.RECHARGEVIEW, "EntityConversionPart/PboneItemAmount"));
            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/4/Buy");
            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Phone_type2").GetComponent<UIInput>().value = "13800138000";
            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Phone_Again_type2").GetComponent<UIInput>().value = "13800138001";
            // Two different numbers are refused with the same-phone text.
            Click(EN_UI_TYPE.EXCHANGEPHONE, "m_Confirm_type2");
            Assert.Equal(Localization.Get("TEXT_SAME_PHONE"), GameWorld.PopText());

            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Phone_Again_type2").GetComponent<UIInput>().value = "13800138000";
            // With matching numbers goods 4 is redeemed: the hint pop shows, item 8201 stays at
            // zero and the limit label is formatted with 2 and 3.
            Click(EN_UI_TYPE.EXCHANGEPHONE, "m_Confirm_type2");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(Localization.Get("EXCHANGEHINT_003"), Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(8201));
            Assert.Equal(string.Format(Localization.Get("EXCHANGECOUNT_001"), 2, 3), Text(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/4/Exchange/Limit"));

            Click(EN_UI_TYPE.RECHARGEVIEW, "EntityConversionPart/recordButton");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.EXCHANGERECORDVIEW) != null));
            Transform grid = GameWorld.Child(EN_UI_TYPE.EXCHANGERECORDVIEW, "Container/Scroll View/Grid");
            // The history's first row ends with the goods' literal record text, and the second row
            // is formatted with the number it went to.
            Assert.EndsWith("兑换了1元话费×1", grid.GetChild(0).GetComponent<UILabel>().text);
            Assert.Equal(string.Format(Localization.Get("EXCHANGEPHONERECORD_001"), "13800138000"), grid.GetChild(1).GetComponent<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ExchangeShop_ARealGoodAsksForTheReceiver_ThenIsOrderedAndRecordedWithIt()
    {
        using (Hall("shopper07"))
        {
            OpenExchangeTab();
            // Goods 3 opens the form's type3 part, which asks for the receiver.
            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/3/Buy");
            Assert.True(GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_type3").gameObject.activeSelf);
            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Phone_type3").GetComponent<UIInput>().value = "13800138000";
            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Phone_Again_type3").GetComponent<UIInput>().value = "13800138000";
            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Name_type3").GetComponent<UIInput>().value = "张三";
            // With the name and both numbers but no address, confirming gives the address error.
            Click(EN_UI_TYPE.EXCHANGEPHONE, "m_Confirm_type3");
            Assert.Equal(Localization.Get("TEXT_ERRO_ADDRESS"), GameWorld.PopText());

            GameWorld.Child(EN_UI_TYPE.EXCHANGEPHONE, "m_Address_type3").GetComponent<UIInput>().value = "北京市海淀区1号";
            // Once the address is filled the order goes through, and item 8201 then reads 5.
            Click(EN_UI_TYPE.EXCHANGEPHONE, "m_Confirm_type3");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(Localization.Get("EXCHANGEHINT_008"), Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Assert.Equal(5, Singleton<Bag>.Instance().GetItemNum(8201));

            Click(EN_UI_TYPE.RECHARGEVIEW, "EntityConversionPart/recordButton");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.EXCHANGERECORDVIEW) != null));
            Transform grid = GameWorld.Child(EN_UI_TYPE.EXCHANGERECORDVIEW, "Container/Scroll View/Grid");
            // The record's second row is formatted with the receiver's name, number and address,
            // in that order.
            Assert.Equal(string.Format(Localization.Get("EXCHANGEPHONERECORD_002"), "张三", "13800138000", "北京市海淀区1号"), grid.GetChild(1).GetComponent<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ExchangeShop_GoldForExchangePoints_IsRedeemedUntilThePointsRunShort()
    {
        using (Hall("shopper06"))
        {
            OpenExchangeTab();
            // Goods 1, confirmed through the two-button pop, is waited for until money reads
            // 101000, 100000 above the 1000 start gold, and exchange points read 50.
            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/1/Buy");
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            Assert.True(GameWorld.Pump(() => Self.Money == 101000UL && Self.ExchangePoint == 50));

            // A second redeem is refused with the hint formatted with a literal goods name, since
            // the points no longer cover it.
            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/1/Buy");
            Assert.Equal(string.Format(Localization.Get("EXCHANGEHINT_009"), "渔卡"), GameWorld.PopText());
        }
    }
}
