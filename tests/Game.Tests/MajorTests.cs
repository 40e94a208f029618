using System;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The Water Margin slot from the hall's mini-game select, against the servers' stand-in: a spin's board, line wins
// and gold, the win records, the Mary round a spin grants, a bet above the gold. A debug build (its slot sends the
// board typed into its icons field, so the spin is known) with gold set by the GM route.
public class MajorTests
{
    // what the debug build's start raised before the slot: the slot adds none
    static int s_exceptions;

    static Servers.GameServers InSlot(string account, ulong gold)
    {
        // A debug build with a test channel, so the boot asks for a channel and m_btnEnterQA
        // answers it.
        Environment.SetEnvironmentVariable("ANDROID_META_DATA", "SDK_VERSION_TYPE=Debug,WM_GAME_CHANNEL_ID=1");
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        // past the tomorrow gift's days: while it waits, leaving shows it first
        servers.PlayerDays = 3;
        GameWorld.Boot(servers);
        bool asked = GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UICHANNELINPUT) != null);
        // Cleared before the assert, so a failed boot still leaves the variable clear for the next
        // test.
        Environment.SetEnvironmentVariable("ANDROID_META_DATA", null);
        Assert.True(asked);
        UICamera.Click(GameWorld.Child(EN_UI_TYPE.UICHANNELINPUT, "m_btnEnterQA").gameObject);
        Assert.True(GameWorld.EnterHall(account));
        // Gold is set after entering the hall and is waited for until the player's money matches.
        SetGold(gold);
        Click(EN_UI_TYPE.MAINVIEW, "Bottom/SelectGame");
        Click(EN_UI_TYPE.UISELECTGAMES, "Grid/Game2");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MajorGame" && GameWorld.Screen(EN_UI_TYPE.UIMAJOR) != null));
        // One more frame after the slot screen shows, then the count is taken, so each test
        // compares against it instead of zero.
        Engine.Step();
        s_exceptions = Engine.Exceptions.Count;
        return servers;
    }

    static void SetGold(ulong gold)
    {
        JsonObject money = new JsonObject();
        money["money"] = gold;
        JsonObject param = new JsonObject();
        param["userParam"] = money;
        MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", param);
        Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Money == gold));
    }

    static void Click(EN_UI_TYPE screen, string path)
    {
        // Unlike the other files' Click, this takes no engine step, so callers pump or step
        // themselves.
        UICamera.Click(GameWorld.Child(screen, path).gameObject);
    }

    static string Label(EN_UI_TYPE screen, string path)
    {
        return GameWorld.Child(screen, path).GetComponent<UILabel>().text;
    }

    static EN_MAJOR_STATE State
    {
        get { return MonoSingletonDes<MajorGameMgr>.Instance().State; }
    }

    // the rate menu, then a rate, then start with that board (15 icons, row by row)
    static void Spin(int rate, string icons)
    {
        Click(EN_UI_TYPE.UIMAJOR, "Right_Part/Btn_ChangeGold");
        Click(EN_UI_TYPE.UIMAJOR, "Right_Part/ScorePar/" + rate);
        // Typed after the rate and before start; the debug slot sends this board.
        GameWorld.Child(EN_UI_TYPE.UIMAJOR, "Sprite/MajorInput/Label").GetComponent<UIInput>().value = icons;
        Click(EN_UI_TYPE.UIMAJOR, "Btn_Start");
    }

    // the exit asks first; leaving goes back to the hall's mini-game select (and the next test plays no more)
    static void Leave()
    {
        Click(EN_UI_TYPE.UIMAJOR, "Top_Part/Btn_Exit");
        Assert.Equal(Localization.Get("TEXT_LEAVE_ROOMLIST"), Label(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
        Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.UISELECTGAMES) != null));
        Assert.False(Singleton<GameMgr>.Instance().IsPlaying);
    }

    static string Cell(int row, int col)
    {
        return GameObject.Find("MajorGame(Clone)").transform.Find("Cells/Cell " + row + "_" + col).GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void ASpinShowsTheServersBoardAndLineWin_CollectingItCreditsTheGold_TheRecordsListIt_ExitAsksFirst()
    {
        using (InSlot("slotplayer", 200000))
        {
            // three axes from the left on the middle line: 2 x the line bet
            Spin(1000, "345670001256781");
            // The total bet of 9000 is nine times the rate of 1000.
            Assert.Equal("9000", Label(EN_UI_TYPE.UIMAJOR, "Left_Part/zongyafen"));
            Assert.True(GameWorld.Pump(() => State == EN_MAJOR_STATE.GETSCORE, 60000));
            // Row 1 is 00012, so its three 0s from the left show as Axe. Row 0 starts 34567, and
            // its 4 shows as Lin.
            Assert.Equal("Axe", Cell(1, 0));
            Assert.Equal("Lin", Cell(0, 1));
            Assert.True(GameObject.Find("MajorGame(Clone)").transform.Find("Lines/0-jiemi").gameObject.activeSelf);
            Assert.False(GameObject.Find("MajorGame(Clone)").transform.Find("Lines/1-jiemi").gameObject.activeSelf);
            // The win is 2000 = 2 × the 1000 line bet. Until collected, the gold shows 200000 −
            // 9000 = 191000.
            Assert.Equal("2000", Label(EN_UI_TYPE.UIMAJOR, "Win_Label"));
            Assert.Equal(Utils.FormartGoldNum(191000UL), Label(EN_UI_TYPE.UIMAJOR, "Top_Part/Gold/Label"));

            Click(EN_UI_TYPE.UIMAJOR, "Btn_Start");
            Assert.True(GameWorld.Pump(() => State == EN_MAJOR_STATE.WAIT));
            // Collecting brings 191000 + 2000 = 193000.
            Assert.Equal(193000UL, Singleton<GameMgr>.Instance().Self.Money);
            Assert.Equal(Utils.FormartGoldNum(193000UL), Label(EN_UI_TYPE.UIMAJOR, "Top_Part/Gold/Label"));

            Click(EN_UI_TYPE.UIMAJOR, "Top_Part/Btn_Record");
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.UIMAJOR, "MajorRecord/RuleConfig/Scroll View").childCount == 1));
            Assert.Equal("slotplayer", Label(EN_UI_TYPE.UIMAJOR, "MajorRecord/RuleConfig/Scroll View/Go_Rank(Clone)/1"));
            Assert.Equal("2000", Label(EN_UI_TYPE.UIMAJOR, "MajorRecord/RuleConfig/Scroll View/Go_Rank(Clone)/3"));
            Assert.Equal(s_exceptions, Engine.Exceptions.Count);
            Leave();
        }
    }

    [Fact]
    public void ThreeWaterMarginsFromTheLeftPlayAMaryRound_ItsWinReturnsToTheSlotInTheGold()
    {
        using (InSlot("maryplayer", 200000))
        {
            // Row 1 is 88801: three 8s from the left.
            Spin(1000, "123458880134567");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIMARY) != null, 60000));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIMAJOR));
            Assert.Equal("1", Label(EN_UI_TYPE.UIMARY, "TIMES"));
            Assert.Equal("9000", Label(EN_UI_TYPE.UIMARY, "TOTALBET"));
            Assert.Equal("191000", Label(EN_UI_TYPE.UIMARY, "Credit"));

            // The Mary round plays by itself, and up to 600 seconds of engine time run until the
            // slot screen is back.
            Assert.True(Engine.RunUntil(() => GameWorld.Screen(EN_UI_TYPE.UIMAJOR) != null, 600f));
            Assert.Equal(EN_MAJOR_STATE.GETSCORE, State);
            // the three water margins' line (100 x the line bet) and the Mary round's turns
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Money >= 291000UL));
            ulong money = Singleton<GameMgr>.Instance().Self.Money;
            // The label counts everything won since the bet, money less the 191000 left after it.
            // The line alone is 100000, which is why 291000 is the lower bound.
            Assert.Equal((money - 191000UL).ToString(), Label(EN_UI_TYPE.UIMAJOR, "Win_Label"));
            Assert.Equal(s_exceptions, Engine.Exceptions.Count);
            Leave();
        }
    }

    [Fact]
    public void ABetAboveTheGoldOffersRecharge_NoSpin()
    {
        using (InSlot("poorplayer", 100000))
        {
            // At rate 10000 the bet is nine times that, 90000, which is above the 50000 gold.
            SetGold(50000);
            // No board is given, since no spin is expected to start.
            Spin(10000, "");
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UIRECHARGEGUIDE));
            Assert.Equal(EN_MAJOR_STATE.WAIT, State);
            Assert.Equal(50000UL, Singleton<GameMgr>.Instance().Self.Money);
            Leave();
        }
    }
}
