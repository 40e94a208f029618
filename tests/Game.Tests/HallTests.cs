/*
 * Exercises the main hall scene against game servers started inside each test and disposed by its
 * using block. InHall starts the servers, sets their PlayerDays, boots the world and enters the
 * hall under a new account. The arrival tests use the days value to step past the new player's
 * gifts, as their comments say. Unlike the guild tests' helper, Click here does not step the
 * engine, so tests pump, step or run seconds wherever a reaction needs frames. Several tests set
 * shared statics (UIMainScene fields, SetMgr toggles, Engine.PersistentDataPath), and the marquee
 * test puts its toggle back at the end.
 */
using System;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The hall (MainMenu) from the start, against the servers' stand-in: arrival pops, counters and guide arrows,
// room kinds, room list and quick start, mini-game select, settings and help, announcements, activity banners,
// the marquee and the maintenance countdown.
public class HallTests
{
    /// <summary>
    /// A days value of 0 leaves the account as a brand-new player.
    /// </summary>
    static Servers.GameServers InHall(string account, int days = 0)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerDays = days;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        return servers;
    }

    static void Click(EN_UI_TYPE screen, string path)
    {
        UICamera.Click(GameWorld.Child(screen, path).gameObject);
    }

    static string Label(EN_UI_TYPE screen, string path)
    {
        return GameWorld.Child(screen, path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void ALockedRoomKindPopsItsLevel_TheRegularKindOpensTheServersRoomList()
    {
        using (InHall("kindplayer"))
        {
            // The kind is recorded before the click so the test can show a locked kind does not
            // switch the room kind.
            GameType before = Singleton<GameMgr>.Instance().RoomKindId;
            Assert.True(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1001/lock").gameObject.activeSelf);
            Click(EN_UI_TYPE.MAINVIEW, "Rooms/1001");
            // The lock pop names level 8 for room kind 1001.
            Assert.Equal(string.Format(Localization.Get("UNLOCK_LEVEL_1"), 8), GameWorld.PopText());
            // Half a second gives any delayed switch time to happen before the kind is compared.
            Engine.RunSeconds(0.5f);
            Assert.Equal(before, Singleton<GameMgr>.Instance().RoomKindId);

            Assert.False(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1003/lock").gameObject.activeSelf);
            Click(EN_UI_TYPE.MAINVIEW, "Rooms/1003");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST) != null));
            // One more step after the list screen appears, before its rooms are read.
            Engine.Step();
            Assert.Equal(3, Singleton<RoomMgr>.Instance().RegularRoomList.Count);
            Assert.Equal("新手渔场", Label(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1010/RoomInfo/RoomName"));
            // Room 1020's lower gold limit shown in the gold number format.
            Assert.Equal(Utils.FormartGoldNum(100000), Label(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1020/RoomInfo/limitRange"));
            Assert.True(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/TurnBack").gameObject.activeSelf);

            // back: the list closes and the hall's own view returns
            Click(EN_UI_TYPE.MAINVIEW, "Top/TurnBack");
            // The list closes within the click itself, with no pumping.
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST));
            Assert.True(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "OnMainView").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ARoomAboveThePlayersGoldPopsTheLimit_QuickStartAsksToEnterTheBestRoomThePlayerMeets()
    {
        using (InHall("quickplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Rooms/1003");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST) != null));
            Engine.Step();
            Click(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1030");
            // Room 1030's limit of 1 000 000 gold is above the new player's gold, so the tap only
            // pops the limit.
            Assert.Equal(Localization.Get("TEXT_UTILSLIMIT_04") + Utils.FormartGoldNum(1000000), GameWorld.PopText());

            // the new player's 1000 gold meets only the first room's limits
            Click(EN_UI_TYPE.REGULARROOMLIST, "Tween/quickStart");
            // Quick start enters a room, and the test waits until the game's room id is 1010.
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().RoomId == 1010));

            // level 5 and 200 000 gold meet the middle room's, not the top one's
            Player self = Singleton<GameMgr>.Instance().Self;
            self.Level = 5;
            self.Money = 200000;
            // GetQuickStartRoom is called directly with the changed level and gold, without
            // entering a room.
            Assert.Equal(1020, Singleton<RoomMgr>.Instance().GetQuickStartRoom());
        }
    }

    [Fact]
    public void TheMusicAndSoundSwitchesAreSavedAndReadAgainAfterARestart_AboutShowsTheVersion()
    {
        using (InHall("setplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Top/Setting");
            // The about page shows the client's version string.
            Assert.Equal("V2.0.19", Label(EN_UI_TYPE.SETTING, "Frame/versionNum"));
            Assert.Equal("客服电话：400-000-0000", Label(EN_UI_TYPE.SETTING, "Help/Contact/BaseContact"));
            Assert.True(GameWorld.Child(EN_UI_TYPE.SETTING, "Set/music/ON_OFF").GetComponent<UIToggle>().value);
            Click(EN_UI_TYPE.SETTING, "Set/music/ON_OFF/Thumb");
            Click(EN_UI_TYPE.SETTING, "Set/sound/ON_OFF/Thumb");
            // 0.3 seconds lets the toggles' tweens and callbacks finish before their values are
            // read.
            Engine.RunSeconds(0.3f);
            Assert.False(GameWorld.Child(EN_UI_TYPE.SETTING, "Set/music/ON_OFF").GetComponent<UIToggle>().value);
            Assert.False(MusicMngr.Instance().isPlayingBGM);

            // a restart reads the saved settings again
            Engine.PersistentDataPath = Engine.PersistentDataPath;
            // Music and sound read back off after the clicks. The marquee toggle, untouched in
            // this test, reads on.
            Assert.False(Singleton<SetMgr>.Instance().LoadFormDB(Toggle.Music, true));
            Assert.False(Singleton<SetMgr>.Instance().LoadFormDB(Toggle.Sound, true));
            Assert.True(Singleton<SetMgr>.Instance().LoadFormDB(Toggle.pmd, true));
        }
    }

    [Fact]
    public void AGiftCodeIsRedeemedOnceForGold_AnEmptyOneIsRefused()
    {
        using (InHall("codeplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Top/Setting");
            Click(EN_UI_TYPE.SETTING, "Help/ButtonGrid/CDKey");
            Click(EN_UI_TYPE.SETTING, "Help/Pops/CDKeyInputPanel/CDkey/Exchange");
            // An empty code is refused in the same click, before any request.
            Assert.Equal(Localization.Get("cdkey_noExist"), GameWorld.PopText());

            GameWorld.Child(EN_UI_TYPE.SETTING, "Help/Pops/CDKeyInputPanel/CDkey/CDkey").GetComponent<UIInput>().value = "fish2024";
            Click(EN_UI_TYPE.SETTING, "Help/Pops/CDKeyInputPanel/CDkey/Exchange");
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("cdkey_0")));
            // The hall's gold label shows 6000 after the redeem, starting from the new player's
            // 1000.
            Assert.True(GameWorld.Pump(() => Label(EN_UI_TYPE.MAINVIEW, "Top/money/num") == Utils.FormartGoldNum(6000UL)));
            // Half a second passes before reusing the same code, which then pops the already-used
            // answer.
            Engine.RunSeconds(0.5f);
            Click(EN_UI_TYPE.SETTING, "Help/Pops/CDKeyInputPanel/CDkey/Exchange");
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("cdkey_2")));
        }
    }

    [Fact]
    public void FeedbackIsSentAndTheViewCloses_EmptyFeedbackIsRefused()
    {
        using (InHall("bugplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Top/Setting");
            Click(EN_UI_TYPE.SETTING, "Help/ButtonGrid/UserFeedback");
            Click(EN_UI_TYPE.UIUSERFEEDBACK, "m_tfCommit");
            Assert.Equal(Localization.Get("CommitBugTip-1"), GameWorld.PopText());

            GameWorld.Child(EN_UI_TYPE.UIUSERFEEDBACK, "m_iptContent").GetComponent<UIInput>().value = "炮台太少了";
            // One step lets the character counter update after the input is set.
            Engine.Step();
            // The five characters typed give the count of 5 in the counter text.
            Assert.Equal(string.Format(Localization.Get("TEXT_UISET_BUG_WORD"), 5), Label(EN_UI_TYPE.UIUSERFEEDBACK, "m_labTotalChar"));
            Click(EN_UI_TYPE.UIUSERFEEDBACK, "m_tfCommit");
            // The view closes on the click. The server's thank-you pop is then pumped for.
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIUSERFEEDBACK));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("CommitBugTip0")));
        }
    }

    [Fact]
    public void LogOutAndQuitAskFirst_ConfirmingGoesBackToTheLoginScreen_ThenQuits()
    {
        // past the tomorrow gift's days: while it waits, logging out shows it first
        using (InHall("byeplayer", 3))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Top/Setting");
            Click(EN_UI_TYPE.SETTING, "Help/Logout");
            // In this test the first pop on logging out is the logout question.
            Assert.Equal(Localization.Get("TEXT_LOGOUT"), Label(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
            // Logging out clears the player, and the login scene and screen return.
            Assert.Null(Singleton<GameMgr>.Instance().Self);

            // the back key on the login screen asks to quit the game, once
            Engine.PressKey(KeyCode.Escape);
            // A step between the presses lets the first one's pop come up before the second press.
            Engine.Step();
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Assert.Equal(Localization.Get("TEXT_LEAVE_GAME"), Label(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            // Confirming the quit pop asks the engine to quit.
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the hall again, as the game enters it after a login (UIMainScene with nothing to come back to)
    static void ArriveAgain()
    {
        // Loading Login and then MainMenu makes the hall scene start over as if after a login. The
        // half second at the end lets the arrival pops start.
        MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow("Login");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login"));
        MonoSingleton<SceneLoadManager>.Instance().LoadSceneRightNow("MainMenu");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null));
        Engine.RunSeconds(0.5f);
    }

    [Fact]
    public void ANewPlayerGetsTheNoviceGift_ALaterArrivalQueuesAnnouncementThenActivityBannersThenTheDailySign()
    {
        // past the new player's wheel days: the day's reward is the daily sign
        using (InHall("arriveplayer", 8))
        {
            // The first arrival of a new account opens the novice gift, and no announcement.
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UINOVICEAWARD));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.ANNOUNCEMENT));

            // The player gains some experience before arriving again; that arrival shows no novice
            // gift.
            Singleton<GameMgr>.Instance().Self.Exp = 10;
            ArriveAgain();
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UINOVICEAWARD));
            Transform scroll = GameWorld.Child(EN_UI_TYPE.ANNOUNCEMENT, "Scroll");
            Assert.Equal("欢迎", scroll.GetChild(0).GetComponent<UILabel>().text);
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIACTIVITYSHOW));

            // Closing the announcement brings the activity banners, and the daily sign waits
            // behind them.
            Click(EN_UI_TYPE.ANNOUNCEMENT, "SureBtn");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIACTIVITYSHOW) != null));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.DAILYSIGNTASK));
            // Part 7 of the banners view is clicked to move on, after which the daily sign opens.
            UICamera.Click(GameWorld.Screen(EN_UI_TYPE.UIACTIVITYSHOW).GetComponent<UIPart>().Get(7).gameObject);
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.DAILYSIGNTASK));
        }
    }

    [Fact]
    public void BackFromARegularRoomTheListOpensAgain_AfterBeingPutOutTheReasonPops()
    {
        using (InHall("backplayer"))
        {
            UIMainScene.IsNovice = false;
            // Arriving as if back from a regular room reopens its list, and BackFromAnotherGame is
            // reset to Room_Max.
            UIMainScene.BackFromAnotherGame = GameType.Regular_Room;
            ArriveAgain();
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST) != null));
            Assert.Equal(GameType.Room_Max, UIMainScene.BackFromAnotherGame);

            UIMainScene.BackFromAnotherGame = GameType.Room_ForceQuit;
            // Arriving after a forced quit pops the reason for the given quit type, and the player
            // is no longer marked as playing.
            UIMainScene.ForceQuitType = QuitRoomType.INVITEROOM_KICKBYROOMOWNER;
            ArriveAgain();
            Assert.Equal(Localization.Get("TEXT_INVITEROOM_KICKBYROOMOWNER"), Label(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Assert.False(Singleton<GameMgr>.Instance().IsPlaying);
        }
    }

    [Fact]
    public void TheActivityBannersShowEachDownloadedPicture_GoOnTheRechargeBannerOpensTheShop()
    {
        using (InHall("bannerplayer"))
        {
            UIPart show = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIACTIVITYSHOW).GetComponent<UIPart>();
            // Part 2 holds one child per downloaded picture, and two arrive.
            Assert.True(GameWorld.Pump(() => show.Get(2).childCount == 2));
            Transform recharge = show.Get(2).Find("CHONGZHI");
            // Centering on the recharge banner changes the text of part 8 to that banner's.
            show.Get<UICenterOnChild>(2).CenterOn(recharge);
            Assert.Equal(Localization.Get("TEXT_ACTIVITYSHOW_04"), show.Get<UILabel>(8).text);

            // Part 4's tap hides the banners view and opens the shop.
            UICamera.Click(show.Get(4).gameObject);
            Assert.False(show.gameObject.activeSelf);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.RECHARGEVIEW) != null));
        }
    }

    [Fact]
    public void TheMarqueeLoopsTheHallMessages_WorldChatComesAsDanmakuOrAsABarByTheDanmakuSwitch()
    {
        using (InHall("pmdplayer"))
        {
            Transform pmd = GameWorld.Screen(EN_UI_TYPE.PAOMADENG).transform;
            Assert.True(pmd.Find("Bg").gameObject.activeSelf);
            Assert.Equal("欢迎来到捕鱼，祝您游戏愉快！", pmd.Find("Bg/Label/Label").GetComponent<UILabel>().text);
            // no maintenance is planned: no countdown runs
            Assert.False(Clock.CheckClock(EN_CLOCK_TYPE.MaintainTime));

            JsonObject chat = new JsonObject();
            chat["worldChat"] = "大家好";
            Utils.Notify(UIGameMsgType.UINotify_PaoMaDengMsg, chat);
            // World chat goes into the pool's last label while the marquee toggle is on, and the
            // chat bar stays hidden.
            Transform pool = GameObject.Find("PaoMaDengPool").transform;
            Assert.Equal("大家好", pool.GetChild(pool.childCount - 1).GetComponent<UILabel>().text);
            Assert.False(pmd.Find("WorlChatBg").gameObject.activeSelf);

            // With the toggle off, the same chat shows in the bar instead.
            Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.pmd, false);
            chat["worldChat"] = "再见";
            Utils.Notify(UIGameMsgType.UINotify_PaoMaDengMsg, chat);
            Assert.Equal("再见", pmd.Find("WorlChatBg/Label/Label").GetComponent<UILabel>().text);
            Assert.True(pmd.Find("WorlChatBg").gameObject.activeSelf);
            // SetMgr keeps the saved toggle, so it is turned back on for the tests that come
            // after.
            Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.pmd, true);
        }
    }

    [Fact]
    public void APlannedMaintenanceScrollsItsMinutes_TappingItShowsTheCountdown()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            // The 5 is the minutes the ticker names below. The countdown's range of 240 to 300
            // seconds falls within them.
            servers.Maintain(30, 5);
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("fixplayer"));
            Transform ticker = GameWorld.Child(EN_UI_TYPE.PAOMADENG, "MaintainBg/Label/Label");
            Assert.True(GameWorld.Pump(() => ticker.gameObject.activeInHierarchy && ticker.GetComponent<UILabel>().text == string.Format(Localization.Get("TEXT_PMD_SP"), 5)));

            UICamera.Click(ticker.gameObject);
            // 1.1 seconds lets the countdown tick at least once before the view is compared with
            // the clock.
            Engine.RunSeconds(1.1f);
            Clock clock = Clock.GetClock(EN_CLOCK_TYPE.MaintainTime);
            Assert.Equal(Utils.FomatTime(clock.leftSecond), Label(EN_UI_TYPE.UIMAINTAINTIME, "m_CounhtDown"));
            Assert.InRange(clock.leftSecond, 240, 300);
            Click(EN_UI_TYPE.UIMAINTAINTIME, "m_SureButton");
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIMAINTAINTIME));
        }
    }

    [Fact]
    public void TheMiniGameSelectAsksForGoldForWaterMargin_EntersPopThreeSecondsLater_TheComingOneSaysSo()
    {
        using (InHall("miniplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Bottom/SelectGame");
            Click(EN_UI_TYPE.UISELECTGAMES, "Grid/Game3");
            // The coming game pops its wait text and opens nothing.
            Assert.Equal(Localization.Get("TEXT_SELECTGAME_WAIT"), GameWorld.PopText());
            Click(EN_UI_TYPE.UISELECTGAMES, "Grid/Game2");
            Click(EN_UI_TYPE.UISELECTGAMES, "Grid/Game1");
            // Game1 first pops the gold it needs, 100 000, on the one-button pop.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ONEBUTTONPOP) != null));
            Assert.Equal(string.Format(Localization.Get("TEXT_CHECK_ENTER_MAJOR_GOLD"), 100000), Label(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Engine.RunSeconds(1f);
            // One second after the pop the room kind has still not switched to Pop_Room.
            Assert.NotEqual(GameType.Pop_Room, Singleton<GameMgr>.Instance().RoomKindId);

            // Adding 2.1 seconds brings the total past three seconds, and the next tap enters
            // Pop_Room.
            Engine.RunSeconds(2.1f);
            Click(EN_UI_TYPE.UISELECTGAMES, "Grid/Game1");
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().RoomKindId == GameType.Pop_Room));
        }
    }

    [Fact]
    public void TheHallsGuideArrowPointsANewPlayerAtTheGuild()
    {
        using (InHall("guideplayer"))
        {
            // The arrow may come up after other arrival pops, so the test pumps until it shows the
            // guild tip.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIGUIDEARROW) != null && Label(EN_UI_TYPE.UIGUIDEARROW, "Info/Label") == Localization.Get("RANDOM_GUIDE_TIP_OPEN_GUILD")));
        }
    }

    [Fact]
    public void ReachingLevelFiveInARegularRoomPointsAtThePuzzle_LevelSixSuggestsThePrizeMatch_GoingLeavesTheRoomForItsList()
    {
        using (InHall("sixplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Bottom/QuickStart");
            // Quick start from the hall moves to the FishGame scene with the regular room's
            // screen.
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.REGULARROOM) != null));
            Singleton<GameMgr>.Instance().Self.Level = 5;
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIGUIDEARROW) != null && Label(EN_UI_TYPE.UIGUIDEARROW, "Info/Label") == "拼图已解锁，集齐碎片领取奖励"));
            // A tap on the level-up box closes it before the next level is set.
            UICamera.Click(GameWorld.Screen(EN_UI_TYPE.UPGRADEBOX).gameObject);
            Singleton<GameMgr>.Instance().Self.Level = 6;
            // the level-up pop first, the suggestion after it
            Engine.RunSeconds(0.5f);
            // The level-six box is closed the same way, after which the unlock pop suggests the
            // prize match.
            UICamera.Click(GameWorld.Screen(EN_UI_TYPE.UPGRADEBOX).gameObject);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIROOMUNLOCKPOP) != null));
            Assert.Equal(Localization.Get("REMIND_GUIDE001"), Label(EN_UI_TYPE.UIROOMUNLOCKPOP, "TweenRoot/TipMsg"));

            Click(EN_UI_TYPE.UIROOMUNLOCKPOP, "TweenRoot/Ensure");
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null));
            Assert.False(Singleton<GameMgr>.Instance().IsPlaying);
            // the hall asks for the prize match's rooms: their list, or word that none is open
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.AWARDSELECTROOM) != null || GameWorld.PopText() == Localization.Get("MATCH_NOT_OPEN")));
            Assert.Equal(GameType.Room_Max, UIMainScene.BackFromAnotherGame);
        }
    }

    [Fact]
    public void TheHallsShareAndExchangeButtonsOpenTheShareViewAndTheExchangePage_TheTipsShowOneAtATime()
    {
        using (InHall("tipplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Left/ShareView");
            // The share view lists two targets.
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.SHAREVIEW) != null && GameWorld.Child(EN_UI_TYPE.SHAREVIEW, "Scroll View/Grid").childCount == 2));
            Assert.Equal("微信好友", GameWorld.Child(EN_UI_TYPE.SHAREVIEW, "Scroll View/Grid").GetChild(0).Find("Name").GetComponent<UILabel>().text);

            Click(EN_UI_TYPE.MAINVIEW, "Left/Exchange");
            Assert.True(GameWorld.Pump(() => GameObject.Find("webview") != null && GameObject.Find("webview").GetComponent<UniWebView>().url != null));
            // The exchange page's address is the configured exchange site with a token query.
            Assert.StartsWith(Define.EXCHANGE_WEB + "/exchange?token=", GameObject.Find("webview").GetComponent<UniWebView>().url);

            // the tips come in turn, one at a time
            Transform tips = GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Tips");
            // Joins the names of the active tips, so one shown tip reads as its digit and none
            // reads as empty.
            Func<string> shown = () => (tips.Find("1").gameObject.activeSelf ? "1" : "") + (tips.Find("2").gameObject.activeSelf ? "2" : "") + (tips.Find("3").gameObject.activeSelf ? "3" : "");
            Assert.True(GameWorld.Pump(() => shown() != ""));
            string first = shown();
            Assert.True(GameWorld.Pump(() => shown() != first));
            Assert.Equal("", shown());
            Assert.True(GameWorld.Pump(() => shown() != ""));
            // After a gap with no tip, the next one in the cycle shows: with "3" first, 3 % 3 + 1
            // gives "1"; with "1" first it gives "2".
            Assert.Equal((int.Parse(first) % 3 + 1).ToString(), shown());
        }
    }
}
