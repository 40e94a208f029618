using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The shop's jobs: a registered player opens them from the hall's buttons, against the servers' stand-in.
public class ShopTests
{
    internal static GameObject View(EN_UI_TYPE type)
    {
        return GameWorld.Screen(type);
    }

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
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        foreach (Transform child in GameWorld.Child(type, path))
        {
            if (child.gameObject.activeSelf) names.Add(child.name);
        }
        return names.ToArray();
    }

    [Fact]
    public void RechargeShop_ListsThePacksOfItsTab_AndAPaymentComesBackUnpaid_NothingCredited()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("shopper01"));
            Click(EN_UI_TYPE.MAINVIEW, "Bottom/Charge");
            Click(EN_UI_TYPE.UIRECHARGEGUIDE, "ChargeFrame/OtherChargeButton");
            Assert.Equal(new[] { "111", "112" }, Shown(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid"));
            Click(EN_UI_TYPE.RECHARGEVIEW, "TopFrame/DiamondToggle");
            Assert.Equal(new[] { "101", "102", "103" }, Shown(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid"));
            Assert.Equal("x60", Text(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/101/Item/Num"));

            Click(EN_UI_TYPE.RECHARGEVIEW, "ScrollView1/Grid/101/Buy");
            Assert.True(GameWorld.Pump(() => View(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(Localization.Get("TEXT_CHARGE_FAIL"), Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Assert.Null(View(EN_UI_TYPE.UIRECHARGEWAITING));
            Assert.Equal(0UL, Singleton<GameMgr>.Instance().Self.Diamond);
            Assert.False(Singleton<GameMgr>.Instance().Self.FirstAcitivity);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
