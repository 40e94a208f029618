/*
 * Drives the guild feature end to end through the client's views and GuildMgr, against game
 * servers started inside each test and disposed by its using block. Boot brings the world up with
 * nobody signed in, and SignIn then switches the one client between accounts. Hall instead runs
 * the host's start and enters the hall directly. The view helpers find a loaded view through
 * UIMgr, reach children by path, click through UICamera and step the engine. Wait pumps the game
 * world until a condition holds, and on failure it reports the current pop text and any recorded
 * exceptions. The static s_accounts set outlives each test, so every test signs in under account
 * names of its own.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static EN_UI_TYPE;

// The guild from the hall button on, against the servers' stand-in: players signed in through Main, a second
// player being the same client signed in again with another account; or the start as the host runs it.
public class GuildTests
{
    // a fresh game's guild settings (its operation clock is the game's time, which each start sets back to 0)
    static void Fresh()
    {
        // Resets UIPopBase's actions and reloads GuildConfig from the guildconfig JSON resource,
        // so each test starts from the same guild rules.
        UIPopBase.ClearAction();
        GuildConfig.Init(SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(Resources.Load<TextAsset>("Json/guildconfig").text));
    }

    /// <summary>
    /// Builds the world step by step, then starts the servers and returns them for the caller's
    /// using block to dispose. The sensitive-word file must be loaded here because guild names are
    /// checked against it.
    /// </summary>
    internal static Servers.GameServers Boot()
    {
        GameWorld.Start();
        Fresh();
        // Puts the pop counter back to zero so that pops from an earlier test do not carry over
        // into this one.
        UIPopView.Count = 0;
        MonoSingleton<UIMgr>.Instance();
        Singleton<SensitiveWordMgr>.Instance().LoadWordFile(Resources.Load<TextAsset>("SensitiveWord").text);
        Engine.Step();
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        // Points the client's web requests at this run's HTTP port. This has to happen before the
        // first SignIn, which talks to the servers.
        Define.WEB_SERVER_URL = "127.0.0.1:" + servers.HttpPort;
        return servers;
    }

    // the start as the host runs it, up to a new player in the hall, whose level on the client is the one given
    internal static Servers.GameServers Hall(string account, int level = 10)
    {
        // The servers start first because GameWorld.Boot takes them. Fresh runs after Boot, so the
        // guild config is reloaded on top of whatever Boot set up.
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        GameWorld.Boot(servers);
        Fresh();
        Assert.True(GameWorld.EnterHall(account));
        // the level-up pop plays out
        Self.Level = level;
        // 3.5 seconds of game time lets the pop triggered by the level change run its course
        // before the test clicks anything.
        Engine.RunSeconds(3.5f);
        return servers;
    }

    /// <summary>
    /// HashSet.Add returns true only the first time a name is seen. The first SignIn for an account
    /// therefore registers it, and later ones log in with the same password.
    /// </summary>
    static readonly HashSet<string> s_accounts = new HashSet<string>();

    // signs in, registering the account the first time; the player's level on the client is the one given
    internal static void SignIn(string name, int level = 10)
    {
        Main main = MonoSingleton<Main>.Instance();
        // Setting the status back to unlogged keeps the Wait below from being satisfied by the
        // previous session's logged-in state.
        main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
        // what the logout leaves of the guild (the real logout goes back to the login scene)
        Guild.IsGuildMember = false;
        if (s_accounts.Add(name))
            main.OnCTSNormalRegister(name, "secret1");
        else
            main.OnCTSLogin(name, "secret1", false);
        // The nickname check matters when switching accounts: without it the wait could return
        // while Self is still the previous player.
        Wait(() => main.GameStatus == GameStatus.GameStatus_AccountLogined && Self != null && Self.NickName == name);
        // The level is set after login, once Self has been replaced. The default of 10 is enough
        // to found a guild, since the first test sees level 2 accepted.
        Self.Level = level;
    }

    internal static Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    internal static GuildMgr Guild
    {
        get { return Singleton<GuildMgr>.Instance(); }
    }

    internal static void Wait(Func<bool> done)
    {
        // Fails the test if done never turns true within the pump limit. The message carries what
        // was on screen and every exception the engine caught.
        Assert.True(GameWorld.Pump(done, 10000), "pop: " + GameWorld.PopText() + " exceptions: " + string.Join("\n", Engine.Exceptions));
    }

    internal static GameObject View(EN_UI_TYPE type)
    {
        // Returns null for a view that is not loaded or not active, so closed views read as null.
        // T, Shown, Click and Text then throw NullReferenceException on a closed view or a missing
        // path.
        GameObject go = MonoSingleton<UIMgr>.Instance().GetLoad(type);
        return go != null && go.activeInHierarchy ? go : null;
    }

    internal static Transform T(EN_UI_TYPE type, string path)
    {
        return View(type).transform.Find(path);
    }

    internal static bool Shown(EN_UI_TYPE type, string path)
    {
        // This uses activeSelf, the child's own flag, so it can read true even while a parent is
        // hidden.
        return T(type, path).gameObject.activeSelf;
    }

    internal static void Tap(Transform target)
    {
        UICamera.Click(target.gameObject);
        // One engine step after the click lets the frame's updates run before the next assertion
        // reads the view.
        Engine.Step();
    }

    internal static void Click(EN_UI_TYPE type, string path)
    {
        Tap(T(type, path));
    }

    internal static string Text(EN_UI_TYPE type, string path)
    {
        return T(type, path).GetComponent<UILabel>().text;
    }

    internal static void Type(EN_UI_TYPE type, string path, string text)
    {
        // Writes UIInput.value directly instead of simulating typing. A later confirm click reads
        // this value.
        T(type, path).GetComponent<UIInput>().value = text;
    }

    // confirms the two-button pop that shows
    internal static void Confirm()
    {
        // The pop may take frames to appear after the action that raises it, so this waits for it
        // before pressing Ensure.
        Wait(() => View(TWOBUTTONPOPVIEW) != null);
        Click(TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
    }

    internal static void WaitPop(string key)
    {
        // Compares against the localized text for the key, so it holds whatever language table is
        // loaded.
        Wait(() => GameWorld.PopText() == Localization.Get(key));
    }

    internal static void Open(UIGameMsgType notify, EN_UI_TYPE type)
    {
        Utils.Notify(notify, true);
        Wait(() => View(type) != null);
    }

    // the signed-in player founds a guild through GuildMgr, as the create page does
    internal static void Found(string name)
    {
        // Badge 2 and a member level limit of 1. The wait ends when the server's answer makes the
        // player a guild member.
        Guild.CreateMine(new GuildInfo { Name = name, BadgeID = 2, MemberLevelLimit = 1 });
        Wait(() => Guild.IsGuildMember);
    }

    // a player applies to the guild and its president takes the player in
    internal static void Join(string president, string member)
    {
        SignIn(member);
        // 100001 is the id of the first guild founded on fresh servers, as the first test reads
        // it. Join therefore only works when the president's guild was the first founded in that
        // test.
        Guild.ApplyToJoin(new[] { 100001 });
        WaitPop("POPS_GUILD_OPERATE_SUCCESS");
        SignIn(president);
        // Takes the first entry of the agree list, so the member must be the only or first pending
        // applicant.
        Guild.GetAgreeList(list => Guild.ApplyHandle(list[0].GameID, true));
        // Waits until no pop text is showing before the caller moves on.
        Wait(() => GameWorld.PopText() == null);
    }

    // the signed-in member donates (the smaller promotion) and claims the sign-in and donate tasks: 40 guild experience
    internal static void DoTasks()
    {
        // The nested callbacks force the order: donate first, then claim task 1, then task 3, then
        // refresh the member's own info. The wait reads Experience from that refresh.
        Guild.ExchangePromotion("1", () => Guild.GetMissionAward(1, a => Guild.GetMissionAward(3, b => Guild.GetSelfInfo())));
        Wait(() => Guild.SelfMemberInfo.Experience == 40);
    }

    // the member card whose name reads the text
    static Transform Member(string name)
    {
        Transform grid = T(UIGUILDMEMBERS, "m_grid");
        for (int i = 0; i < grid.childCount; i++)
        {
            Transform card = grid.GetChild(i);
            // Only active cards count, so hidden cards left in the grid are skipped. A null result
            // is how tests see that a kicked member is gone.
            if (card.gameObject.activeSelf && card.Find("m_labNickName").GetComponent<UILabel>().text == name) return card;
        }
        return null;
    }

    [Fact]
    public void APlayerCreatesAGuildWithABadge_FromTheHallButton_AndArrivesInTheGuildHall()
    {
        // Level 1 makes the level check the last refusal once the name passes. In the game's start
        // the player holds 1000 gold, as the later cost comments show.
        using (Hall("founder1", 1))
        {
            Click(MAINVIEW, "m_tfGuildIcon");
            Wait(() => View(UIGUILDENTRY) != null);
            Click(UIGUILDENTRY, "m_tfCreate");
            Click(UIGUILDENTRY, "m_pageCreate/m_tfBadgeChange");
            Click(UIGUILDBADGE, "m_grid/3");
            Click(UIGUILDBADGE, "m_tfConfirm");
            Assert.Equal("Badge_3", T(UIGUILDENTRY, "m_pageCreate/m_tfBadgeIcon").GetComponent<UISprite>().spriteName);
            // a name too short, a sensitive word (the name is cleared), below the level to create
            Type(UIGUILDENTRY, "m_pageCreate/m_inputName", "海");
            Click(UIGUILDENTRY, "m_pageCreate/m_tfConfirm");
            // The too-short name is refused in the same click step, without any wait, so this
            // check happens on the client.
            Assert.Equal(Localization.Get("POPS_GUILD_CREATE_02"), GameWorld.PopText());
            Type(UIGUILDENTRY, "m_pageCreate/m_inputName", "傻逼会");
            Click(UIGUILDENTRY, "m_pageCreate/m_tfConfirm");
            Assert.Equal(Localization.Get("TEXT_KEYWORDS"), GameWorld.PopText());
            // After the sensitive-word refusal the input is emptied, which the next Type call then
            // refills.
            Assert.Equal("", T(UIGUILDENTRY, "m_pageCreate/m_inputName").GetComponent<UIInput>().value);
            Type(UIGUILDENTRY, "m_pageCreate/m_inputName", "海之家");
            Click(UIGUILDENTRY, "m_pageCreate/m_tfConfirm");
            Assert.Equal("等级达到2级才能创建公会", GameWorld.PopText());

            // Level 2 meets the creation minimum that refused level 1 just above.
            Self.Level = 2;
            Click(UIGUILDENTRY, "m_pageCreate/m_tfConfirm");
            Confirm();
            Wait(() => View(UIGUILDHALL) != null);
            Assert.Null(View(UIGUILDENTRY));
            Assert.Equal("海之家", Text(UIGUILDHALL, "m_tfGuildInfo/m_labName"));
            Assert.Equal("100001", Text(UIGUILDHALL, "m_tfGuildInfo/m_labID"));
            Assert.Equal("founder1", Text(UIGUILDHALL, "m_tfGuildInfo/m_labPresidentName"));
            Assert.True(Shown(UIGUILDHALL, "m_btnSetting"));
            // the cost was paid in gold
            Assert.Equal(800UL, Self.Money);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AnotherPlayerFindsTheGuildByItsIdAndApplies_ThePresidentApproves()
    {
        using (Boot())
        {
            SignIn("founder2");
            Found("渔夫会");
            // Level 1 keeps the seeker below the creation minimum; it only applies.
            SignIn("seeker2", 1);
            // the recommended list shows it; a search needs the six-digit id
            Open(UIGameMsgType.UINotify_Switch_GuildEntry, UIGUILDENTRY);
            Wait(() => T(UIGUILDENTRY, "m_pageApply/m_grid").childCount == 1);
            Assert.Equal("渔夫会", Text(UIGUILDENTRY, "m_pageApply/m_grid/0/m_labName"));
            // A five-digit id is refused at once with a pop, before any request. The valid
            // six-digit id follows.
            Type(UIGUILDENTRY, "m_pageApply/m_inputSearch", "10001");
            Click(UIGUILDENTRY, "m_pageApply/m_tfSearch");
            Assert.Equal(Localization.Get("POPS_GUILD_SEARCH_01"), GameWorld.PopText());
            Type(UIGUILDENTRY, "m_pageApply/m_inputSearch", "100001");
            Click(UIGUILDENTRY, "m_pageApply/m_tfSearch");
            // The search result comes from the servers, so the test waits for its president's name
            // to fill in.
            Wait(() => Text(UIGUILDENTRY, "m_pageApply/m_tfGuildInfo/m_labPresidentName") == "founder2");
            Click(UIGUILDENTRY, "m_pageApply/m_tfApplySingle");
            WaitPop("POPS_GUILD_OPERATE_SUCCESS");

            SignIn("founder2");
            // HaveNewApply turns true after founder2 signs in again, which shows the pending
            // application was kept across the account switch.
            Wait(() => Guild.HaveNewApply);
            Open(UIGameMsgType.UINotify_Switch_GuildMembers, UIGUILDMEMBERS);
            Click(UIGUILDMEMBERS, "m_btnAgreeList");
            Wait(() => T(UIGUILDAGREELIST, "m_grid").childCount > 0);
            Transform card = T(UIGUILDAGREELIST, "m_grid").GetChild(0);
            Assert.Equal("seeker2", card.Find("m_labNickname").GetComponent<UILabel>().text);
            Tap(card.Find("m_btnAgree"));
            WaitPop("POPS_GUILD_OPERATE_SUCCESS");
            Click(UIGUILDAGREELIST, "m_btnClose");
            // back in the member list, the new member is there
            Wait(() => T(UIGUILDMEMBERS, "m_grid").childCount == 2);
            // Two members out of a capacity of 30 at guild level 1. The upgrade test shows 40 as
            // the next level's limit.
            Assert.Equal("2/30", Text(UIGUILDMEMBERS, "m_labMemberNumber"));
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
            Open(UIGameMsgType.UINotify_Switch_GuildMembers, UIGUILDMEMBERS);
            Wait(() => Member("idler3") != null);

            Tap(Member("helper3"));
            // The transfer button is hidden while helper3 is a plain member. After the promotion
            // below it is used on the same card.
            Assert.False(Shown(UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnTransfer"));
            Click(UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnPromote");
            Confirm();
            // The admin mark on helper3's card shows the promotion took effect in the refreshed
            // list.
            Wait(() => Member("helper3").Find("m_tfAdmin").gameObject.activeSelf);

            Tap(Member("idler3"));
            Click(UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnKickout");
            Confirm();
            Wait(() => Member("idler3") == null);
            // Three members, one kicked, leaves 2/30.
            Assert.Equal("2/30", Text(UIGUILDMEMBERS, "m_labMemberNumber"));

            Tap(Member("helper3"));
            Click(UIGUILDMEMBERS, "m_tfPostChange/m_grid/m_btnTransfer");
            Confirm();
            // Both sides are checked: the signer drops to Member, and helper3's card shows the
            // president mark.
            Wait(() => Guild.SelfMemberInfo.Post == GuildPost.Member && Member("helper3").Find("m_tfPresident").gameObject.activeSelf);
            // The agree-list button is hidden once the signed-in player is no longer the
            // president.
            Assert.False(Shown(UIGUILDMEMBERS, "m_btnAgreeList"));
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
            Click(UIGUILDHALL, "m_btnMission");
            Wait(() => View(UIGUILDMISSION) != null);
            // coming to the guild signed in: that task is done, the catch and donate tasks are under way
            Assert.Equal("1 /1", Text(UIGUILDMISSION, "m_missionGrid/1/m_labFinish"));
            Assert.True(Shown(UIGUILDMISSION, "m_missionGrid/1/m_tfButtonStatus2"));
            Assert.Equal("0 /200", Text(UIGUILDMISSION, "m_missionGrid/2/m_labNotFinish"));
            Click(UIGUILDMISSION, "m_missionGrid/1/m_tfMissionBtn");
            // Claiming the sign-in task shows the item animation and raises the week's
            // contribution to 10, which reaches the first box's threshold.
            Wait(() => View(GETITEMANI) != null && Text(UIGUILDMISSION, "m_labWeekCBValue") == "10");
            Assert.True(Shown(UIGUILDMISSION, "m_missionGrid/1/m_tfButtonStatus3"));
            // Worked through: 1000 gold minus 200 for founding plus 2000 from the sign-in task
            // gives 2800.
            Assert.Equal(2800UL, Self.Money);

            // the first box (10) opens, once; the second (40) shows its awards
            Click(UIGUILDMISSION, "m_boxGrid/0");
            Wait(() => Shown(UIGUILDMISSION, "m_boxGrid/0/m_tfboxStatus2"));
            // The first box pays 50 diamonds, starting from none.
            Assert.Equal(50UL, Self.Diamond);
            // A second tap on the opened box only pops that it was already taken.
            Click(UIGUILDMISSION, "m_boxGrid/0");
            WaitPop("POPS_GUILD_BOXGAINED");
            Click(UIGUILDMISSION, "m_boxGrid/1");
            // The week's 10 is short of the second box's 40, so the tap shows its awards tip
            // instead of opening it.
            Assert.True(Shown(UIGUILDMISSION, "m_boxGrid/1/m_tfTip"));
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
            Click(UIGUILDHALL, "m_btnSetting");
            Click(UIGUILDSETTING, "m_tfBadgeChange");
            Click(UIGUILDBADGE, "m_grid/4");
            Click(UIGUILDBADGE, "m_tfConfirm");
            // One tap raises the member level limit from the founding value of 1 to the 2 the hall
            // reads below.
            Click(UIGUILDSETTING, "m_tfLevelAdd");
            Type(UIGUILDSETTING, "m_inputDeclaration", "一起捕鱼");
            Click(UIGUILDSETTING, "m_tfConfirm");
            Wait(() => Text(UIGUILDHALL, "m_tfGuildInfo/m_labDeclaration") == "一起捕鱼");
            // The settings view closes once the server accepts the edit.
            Assert.Null(View(UIGUILDSETTING));
            Assert.Equal("Badge_4", T(UIGUILDHALL, "m_tfGuildInfo/m_spBadge").GetComponent<UISprite>().spriteName);
            Assert.Equal("等级2", Text(UIGUILDHALL, "m_tfGuildInfo/m_labLevelLimit"));

            // renaming costs 50 diamonds: none yet, then the sign-in task's first box pays them
            Click(UIGUILDHALL, "m_btnSetting");
            Click(UIGUILDSETTING, "m_tfNameChange");
            Type(UIGUILDMODIFYNAME, "m_oldName", "新名字");
            Click(UIGUILDMODIFYNAME, "m_tfEnsure");
            // With no diamonds the rename is refused on the click itself, and the modify-name view
            // stays open for the retry.
            Assert.Equal("钻石不足", GameWorld.PopText());
            // The same sign-in task and first box as in the mission test pay the 50 diamonds the
            // rename needs.
            Guild.GetMissionAward(1, ok => Guild.GetMissionBoxAward(0));
            Wait(() => Self.Diamond == 50);
            Click(UIGUILDMODIFYNAME, "m_tfEnsure");
            Wait(() => Text(UIGUILDHALL, "m_tfGuildInfo/m_labName") == "新名字");
            Assert.Null(View(UIGUILDMODIFYNAME));
            // The rename spends all 50, leaving 0.
            Assert.Equal(0UL, Self.Diamond);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ThePresidentUpgradesTheGuildOnceItHasTheExperience()
    {
        using (Boot())
        {
            SignIn("founder6");
            Found("升级会");
            Click(UIGUILDHALL, "m_btnUpgrade");
            // A new guild has no experience against the 40 the next level needs.
            Assert.Equal("0/40", Text(UIGUILDUPGRADE, "m_percent"));
            Assert.Equal("成员上限40", Text(UIGUILDUPGRADE, "m_labLimitNext"));
            Click(UIGUILDUPGRADE, "m_confirm");
            // The upgrade is refused right away on the click while experience is short.
            Assert.Equal(Localization.Get("POPS_GUILD_UPGRADE_NOENOUGH"), GameWorld.PopText());

            DoTasks();
            Assert.Equal("40/40", Text(UIGUILDUPGRADE, "m_percent"));
            Click(UIGUILDUPGRADE, "m_confirm");
            Confirm();
            // The upgrade view and the hall both move to Lv.2 after the server answers.
            Wait(() => Text(UIGUILDUPGRADE, "m_labLevelCurrent") == "Lv.2");
            Assert.Equal("Lv.2", Text(UIGUILDHALL, "m_tfGuildInfo/m_labLevel"));
            // 1000 gold less the guild (200), the promotion (200) and the upgrade (200), with the sign-in task's 2000
            Assert.Equal(2400UL, Self.Money);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ThePresidentPromotesTheGuildWithGold_AndItLeadsThePromotionRanking()
    {
        using (Boot())
        {
            // other7 founds first, so founder7's guild starts second of two in the promotion
            // ranking.
            SignIn("other7");
            Found("别的会");
            SignIn("founder7");
            Found("晋升会");
            Click(UIGUILDHALL, "m_btnPromotion");
            Wait(() => T(UIGUILDPROMOTION, "m_grid").childCount == 2);
            Assert.Equal("2", Text(UIGUILDPROMOTION, "m_labRanking"));
            // This is the larger exchange; DoTasks uses the smaller one at 200.
            Click(UIGUILDPROMOTION, "m_btnExchangeQuantity");
            Confirm();
            Wait(() => Text(UIGUILDPROMOTION, "m_labRanking") == "1");
            Assert.Equal("300", Text(UIGUILDPROMOTION, "m_labValue"));
            Assert.Equal("晋升会", Text(UIGUILDPROMOTION, "m_grid/1/m_labName"));
            // a second one costs more gold (500) than is left
            Assert.Equal(300UL, Self.Money);
            Click(UIGUILDPROMOTION, "m_btnExchangeQuantity");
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
            Click(UIGUILDHALL, "m_btnRedPacket");
            Click(UIGUILDREDPACKET, "m_btnInjecte");
            // With no pieces in the bag, injecting only pops a refusal.
            Assert.Equal(Localization.Get("POPS_GUILD_REDPACKET_01"), GameWorld.PopText());
            Click(UIGUILDREDPACKET, "m_btnClose");

            // the donate task pays a red-packet piece
            DoTasks();
            Click(UIGUILDHALL, "m_btnRedPacket");
            Assert.Equal("注入1个碎片", Text(UIGUILDREDPACKET, "m_labInjecte"));
            Click(UIGUILDREDPACKET, "m_btnInjecte");
            Confirm();
            // The wait covers both the member's own score and the ranking grid, since they may
            // refresh in different frames.
            Wait(() => Text(UIGUILDREDPACKET, "m_labCurrentScore") == "1" && T(UIGUILDREDPACKET, "m_grid").childCount == 1);
            // The pool total after one piece, shown against its target in the label's short number
            // format.
            Assert.Equal("1000/10.0万", Text(UIGUILDREDPACKET, "m_labCurrentTotal"));
            Assert.Equal("1", Text(UIGUILDREDPACKET, "m_labCurrentRank"));
            Assert.Equal("founder8", Text(UIGUILDREDPACKET, "m_grid/1/m_labName"));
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
            // signed in again: the feed as fetched, with no live message racing it
            SignIn("founder9");
            // Two messages are the feed as fetched at sign-in, before the hall is opened.
            Wait(() => Guild.MessageQueue.Count == 2);
            Open(UIGameMsgType.UINotify_Switch_GuildHall, UIGUILDHALL);
            Transform feed = T(UIGUILDHALL, "m_tfMessage/m_scrollview");
            // The feed holds a SystemTime header as its first child, followed by one row per
            // message.
            Wait(() => feed.childCount == 3);
            Assert.Equal("SystemTime", feed.GetChild(0).name);
            Assert.Equal("friend9加入了公会", feed.GetChild(2).Find("Content").GetComponent<UILabel>().text);

            DoTasks();
            // Called directly on GuildMgr, with no confirm pop. The new row arrives while the hall
            // is open.
            Guild.UpgradeGuild();
            Wait(() => feed.childCount == 4);
            Assert.Equal("公会升到了2级", feed.GetChild(3).Find("Content").GetComponent<UILabel>().text);
            // The dot lights for the message that came in while the feed was not open, and opening
            // it with the button clears it.
            Assert.True(Shown(UIGUILDHALL, "m_tfMessage/m_new"));
            Click(UIGUILDHALL, "m_tfMessage/m_btnShow");
            Assert.False(Shown(UIGUILDHALL, "m_tfMessage/m_new"));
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
            // The member signs in at level 1, and the wait lets the login's guild info arrive
            // before the hall is opened.
            SignIn("leaver10", 1);
            Wait(() => Guild.IsGuildMember);
            Open(UIGameMsgType.UINotify_Switch_GuildHall, UIGUILDHALL);
            Open(UIGameMsgType.UINotify_Switch_GuildMembers, UIGUILDMEMBERS);
            // Plain members do not see the agree-list button.
            Assert.False(Shown(UIGUILDMEMBERS, "m_btnAgreeList"));
            Click(UIGUILDMEMBERS, "m_btnQuitGuild");
            Confirm();
            // Leaving closes both the member list and the hall once membership is cleared.
            Wait(() => !Guild.IsGuildMember);
            Assert.Null(View(UIGUILDMEMBERS));
            Assert.Null(View(UIGUILDHALL));
            // the guild button now leads to the entry
            Guild.GetSelfInfo(member => Utils.Notify(member ? UIGameMsgType.UINotify_Switch_GuildHall : UIGameMsgType.UINotify_Switch_GuildEntry, true));
            Wait(() => View(UIGUILDENTRY) != null);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
