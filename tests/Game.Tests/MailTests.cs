using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The mailbox, opened from the hall's mail button by a registered player, against the servers' stand-in
// (a new player has a system mail and a rank award with attachments, and two notices without one).
public class MailTests
{
    static void Click(Transform button)
    {
        UICamera.Click(button.gameObject);
        Engine.Step();
    }

    static Transform Grid()
    {
        return GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "EmailCenterScroll/Grid");
    }

    // the cards shown (the view's pool keeps the others hidden)
    static int Cards()
    {
        int shown = 0;
        for (int i = 0; i < Grid().childCount; i++)
        {
            if (Grid().GetChild(i).gameObject.activeSelf) shown++;
        }
        return shown;
    }

    static string Label(Transform t, string path)
    {
        return t.Find(path).GetComponent<UILabel>().text;
    }

    static void OpenMailbox(Servers.GameServers servers, string account)
    {
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Mail"));
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIEMAILVIEW) != null));
    }

    [Fact]
    public void TheMailboxListsTheMailsAndClaimingOneOrAllPutsTheAttachmentsInTheBag()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            OpenMailbox(servers, "mail01");
            // Four cards: the system mail, the rank award and the two notices.
            Assert.Equal(4, Cards());
            Assert.Equal("系统邮件", Label(Grid().Find("1"), "TitleLab"));
            Assert.Equal("排行榜第3名奖励", Label(Grid().Find("2"), "TitleLab"));
            Assert.Equal("7天", Label(Grid().Find("2"), "Days"));

            Click(Grid().Find("2"));
            Assert.Equal("排行榜第3名奖励", Label(GameWorld.Screen(EN_UI_TYPE.UIEMAILTEXTVIEW).transform, "BgFarme/TopSprite/Title"));
            Assert.Equal("10", Label(GameWorld.Child(EN_UI_TYPE.UIEMAILTEXTVIEW, "AwardFrame/Grid").Find("5003"), "Num"));
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILTEXTVIEW, "GetButton"));
            // The claim comes back from the server, so both the bag count and the item animation
            // are pumped for.
            Assert.True(GameWorld.Pump(() => Singleton<Bag>.Instance().GetItemNum(5003) == 10 && GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            Assert.False(Singleton<EmailMgr>.Instance().Check(2));
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));

            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "BottomFrame/onkeyGet"));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "领取附件成功"));
            // Claiming all takes what is left to claim, the system mail's 6000 gold, 20 diamonds
            // and two of item 3101.
            Assert.Equal(Utils.FormartGoldNum(6000UL), Label(GameWorld.Screen(EN_UI_TYPE.MAINVIEW).transform, "Top/money/num"));
            Assert.Equal(20UL, Singleton<GameMgr>.Instance().Self.Diamond);
            Assert.Equal(2, Singleton<Bag>.Instance().GetItemNum(3101));
            // only the notices without attachment are left; claiming all again has nothing to claim
            Assert.Equal(2, Cards());
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "BottomFrame/onkeyGet"));
            // No pump is needed: with nothing to claim, the game answers at once.
            Assert.Equal("没有可操作的邮件", GameWorld.PopText());
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void DeletingRemovesOneMailOrAllClaimedOnesAndWithNoneLeftTheGameSaysSo()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            OpenMailbox(servers, "mail02");
            // a mail without attachment: its button deletes it
            Click(Grid().Find("3"));
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILTEXTVIEW, "GetButton"));
            Assert.True(GameWorld.Pump(() => Cards() == 3));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIEMAILTEXTVIEW));

            // Deleting all removes only mails without an attachment, so the other notice goes and
            // 2 cards are left.
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "BottomFrame/onkeyDelete"));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "删除邮件成功"));
            Assert.Equal(2, Cards());
            // the two left carry attachments: nothing to delete
            Click(GameWorld.Child(EN_UI_TYPE.UIEMAILVIEW, "BottomFrame/onkeyDelete"));
            Assert.Equal("没有可操作的邮件", GameWorld.PopText());

            // the server deleted the same ones: fetched again, the two with attachments are left
            Singleton<EmailMgr>.Instance().RequestEmailData();
            Assert.True(GameWorld.Pump(() => Singleton<EmailMgr>.Instance().Count == 2));
            Assert.True(Singleton<EmailMgr>.Instance().Check(1) && Singleton<EmailMgr>.Instance().Check(2));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
