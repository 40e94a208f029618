using System;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The guild from the hall button on: players signed in through Main against the servers' stand-in; a second
// player is the same client signed in again with another account.
public class GuildTests
{
    internal static Servers.GameServers Boot()
    {
        GameWorld.Start();
        UIPopBase.ClearAction();
        UIPopView.Count = 0;
        MonoSingleton<UIMgr>.Instance();
        Singleton<SensitiveWordMgr>.Instance().LoadWordFile(Resources.Load<TextAsset>("SensitiveWord").text);
        Engine.Step();
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        Define.WEB_SERVER_URL = "127.0.0.1:" + servers.HttpPort;
        return servers;
    }

    // the start as the host runs it, up to a new player in the hall, whose level on the client is the one given
    internal static Servers.GameServers Hall(string account, int level = 10)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        UIPopBase.ClearAction();
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        // the level-up pop plays out
        Singleton<GameMgr>.Instance().Self.Level = level;
        Engine.RunSeconds(3.5f);
        return servers;
    }

    static readonly System.Collections.Generic.HashSet<string> s_accounts = new System.Collections.Generic.HashSet<string>();

    // signs in, registering the account the first time; the player's level on the client is the one given
    internal static void SignIn(string name, int level = 10)
    {
        Main main = MonoSingleton<Main>.Instance();
        main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
        // what the logout leaves of the guild (the real logout goes back to the login scene)
        Singleton<GuildMgr>.Instance().IsGuildMember = false;
        if (s_accounts.Add(name))
            main.OnCTSNormalRegister(name, "secret1");
        else
            main.OnCTSLogin(name, "secret1", false);
        Wait(() => main.GameStatus == GameStatus.GameStatus_AccountLogined && Singleton<GameMgr>.Instance().Self != null && Singleton<GameMgr>.Instance().Self.NickName == name);
        Singleton<GameMgr>.Instance().Self.Level = level;
    }

    internal static void Wait(Func<bool> done)
    {
        Assert.True(GameWorld.Pump(done, 10000), "pop: " + GameWorld.PopText() + " exceptions: " + string.Join("\n", Engine.Exceptions));
    }

    internal static GameObject View(EN_UI_TYPE type)
    {
        GameObject go = MonoSingleton<UIMgr>.Instance().GetLoad(type);
        return go != null && go.activeInHierarchy ? go : null;
    }

    internal static void Click(EN_UI_TYPE type, string path)
    {
        UICamera.Click(View(type).transform.Find(path).gameObject);
        Engine.Step();
    }

    internal static string Text(EN_UI_TYPE type, string path)
    {
        return View(type).transform.Find(path).GetComponent<UILabel>().text;
    }

    // confirms the two-button pop that shows
    internal static void Confirm()
    {
        Wait(() => View(EN_UI_TYPE.TWOBUTTONPOPVIEW) != null);
        Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
    }

    internal static void WaitPop(string key)
    {
        Wait(() => GameWorld.PopText() == Localization.Get(key));
    }

    // the signed-in player founds a guild through GuildMgr, as the create page does
    internal static void Found(string name)
    {
        Singleton<GuildMgr>.Instance().CreateMine(new GuildInfo { Name = name, BadgeID = 2, MemberLevelLimit = 1 });
        Wait(() => Singleton<GuildMgr>.Instance().IsGuildMember);
    }

    // a player applies to the guild and its president takes the player in
    internal static void Join(string president, string member)
    {
        SignIn(member);
        Singleton<GuildMgr>.Instance().ApplyToJoin(new[] { 100001 });
        WaitPop("POPS_GUILD_OPERATE_SUCCESS");
        SignIn(president);
        Singleton<GuildMgr>.Instance().GetAgreeList(list => Singleton<GuildMgr>.Instance().ApplyHandle(list[0].GameID, true));
        Wait(() => GameWorld.PopText() == null);
    }

    // the card in a grid whose label at that path reads the text
    internal static Transform Card(EN_UI_TYPE type, string grid, string label, string text)
    {
        Transform parent = View(type).transform.Find(grid);
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform card = parent.GetChild(i);
            if (card.gameObject.activeSelf && card.Find(label).GetComponent<UILabel>().text == text) return card;
        }
        return null;
    }

    internal static void Tap(Transform target)
    {
        UICamera.Click(target.gameObject);
        Engine.Step();
    }

    [Fact]
    public void APlayerCreatesAGuildWithABadge_FromTheHallButton_AndArrivesInTheGuildHall()
    {
        using (Hall("founder1"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "m_tfGuildIcon");
            Wait(() => View(EN_UI_TYPE.UIGUILDENTRY) != null);

            Click(EN_UI_TYPE.UIGUILDENTRY, "m_tfCreate");
            Click(EN_UI_TYPE.UIGUILDENTRY, "m_pageCreate/m_tfBadgeChange");
            Click(EN_UI_TYPE.UIGUILDBADGE, "m_grid/3");
            Click(EN_UI_TYPE.UIGUILDBADGE, "m_tfConfirm");
            Assert.Equal("Badge_3", View(EN_UI_TYPE.UIGUILDENTRY).transform.Find("m_pageCreate/m_tfBadgeIcon").GetComponent<UISprite>().spriteName);
            View(EN_UI_TYPE.UIGUILDENTRY).transform.Find("m_pageCreate/m_inputName").GetComponent<UIInput>().value = "海之家";
            Click(EN_UI_TYPE.UIGUILDENTRY, "m_pageCreate/m_tfConfirm");
            Confirm();

            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Assert.Null(View(EN_UI_TYPE.UIGUILDENTRY));
            Assert.Equal("海之家", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labName"));
            Assert.Equal("100001", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labID"));
            Assert.Equal("founder1", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labPresidentName"));
            Assert.True(View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_btnSetting").gameObject.activeSelf);
            // the cost was paid in gold
            Assert.Equal(800UL, Singleton<GameMgr>.Instance().Self.Money);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AnotherPlayerFindsTheGuildInTheRecommendedListAndApplies_ThePresidentApproves()
    {
        using (Boot())
        {
            SignIn("founder2");
            Found("渔夫会");
            SignIn("seeker2", 1);
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildEntry, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDENTRY) != null && View(EN_UI_TYPE.UIGUILDENTRY).transform.Find("m_pageApply/m_grid").childCount == 1);
            Assert.Equal("渔夫会", Text(EN_UI_TYPE.UIGUILDENTRY, "m_pageApply/m_grid/0/m_labName"));
            Assert.Equal("founder2", Text(EN_UI_TYPE.UIGUILDENTRY, "m_pageApply/m_tfGuildInfo/m_labPresidentName"));
            Click(EN_UI_TYPE.UIGUILDENTRY, "m_pageApply/m_tfApplySingle");
            WaitPop("POPS_GUILD_OPERATE_SUCCESS");

            SignIn("founder2");
            Wait(() => Singleton<GuildMgr>.Instance().HaveNewApply);
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildMembers, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDMEMBERS) != null);
            Click(EN_UI_TYPE.UIGUILDMEMBERS, "m_btnAgreeList");
            Wait(() => View(EN_UI_TYPE.UIGUILDAGREELIST).transform.Find("m_grid").childCount > 0);
            Transform card = View(EN_UI_TYPE.UIGUILDAGREELIST).transform.Find("m_grid").GetChild(0);
            Assert.Equal("seeker2", card.Find("m_labNickname").GetComponent<UILabel>().text);
            UICamera.Click(card.Find("m_btnAgree").gameObject);
            WaitPop("POPS_GUILD_OPERATE_SUCCESS");
            Click(EN_UI_TYPE.UIGUILDAGREELIST, "m_btnClose");

            // back in the member list, the new member is there
            Wait(() => View(EN_UI_TYPE.UIGUILDMEMBERS).transform.Find("m_grid").childCount == 2);
            Assert.Equal("2/30", Text(EN_UI_TYPE.UIGUILDMEMBERS, "m_labMemberNumber"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ThePresidentNamesAnAdmin_KicksAMember_AndHandsThePresidencyToTheAdmin()
    {
        using (Boot())
        {
            SignIn("founder3");
            Found("三人行");
            Join("founder3", "helper3");
            Join("founder3", "idler3");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildMembers, true);
            Wait(() => Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "idler3") != null);

            Tap(Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "helper3"));
            Assert.True(View(EN_UI_TYPE.UIGUILDMEMBERS).transform.Find("m_tfPostChange/m_grid/m_btnPromote").gameObject.activeInHierarchy);
            Assert.False(View(EN_UI_TYPE.UIGUILDMEMBERS).transform.Find("m_tfPostChange/m_grid/m_btnTransfer").gameObject.activeSelf);
            Click(EN_UI_TYPE.UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnPromote");
            Confirm();
            Wait(() => Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "helper3").Find("m_tfAdmin").gameObject.activeSelf);

            Tap(Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "idler3"));
            Click(EN_UI_TYPE.UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnKickout");
            Confirm();
            Wait(() => Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "idler3") == null);
            Assert.Equal("2/30", Text(EN_UI_TYPE.UIGUILDMEMBERS, "m_labMemberNumber"));

            Tap(Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "helper3"));
            Click(EN_UI_TYPE.UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnTransfer");
            Confirm();
            Wait(() => Singleton<GuildMgr>.Instance().SelfMemberInfo.Post == GuildPost.Member);
            Wait(() => Card(EN_UI_TYPE.UIGUILDMEMBERS, "m_grid", "m_labNickName", "helper3").Find("m_tfPresident").gameObject.activeSelf);
            Assert.False(View(EN_UI_TYPE.UIGUILDMEMBERS).transform.Find("m_btnAgreeList").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheGuildMissionsPayTheSignInTask_ThenTheFirstBoxOpensWithTheWeeksContribution()
    {
        using (Boot())
        {
            SignIn("founder4");
            Found("任务会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnMission");
            Wait(() => View(EN_UI_TYPE.UIGUILDMISSION) != null);

            // coming to the guild signed in: that task is done, the catch and donate tasks are under way
            Assert.Equal("1 /1", Text(EN_UI_TYPE.UIGUILDMISSION, "m_missionGrid/1/m_labFinish"));
            Assert.True(View(EN_UI_TYPE.UIGUILDMISSION).transform.Find("m_missionGrid/1/m_tfButtonStatus2").gameObject.activeSelf);
            Assert.Equal("0 /200", Text(EN_UI_TYPE.UIGUILDMISSION, "m_missionGrid/2/m_labNotFinish"));
            Click(EN_UI_TYPE.UIGUILDMISSION, "m_missionGrid/1/m_tfMissionBtn");
            Wait(() => View(EN_UI_TYPE.GETITEMANI) != null && Text(EN_UI_TYPE.UIGUILDMISSION, "m_labWeekCBValue") == "10");
            Assert.True(View(EN_UI_TYPE.UIGUILDMISSION).transform.Find("m_missionGrid/1/m_tfButtonStatus3").gameObject.activeSelf);
            Assert.Equal(2800UL, Singleton<GameMgr>.Instance().Self.Money);

            // the first box (10) opens, the second (40) shows its awards
            Click(EN_UI_TYPE.UIGUILDMISSION, "m_boxGrid/0");
            Wait(() => View(EN_UI_TYPE.UIGUILDMISSION).transform.Find("m_boxGrid/0/m_tfboxStatus2").gameObject.activeSelf);
            Assert.Equal(50UL, Singleton<GameMgr>.Instance().Self.Diamond);
            Click(EN_UI_TYPE.UIGUILDMISSION, "m_boxGrid/0");
            WaitPop("POPS_GUILD_BOXGAINED");
            Click(EN_UI_TYPE.UIGUILDMISSION, "m_boxGrid/1");
            Assert.True(View(EN_UI_TYPE.UIGUILDMISSION).transform.Find("m_boxGrid/1/m_tfTip").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ThePresidentEditsTheSettingsAndRenamesTheGuildForDiamonds()
    {
        using (Boot())
        {
            SignIn("founder5");
            Found("旧名字");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnSetting");
            Click(EN_UI_TYPE.UIGUILDSETTING, "m_tfBadgeChange");
            Click(EN_UI_TYPE.UIGUILDBADGE, "m_grid/4");
            Click(EN_UI_TYPE.UIGUILDBADGE, "m_tfConfirm");
            Click(EN_UI_TYPE.UIGUILDSETTING, "m_tfLevelAdd");
            Assert.Equal("等级2", Text(EN_UI_TYPE.UIGUILDSETTING, "m_labLevel"));
            View(EN_UI_TYPE.UIGUILDSETTING).transform.Find("m_inputDeclaration").GetComponent<UIInput>().value = "一起捕鱼";
            Click(EN_UI_TYPE.UIGUILDSETTING, "m_tfConfirm");
            Wait(() => Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labDeclaration") == "一起捕鱼");
            Assert.Null(View(EN_UI_TYPE.UIGUILDSETTING));
            Assert.Equal("Badge_4", View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_tfGuildInfo/m_spBadge").GetComponent<UISprite>().spriteName);
            Assert.Equal("等级2", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labLevelLimit"));

            // renaming costs 50 diamonds: none yet, then the sign-in task's first box pays them
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnSetting");
            Click(EN_UI_TYPE.UIGUILDSETTING, "m_tfNameChange");
            View(EN_UI_TYPE.UIGUILDMODIFYNAME).transform.Find("m_oldName").GetComponent<UIInput>().value = "新名字";
            Click(EN_UI_TYPE.UIGUILDMODIFYNAME, "m_tfEnsure");
            Assert.Equal("钻石不足", GameWorld.PopText());
            Singleton<GuildMgr>.Instance().GetMissionAward(1, ok => Singleton<GuildMgr>.Instance().GetMissionBoxAward(0));
            Wait(() => Singleton<GameMgr>.Instance().Self.Diamond == 50);
            Click(EN_UI_TYPE.UIGUILDMODIFYNAME, "m_tfEnsure");
            Wait(() => Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labName") == "新名字");
            Assert.Null(View(EN_UI_TYPE.UIGUILDMODIFYNAME));
            Assert.Equal(0UL, Singleton<GameMgr>.Instance().Self.Diamond);
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the signed-in member donates (the smaller promotion) and claims the sign-in and donate tasks: 40 guild experience
    internal static void DoTasks()
    {
        GuildMgr guild = Singleton<GuildMgr>.Instance();
        guild.ExchangePromotion("1", () => guild.GetMissionAward(1, a => guild.GetMissionAward(3, b => guild.GetSelfInfo())));
        Wait(() => guild.SelfMemberInfo.Experience == 40);
    }

    [Fact]
    public void ThePresidentUpgradesTheGuildOnceItHasTheExperience()
    {
        using (Boot())
        {
            SignIn("founder6");
            Found("升级会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnUpgrade");
            Assert.Equal("0/40", Text(EN_UI_TYPE.UIGUILDUPGRADE, "m_percent"));
            Assert.Equal("成员上限40", Text(EN_UI_TYPE.UIGUILDUPGRADE, "m_labLimitNext"));
            Click(EN_UI_TYPE.UIGUILDUPGRADE, "m_confirm");
            Assert.Equal(Localization.Get("POPS_GUILD_UPGRADE_NOENOUGH"), GameWorld.PopText());

            DoTasks();
            Assert.Equal("40/40", Text(EN_UI_TYPE.UIGUILDUPGRADE, "m_percent"));
            Click(EN_UI_TYPE.UIGUILDUPGRADE, "m_confirm");
            Confirm();
            Wait(() => Text(EN_UI_TYPE.UIGUILDUPGRADE, "m_labLevelCurrent") == "Lv.2");
            Assert.Equal("Lv.2", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labLevel"));
            // 1000 gold less the guild (200), the promotion (200) and the upgrade (200), with the sign-in task's 2000
            Assert.Equal(2400UL, Singleton<GameMgr>.Instance().Self.Money);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ThePresidentPromotesTheGuildWithGold_AndItLeadsThePromotionRanking()
    {
        using (Boot())
        {
            SignIn("other7");
            Found("别的会");
            SignIn("founder7");
            Found("晋升会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnPromotion");
            Wait(() => View(EN_UI_TYPE.UIGUILDPROMOTION).transform.Find("m_grid").childCount == 2);
            Assert.Equal("2", Text(EN_UI_TYPE.UIGUILDPROMOTION, "m_labRanking"));
            Assert.Equal("500", Text(EN_UI_TYPE.UIGUILDPROMOTION, "m_labExchangeQuantity"));

            Click(EN_UI_TYPE.UIGUILDPROMOTION, "m_btnExchangeQuantity");
            Confirm();
            Wait(() => Text(EN_UI_TYPE.UIGUILDPROMOTION, "m_labRanking") == "1");
            Assert.Equal("300", Text(EN_UI_TYPE.UIGUILDPROMOTION, "m_labValue"));
            Assert.Equal("晋升会", Text(EN_UI_TYPE.UIGUILDPROMOTION, "m_grid/1/m_labName"));
            Assert.Equal(300UL, Singleton<GameMgr>.Instance().Self.Money);

            // a second one costs more gold than is left
            Click(EN_UI_TYPE.UIGUILDPROMOTION, "m_btnExchangeQuantity");
            Assert.Equal("金币不足", GameWorld.PopText());
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AMemberPoursRedPacketPiecesIntoTheGuildPool_AndLeadsItsRanking()
    {
        using (Boot())
        {
            SignIn("founder8");
            Found("红包会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnRedPacket");
            Click(EN_UI_TYPE.UIGUILDREDPACKET, "m_btnInjecte");
            Assert.Equal(Localization.Get("POPS_GUILD_REDPACKET_01"), GameWorld.PopText());
            Click(EN_UI_TYPE.UIGUILDREDPACKET, "m_btnClose");

            // the donate task pays a red-packet piece
            DoTasks();
            Click(EN_UI_TYPE.UIGUILDHALL, "m_btnRedPacket");
            Assert.Equal("注入1个碎片", Text(EN_UI_TYPE.UIGUILDREDPACKET, "m_labInjecte"));
            Click(EN_UI_TYPE.UIGUILDREDPACKET, "m_btnInjecte");
            Confirm();
            Wait(() => Text(EN_UI_TYPE.UIGUILDREDPACKET, "m_labCurrentScore") == "1");
            Assert.Equal("1000/10.0万", Text(EN_UI_TYPE.UIGUILDREDPACKET, "m_labCurrentTotal"));
            Assert.Equal("1", Text(EN_UI_TYPE.UIGUILDREDPACKET, "m_labCurrentRank"));
            Wait(() => View(EN_UI_TYPE.UIGUILDREDPACKET).transform.Find("m_grid").childCount == 1);
            Assert.Equal("founder8", Text(EN_UI_TYPE.UIGUILDREDPACKET, "m_grid/1/m_labName"));
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(4701));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheMessageFeedListsTheGuildsNews_AndANewOneLightsItsDotUntilOpened()
    {
        using (Boot())
        {
            SignIn("founder9");
            Found("消息会");
            Join("founder9", "friend9");
            Wait(() => Singleton<GuildMgr>.Instance().MessageQueue.Count == 2);
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Transform feed = View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_tfMessage/m_scrollview");
            Wait(() => feed.childCount == 3);
            Assert.Equal("SystemTime", feed.GetChild(0).name);
            Assert.Equal("friend9加入了公会", feed.GetChild(2).Find("Content").GetComponent<UILabel>().text);

            DoTasks();
            Singleton<GuildMgr>.Instance().UpgradeGuild();
            Wait(() => feed.childCount == 4);
            Assert.Equal("公会升到了2级", feed.GetChild(3).Find("Content").GetComponent<UILabel>().text);
            Assert.True(View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_tfMessage/m_new").gameObject.activeSelf);
            Click(EN_UI_TYPE.UIGUILDHALL, "m_tfMessage/m_btnShow");
            Assert.False(View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_tfMessage/m_new").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AMemberQuitsTheGuildFromTheMemberList()
    {
        using (Boot())
        {
            SignIn("founder10");
            Found("来去会");
            Join("founder10", "leaver10");
            SignIn("leaver10", 1);
            Wait(() => Singleton<GuildMgr>.Instance().IsGuildMember);
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildMembers, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDMEMBERS) != null);
            Assert.False(View(EN_UI_TYPE.UIGUILDMEMBERS).transform.Find("m_btnAgreeList").gameObject.activeSelf);
            Click(EN_UI_TYPE.UIGUILDMEMBERS, "m_btnQuitGuild");
            Confirm();
            Wait(() => !Singleton<GuildMgr>.Instance().IsGuildMember);
            Assert.Null(View(EN_UI_TYPE.UIGUILDMEMBERS));
            Assert.Null(View(EN_UI_TYPE.UIGUILDHALL));

            // the guild button now leads to the entry
            Singleton<GuildMgr>.Instance().GetSelfInfo(member => Utils.Notify(member ? UIGameMsgType.UINotify_Switch_GuildHall : UIGameMsgType.UINotify_Switch_GuildEntry, true));
            Wait(() => View(EN_UI_TYPE.UIGUILDENTRY) != null);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ThePuzzleShowsTheCollectedPieces_PlacedOneByOne_AndTheFullBoardPaysItsAward()
    {
        using (Hall("puzzler1"))
        {
            // the guild's second mission box holds a full set of pieces
            Found("拼图会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, null);
            EarnPieces();
            Click(EN_UI_TYPE.MAINVIEW, "Left/Puzzle");
            Wait(() => View(EN_UI_TYPE.UIPUZZLE) != null);
            Assert.Equal("1", Text(EN_UI_TYPE.UIPUZZLE, "mSelectView/grid/5/Label"));
            Assert.False(View(EN_UI_TYPE.UIPUZZLE).transform.Find("mGetAwardBtn").gameObject.activeSelf);

            for (int i = 1; i <= 9; i++)
            {
                Click(EN_UI_TYPE.UIPUZZLE, "mSelectView/grid/" + i);
                Click(EN_UI_TYPE.UIPUZZLE, "mPutBtn");
                Wait(() => Text(EN_UI_TYPE.UIPUZZLE, "mSelectView/grid/" + i + "/Label") == "0");
            }
            Assert.Equal(Color.white, View(EN_UI_TYPE.UIPUZZLE).transform.Find("mMainGrid/9").GetComponent<UITexture>().color);
            Click(EN_UI_TYPE.UIPUZZLE, "mSelectView/grid/1");
            Click(EN_UI_TYPE.UIPUZZLE, "mPutBtn");
            Assert.Equal(Localization.Get("ERROR_PUZZLE_02"), GameWorld.PopText());

            Click(EN_UI_TYPE.UIPUZZLE, "mGetAwardBtn");
            Wait(() => View(EN_UI_TYPE.GETITEMANI) != null);
            Assert.Equal(100UL, Singleton<GameMgr>.Instance().Self.Diamond);
            Assert.False(Singleton<PuzzleMgr>.Instance().CheckSinglePuzzleIsDown(1));
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the signed-in member earns the second box: one of each puzzle piece
    internal static void EarnPieces()
    {
        DoTasks();
        Singleton<GuildMgr>.Instance().GetMissionBoxAward(1);
        Wait(() => Singleton<Bag>.Instance().GetItemNum(9109) == 1);
    }

    [Fact]
    public void AGuildmateTakesAPuzzlePieceOffer_AndBothSeeItInTheExchangeRecords()
    {
        using (Boot())
        {
            SignIn("trader1");
            Found("交换会");
            Join("trader1", "trader2");
            EarnPieces();
            SignIn("trader2");
            EarnPieces();
            // trader1 offers the first piece for the second
            SignIn("trader1");
            Utils.Notify(UIGameMsgType.UINotify_Swich_PuzzleUI, true);
            Wait(() => View(EN_UI_TYPE.UIPUZZLE) != null);
            Click(EN_UI_TYPE.UIPUZZLE, "mSelectView/grid/1");
            Click(EN_UI_TYPE.UIPUZZLE, "mDonateBtn");
            Wait(() => View(EN_UI_TYPE.UIPUZZLE).transform.Find("m_SelectPuzzleView").gameObject.activeSelf);
            Click(EN_UI_TYPE.UIPUZZLE, "m_SelectPuzzleView/m_tfEnsure");
            Assert.Equal(Localization.Get("TEXT_GUILD_LABEL_49"), GameWorld.PopText());
            Click(EN_UI_TYPE.UIPUZZLE, "m_SelectPuzzleView/mToggleGroup/2");
            Click(EN_UI_TYPE.UIPUZZLE, "m_SelectPuzzleView/m_tfEnsure");
            WaitPop("POPS_GUILD_PUZZLE_SENDSUCCESS");
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(9101));

            // trader2 takes it from the guild's message feed
            SignIn("trader2");
            Wait(() => Singleton<GuildMgr>.Instance().MessageQueue.Count == 3);
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, true);
            Wait(() => View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_tfMessage/m_scrollview").childCount == 4);
            Transform offer = View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_tfMessage/m_scrollview").GetChild(3);
            Assert.Equal("海洋拼图1", offer.Find("m_labPuzzleName0").GetComponent<UILabel>().text);
            Assert.Equal("海洋拼图2", offer.Find("m_labPuzzleName1").GetComponent<UILabel>().text);
            // one guild operation each 5 seconds on a client
            Tap(offer);
            Assert.Equal(Localization.Get("POPS_GUILD_OPERATE_FREQUENT"), GameWorld.PopText());
            Engine.RunSeconds(5);
            Tap(offer);
            Confirm();
            Wait(() => Singleton<Bag>.Instance().GetItemNum(9101) == 2 && Singleton<Bag>.Instance().GetItemNum(9102) == 0);

            Utils.Notify(UIGameMsgType.UINotify_Switch_PuzzleExchange, true);
            Wait(() => View(EN_UI_TYPE.UIPUZZLEEXCHANGE) != null && View(EN_UI_TYPE.UIPUZZLEEXCHANGE).transform.Find("m_grid").childCount == 1);
            Assert.Equal("用海洋拼图1x1成功交换", Text(EN_UI_TYPE.UIPUZZLEEXCHANGE, "m_grid/1/m_labConsumeItemName"));
            Assert.Equal("trader1", Text(EN_UI_TYPE.UIPUZZLEEXCHANGE, "m_grid/1/m_labIncomeName"));
            Utils.Notify(UIGameMsgType.UINotify_Switch_PuzzleExchange, null);
            SignIn("trader1");
            Assert.Equal(2, Singleton<Bag>.Instance().GetItemNum(9102));
            Utils.Notify(UIGameMsgType.UINotify_Switch_PuzzleExchange, true);
            Wait(() => View(EN_UI_TYPE.UIPUZZLEEXCHANGE).transform.Find("m_grid/1/m_labConsumeName").GetComponent<UILabel>().text == "trader2");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
