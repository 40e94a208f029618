/*
 * Drives the bag through the UI. Each test starts its own servers, boots the client against them
 * and enters the hall as a new account. It then clicks through screens found by UI type and child
 * path, and it asserts on label text, bag counts and popup messages. The helpers share the one
 * engine loop, so every click is followed by one engine step. The first test checks the voucher
 * label before and after a mail claim, then the wallet, item counts and detail panel. The second
 * has one account gift lucky stars to another, then logs the other in to claim them.
 */
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The bag (the player view's bag tab, from the hall's bag button), the voucher count, and gifting an item by
// nickname, against the servers' stand-in. A new player's mails carry gold, diamonds, horns, vouchers and lucky stars.
public class BagTests
{
    /// <summary>
    /// Steps the engine once after the click so the caller can read the screen the click opened
    /// without pumping.
    /// </summary>
    static void Click(Transform button)
    {
        UICamera.Click(button.gameObject);
        Engine.Step();
    }

    /// <summary>
    /// Reads the UILabel text of the child at path under the given screen.
    /// </summary>
    static string Label(EN_UI_TYPE screen, string path)
    {
        return GameWorld.Child(screen, path).GetComponent<UILabel>().text;
    }

    // opens the mailbox and claims one mail's attachment
    static void ClaimMail(int mailId)
    {
        // The five clicks must come in this order: mailbox, mail cell (named by mail id), claim
        // button, the reward screen's confirm, then the mailbox's close button back to the hall.
        Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Mail"));
        Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "EmailCenterScroll/Grid/" + mailId));
        Click(GameWorld.Child(EN_UI_TYPE.UIEMAILTEXTVIEW, "GetButton"));
        // The claim is answered by the server, so the reward screen is waited for instead of being
        // expected after one step.
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
        Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));
        Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "BottomFrame/closeBtn"));
    }

    /// <summary>
    /// Bag cells are named by item id or slot: the tests use "0", "3" and "8201".
    /// </summary>
    static Transform BagItem(string name)
    {
        return GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Bag/ItemList/Grid/" + name);
    }

    [Fact]
    public void TheBagShowsTheWalletAndEachItemsCountAndTheVoucherButtonItsCount()
    {
        // Each test starts its own servers, so the account entered below begins with only the
        // starting mails.
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("bag01"));
            // The count starts at 10, and the attachment of mail 1 adds 10 more, so the label
            // reads 20 afterwards.
            Assert.Equal("代金券10张（价值1元）", Label(EN_UI_TYPE.MAINVIEW, "Right/Voucher/mLabel"));
            // closing the mailbox after claiming vouchers tells the voucher button
            ClaimMail(1);
            Assert.Equal("代金券20张（价值2元）", Label(EN_UI_TYPE.MAINVIEW, "Right/Voucher/mLabel"));

            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Bottom/Bag"));
            Assert.True(GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Bag").gameObject.activeInHierarchy);
            // Compares against FormartGoldNum's own output for 6000, so the check does not depend
            // on how gold is written out.
            Assert.Equal(Utils.FormartGoldNum(6000UL), Label(EN_UI_TYPE.PLAYERMSG, "Bag/Fortune/Money/Num"));
            Assert.Equal("20", Label(EN_UI_TYPE.PLAYERMSG, "Bag/Fortune/Diamod/Num"));
            // the fixed items first (lucky star 0 .. chip 4), then the others the bag shows
            Assert.Equal("0", BagItem("0").Find("m_num").GetComponent<UILabel>().text);
            Assert.Equal("2", BagItem("3").Find("m_num").GetComponent<UILabel>().text);
            Assert.Equal("20", BagItem("8201").Find("m_num").GetComponent<UILabel>().text);
            // With no cell clicked yet, the detail panel names the lucky star. Clicking cell 3
            // switches it to the horn.
            Assert.Equal("幸运星", Label(EN_UI_TYPE.PLAYERMSG, "Bag/Detail/m_name"));
            Click(BagItem("3"));
            Assert.Equal("喇叭", Label(EN_UI_TYPE.PLAYERMSG, "Bag/Detail/m_name"));
            // Fails the test if the engine recorded any exception during the flow, even when every
            // assertion passed.
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AVipPlayerGiftsLuckyStarsByNicknameAndTheOtherPlayerClaimsThemFromTheMail()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            // Entering and logging out once makes the taker account exist before the giver names
            // it.
            Assert.True(GameWorld.EnterHall("taker01"));
            MonoSingleton<SDKManager>.Instance().Logout();
            Assert.True(GameWorld.EnterHall("giver01"));
            // After mail 2 the giver owns 10 lucky stars: asking for 20 below is refused, and
            // gifting 10 leaves the cell at 0.
            ClaimMail(2);
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Bottom/Bag"));
            // not VIP: the lucky star has no present button
            Assert.False(GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Bag/Detail/m_presented").gameObject.activeSelf);

            // SetVip changes the level on the server; the client learns of it later, so the pump
            // waits for Self.VIP before the bag is used again.
            Assert.True(servers.SetVip("giver01", 4));
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.VIP == 4));
            // Clicking the lucky star cell again refreshes the detail panel, which now shows the
            // present button for VIP 4.
            Click(BagItem("0"));
            Click(GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Bag/Detail/m_presented"));
            Transform donate = GameWorld.Screen(EN_UI_TYPE.DONATEVIEW).transform;
            UIInput nickName = donate.Find("Frame/PlayerName/InputPlayerName").GetComponent<UIInput>();
            UIInput count = donate.Find("Frame/ItemNums/InputItemNums").GetComponent<UIInput>();
            // The donate dialog opens with a count of 10.
            Assert.Equal("10", count.value);

            // the game's refusals: more than owned (its own check), an unknown nickname (the server's)
            nickName.value = "taker01";
            count.value = "20";
            Click(donate.Find("DonateBtn"));
            // No pump is needed here: the refusal is already shown after the one step of Click.
            Assert.Equal("道具数量不足", GameWorld.PopText());
            nickName.value = "nobody";
            count.value = "10";
            Click(donate.Find("DonateBtn"));
            // The server's answer arrives later, so PopText is polled until the message shows.
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "该昵称不存在"));

            nickName.value = "taker01";
            Click(donate.Find("DonateBtn"));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "赠送成功"));
            // A successful gift closes the donate dialog, and the bag count then drops to 0.
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.DONATEVIEW));
            Assert.True(GameWorld.Pump(() => BagItem("0").Find("m_num").GetComponent<UILabel>().text == "0"));

            // the other player finds the gift in the mailbox
            MonoSingleton<SDKManager>.Instance().Logout();
            // The second account logs in through the normal login form and must tick the user
            // agreement before MainMenu loads.
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
            Click(GameWorld.Child(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn"));
            GameWorld.Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").GetComponent<UIInput>().value = "taker01";
            GameWorld.Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel").GetComponent<UIInput>().value = "secret01";
            Click(GameWorld.Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/Btn_Login"));
            Click(GameWorld.Child(EN_UI_TYPE.UIUSERAGREEMENT, "m_tfLoginEnquire/m_togLoginEnquire"));
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null));
            Engine.RunSeconds(0.1f);
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Mail"));
            // The gift arrives as mail 5 for the taker, and its text starts with the giver's
            // nickname and the count.
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "EmailCenterScroll/Grid/5"));
            Assert.StartsWith("giver01赠送给你10个幸运星\n", Label(EN_UI_TYPE.UIEMAILTEXTVIEW, "Scroll View/content"));
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILTEXTVIEW, "GetButton"));
            // The bag screen is not open, so item 5003 is checked through the Bag singleton.
            Assert.True(GameWorld.Pump(() => Singleton<Bag>.Instance().GetItemNum(5003) == 10));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
