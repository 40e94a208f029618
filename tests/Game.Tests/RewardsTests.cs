/*
 * Runs the reward screens end to end: every test starts a fresh servers object, boots the game
 * world on it and enters the hall as a new account. It then presses screen children by their paths
 * and checks the pop text, the award pop's counts and the player's fields. Click runs one engine
 * step after each click, and replies that take longer are waited for with GameWorld.Pump. Awarded
 * waits for the award pop, reads it and closes it, so a paying click is followed by Awarded to
 * clear the screen stack. The two room tests enter through EnterRoom, and the lottery test leaves
 * its room at the end.
 */
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The daily rewards and free gifts: a registered player takes them from the hall's buttons, against the servers'
// stand-in, whose new players count as registered the given days before today.
public class RewardsTests
{
    /// <summary>
    /// PlayerDays is set before the account enters the hall, so the new player already carries
    /// those days. The servers are returned so that the caller's using disposes them when the test
    /// ends.
    /// </summary>
    static Servers.GameServers Hall(string account, int days)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerDays = days;
        GameWorld.Boot(servers);
        // A failed entry stops the test here rather than at a later lookup of a hall child.
        Assert.True(GameWorld.EnterHall(account));
        return servers;
    }

    /// <summary>
    /// The single engine step lets that frame's reaction to the click run before the caller checks
    /// the screens.
    /// </summary>
    static void Click(EN_UI_TYPE type, string path)
    {
        UICamera.Click(GameWorld.Child(type, path).gameObject);
        Engine.Step();
    }

    static string Text(EN_UI_TYPE type, string path)
    {
        // Returns the label's text as shown, colour tags included, as the lottery test's slider
        // label shows.
        return GameWorld.Child(type, path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Read afresh on each access, so it follows a logout and a new login, as in the invite test.
    /// </summary>
    static Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    // the award pop: its items' counts
    static string[] Awarded()
    {
        // Pump runs frames until the pop exists; a false result fails the test here.
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
        Transform items = GameWorld.Child(EN_UI_TYPE.GETITEMANI, "Award/Items");
        // One count per child of Award/Items, in child order, so tests compare the array with the
        // awards in that order; each child needs a Num label.
        string[] counts = new string[items.childCount];
        for (int i = 0; i < counts.Length; i++) counts[i] = items.GetChild(i).Find("Num").GetComponent<UILabel>().text;
        // Closing the pop puts the screen below back in front for the next click, and keeps a
        // later Awarded from reading this pop again.
        Click(EN_UI_TYPE.GETITEMANI, "SureBtn");
        return counts;
    }

    [Fact]
    public void DailySignIn_TodaysCardPaysOnce_AndItsActivityWithTheLoginMissionsOpensTheFirstBox()
    {
        using (Hall("signer01", 8))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Left/DailySign");
            // Before any sign-in the first box is refused for lack of activity points.
            Click(EN_UI_TYPE.DAILYSIGNTASK, "BoxGrid/1/Icon");
            Assert.Equal(Localization.Get("TEXT_NO_ENOUGHT_ACTIVE_POINT"), GameWorld.PopText());

            // Today's card pays 2000 and 10; money then reads 3000, so the player had 1000 before
            // signing.
            Click(EN_UI_TYPE.DAILYSIGNTASK, "SignGrid/Sign(Clone)");
            Assert.Equal(new[] { "2000", "10" }, Awarded());
            Assert.Equal(3000UL, Self.Money);
            // A second click on the same card pays nothing and shows the already-signed text.
            Click(EN_UI_TYPE.DAILYSIGNTASK, "SignGrid/Sign(Clone)");
            Assert.Equal(Localization.Get("TEXT_GETDAILY"), GameWorld.PopText());

            // the login mission's activity makes 20: the first box opens, the second is next
            Click(EN_UI_TYPE.MAINVIEW, "Bottom/Mission");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.MISSION) != null));
            // Claiming the login mission in the second tab pays an award, which is cleared without
            // checks, and brings the activity points the box needs.
            Click(EN_UI_TYPE.MISSION, "Typepanels/2/List/Grid/2_21001/OnClick");
            Awarded();
            Click(EN_UI_TYPE.DAILYSIGNTASK, "BoxGrid/1/Icon");
            // The box's gold is random, so only its range of 3000 to 10000 is checked; the first
            // count is the gold.
            int gold = int.Parse(Awarded()[0]);
            Assert.InRange(gold, 3000, 10000);
            // After the first box BoxRewardId moves on to 2, item 1301 stays at zero and the box
            // icon's sprite changes.
            Assert.Equal(2, Self.BoxRewardId);
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(1301));
            Assert.Equal("img_dl_bx03", GameWorld.Child(EN_UI_TYPE.DAILYSIGNTASK, "BoxGrid/1/Icon").GetComponent<UISprite>().spriteName);
            // Empty here means no frame of the whole flow raised an exception that the engine
            // recorded.
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void NewPlayersWheel_OneSpinADayPaysAnAwardOfTodaysTable()
    {
        using (Hall("spinner01", 0))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Left/TurnTable");
            // A new player has one spin today, and the table's first award reads 1000.
            Assert.Equal("1", Text(EN_UI_TYPE.UITURNTABLE, "Today/Times"));
            Assert.Equal("1000", Text(EN_UI_TYPE.UITURNTABLE, "Today/Table/Awards/0/Item/Num"));
            Click(EN_UI_TYPE.UITURNTABLE, "Today/Center");
            string[] award = Awarded();
            // The spin's result is random, so its first count is only checked against today's
            // table counts.
            Assert.Contains(award[0], new[] { "1000", "3000", "5", "1", "50" });
            Assert.Equal("0", Text(EN_UI_TYPE.UITURNTABLE, "Today/Times"));
            Assert.Equal(2, Self.UserPanTimes);

            // Pressing the center again with no spins left gives the refusal text instead of an
            // award.
            Click(EN_UI_TYPE.UITURNTABLE, "TodayButton");
            Click(EN_UI_TYPE.UITURNTABLE, "Today/Center");
            Assert.Equal(Localization.Get("TEXT_TURNTABLE_012"), GameWorld.PopText());
        }
    }

    [Fact]
    public void TomorrowGift_OnTheSecondDayIsTakenOnce_AndItsButtonGoes()
    {
        using (Hall("tomorrow01", 1))
        {
            // On the second day the gift's button shows in the hall.
            Assert.True(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Tomorrow").gameObject.activeSelf);
            Click(EN_UI_TYPE.MAINVIEW, "Left/Tomorrow");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UITOMORROW) != null));
            Assert.Equal(string.Format(Localization.Get("TEXT_UITOMMROW_05"), 5), Text(EN_UI_TYPE.UITOMORROW, "Tips"));
            Click(EN_UI_TYPE.UITOMORROW, "Buttons/Single");
            // The 20000 award on top of the 1000 start gold makes 21000.
            Assert.Equal(new[] { "20000", "2", "5" }, Awarded());
            Assert.Equal(21000UL, Self.Money);
            Assert.False(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/Tomorrow").gameObject.activeSelf);
        }
    }

    [Fact]
    public void LuckyPackets_TheCurrentRoundsPacketOpensOnce()
    {
        using (Hall("packets01", 0))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Left/LuckyPacket");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.LUCKYPACKET) != null));
            // The loop keeps overwriting, so open ends as the last packet with status Gain; if
            // none has it, open stays null and the path lookup below throws.
            LuckyPacket open = null;
            foreach (LuckyPacket packet in Singleton<LuckyPaketMgr>.Instance().Data.Values)
            {
                if (packet.Status == PacketStatus.Gain) open = packet;
            }
            Assert.True(Singleton<LuckyPaketMgr>.Instance().HasPacket);
            // the packets fan out one after another
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.LUCKYPACKET, "Packets/" + open.Id).gameObject.activeSelf));
            Click(EN_UI_TYPE.LUCKYPACKET, "Packets/" + open.Id + "/Units");
            Awarded();
            // A packet pays gold or diamonds, so either gold above the start 1000 or any diamond
            // passes.
            Assert.True(Self.Money > 1000UL || Self.Diamond > 0UL);
            // Opening the packet marks it Gained, closes the packets screen and leaves none to
            // take.
            Assert.Equal(PacketStatus.Gained, open.Status);
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.LUCKYPACKET));
            Assert.False(Singleton<LuckyPaketMgr>.Instance().HasPacket);
        }
    }

    [Fact]
    public void NoviceGift_ShowsOnTheFirstArrival_AndQuickStartShowsTheVouchers()
    {
        using (Hall("novice01", 0))
        {
            // The novice gift shows by itself on a new player's first arrival, with no click; its
            // voucher label is formatted with 10 and 1.
            Assert.Equal(string.Format(Localization.Get("TEXT_NOVICEAWARD_003"), 10, 1), Text(EN_UI_TYPE.UINOVICEAWARD, "m_voucherNumLabel"));
            // gold, locks, rage, the first cannon and the vouchers
            string[] cells = new string[5];
            for (int i = 0; i < cells.Length; i++) cells[i] = Text(EN_UI_TYPE.UINOVICEAWARD, "m_awardGrid/Item" + i + "/Num");
            Assert.Equal(new[] { "1000", "5", "5", "1", "10" }, cells);
            // Quick start closes the gift and opens the voucher pop, whose info is formatted with
            // the same 10 vouchers.
            Click(EN_UI_TYPE.UINOVICEAWARD, "m_quickStart");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIVOUCHERPOP) != null));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UINOVICEAWARD));
            Assert.Equal(string.Format(Localization.Get("TEXT_VOUCHERPOP_005"), 10), Text(EN_UI_TYPE.UIVOUCHERPOP, "m_SpecialInfo"));
        }
    }

    [Fact]
    public void InviteCode_AnotherPlayersCodePaysTheRecommendAwardOnce_AWrongOrEmptyOneIsRefused()
    {
        using (Hall("inviter01", 3))
        {
            // The first account's Uid serves as its invite code, so it is kept before that account
            // logs out.
            int inviter = Self.Uid;
            Click(EN_UI_TYPE.MAINVIEW, "Top/Setting");
            Click(EN_UI_TYPE.SETTING, "Help/Logout");
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            // A second new account enters the hall, and Self now returns this player.
            Assert.True(GameWorld.EnterHall("invitee01"));

            Click(EN_UI_TYPE.MAINVIEW, "Left/Share");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.INVITEFRIENDS) != null));
            Click(EN_UI_TYPE.INVITEFRIENDS, "Btn/ThanktoInviterBtn");
            // An empty code is refused at once, within the click's step.
            Assert.Equal(Localization.Get("Tip_InviteCode_Null"), GameWorld.PopText());
            GameWorld.Child(EN_UI_TYPE.INVITEFRIENDS, "InputCode").GetComponent<UIInput>().value = "1";
            Click(EN_UI_TYPE.INVITEFRIENDS, "Btn/ThanktoInviterBtn");
            // A code of "1" is refused only after more frames, hence Pump; its text is matched as
            // a literal string, not a localization key.
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "邀请码无效"));

            GameWorld.Child(EN_UI_TYPE.INVITEFRIENDS, "InputCode").GetComponent<UIInput>().value = inviter.ToString();
            Click(EN_UI_TYPE.INVITEFRIENDS, "Btn/ThanktoInviterBtn");
            // The 20000 award on top of the 1000 start gold makes 21000, and isGainRecommedAward
            // turns 1.
            Assert.Equal(new[] { "20000", "20" }, Awarded());
            Assert.Equal(21000UL, Self.Money);
            Assert.Equal(1, MonoSingleton<NetMgr>.Instance().GetInviteFriendsDetail.isGainRecommedAward);

            // the promotion-code panel takes the same kind of code, once a player
            Click(EN_UI_TYPE.MAINVIEW, "Left/Share");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.INVITEFRIENDS) != null));
            // The same code on the promotion panel is refused, since this player has already taken
            // the invite award.
            GameWorld.Child(EN_UI_TYPE.INVITEFRIENDS, "ADF/ADTarget/ADcode").GetComponent<UIInput>().value = inviter.ToString();
            Click(EN_UI_TYPE.INVITEFRIENDS, "ADF/ensure");
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "您已领取过邀请奖励"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    // a regular room from the hall's room kinds and list; the room's button bar shows
    static void EnterRoom()
    {
        // Room kind 1003 opens its list, and one more engine step runs before room 1010 is
        // clicked.
        Click(EN_UI_TYPE.MAINVIEW, "Rooms/1003");
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST) != null));
        Engine.Step();
        Click(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1010");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.HALLBUTTONS) != null));
    }

    [Fact]
    public void OnlineGift_InTheRoomItsFirstStageIsPaidOnceItsMinuteHasPassed()
    {
        using (Hall("online01", 0))
        {
            EnterRoom();
            // After 1.5 seconds the first stage's minute has not passed, so GetButton gives the
            // not-enough-time text.
            Engine.RunSeconds(1.5f);
            Click(EN_UI_TYPE.HALLBUTTONS, "Anchors/Box");
            Click(EN_UI_TYPE.ONLINEAWARD, "GetButton");
            Assert.Equal(Localization.Get("TIME_NOT_ENOUGRH"), GameWorld.PopText());

            // 61 more seconds take the time past the minute; the double-award screen's normal
            // button then takes the single 1000 award.
            Engine.RunSeconds(61f);
            Click(EN_UI_TYPE.ONLINEAWARD, "GetButton");
            Click(EN_UI_TYPE.ONLINEDOUBLEAWARD, "Container/NormalButton");
            Assert.Equal(new[] { "1000" }, Awarded());
            // Once the stage is paid GetOnLineReward reads 1 and the gift screen is closed.
            Assert.Equal(1, Self.GetOnLineReward);
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.ONLINEAWARD));
        }
    }

    [Fact]
    public void Lottery_FromTheRoomsBar_ADrawPaysOneAwardOfItsTableForTheFishCards()
    {
        using (Hall("lottery01", 0))
        {
            EnterRoom();
            // A new player in a room can draw at once.
            Assert.True(LotteryMgr.Instance().CanGet);

            Click(EN_UI_TYPE.HALLBUTTONS, "Anchors/LotteryBar/Button");
            // The slider shows 150 of the 100 needed, wrapped in colour tags.
            Assert.Equal("[00FF00]150/100[-]", Text(EN_UI_TYPE.UILOTTERY, "Frame/SliderLabel/Label"));
            // The draw asks for confirmation in a two-button pop, and Ensure starts it.
            Click(EN_UI_TYPE.UILOTTERY, "Frame/Button");
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.UILOTTERY, "Lottery/Button").gameObject.activeSelf));
            Click(EN_UI_TYPE.UILOTTERY, "Lottery/Button");
            // 3.5 seconds of frames run before a card is picked.
            Engine.RunSeconds(3.5f);
            Click(EN_UI_TYPE.UILOTTERY, "Lottery/Table/LotteryCard(Clone)");
            string[] award = Awarded();
            // The card pays one of its table's counts; exchange points then read 50 and the
            // lottery can't be drawn again.
            Assert.Contains(award[0], new[] { "5000", "1", "5" });
            Assert.Equal(50, Self.ExchangePoint);
            Assert.Equal(LotteryState.CanNotGet, LotteryMgr.Instance().m_State);
            // the room's leave, so that the next start finds no game going on
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
