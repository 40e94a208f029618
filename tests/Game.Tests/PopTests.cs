using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork;
using PopGame;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The pop (elimination) mini-game from the hall's mini-game select, against the servers' stand-in: the level
// select, playing a level by dragging chains on the board, the prop drops, the tools, pausing, the results and
// buying steps, the HUD with its rank and fatigue, bought when short.
public class PopTests
{
    /// <summary>
    /// Read through the manager singleton on every access, so it follows whatever level is
    /// currently loaded.
    /// </summary>
    static PopGameMain Main
    {
        get { return Singleton<PopGameMgr>.Instance().main; }
    }

    /// <summary>
    /// The single engine step after the click lets its handlers run before the caller reads the UI.
    /// </summary>
    static void Click(Transform t)
    {
        UICamera.Click(t.gameObject);
        Engine.Step();
    }

    static Transform Select(string path)
    {
        return GameWorld.Child(EN_UI_TYPE.UIPOPGAMESELECT, path);
    }

    static Transform Hud(string path)
    {
        // Paths are relative to the UISameTop child of the pop game manager screen, where the
        // steps, score, goals, tools and ranking labels live.
        return GameWorld.Child(EN_UI_TYPE.UIPOPGAMEMGR, "UISameTop/" + path);
    }

    static string Label(Transform t)
    {
        return t.GetComponent<UILabel>().text;
    }

    // from the hall: the mini-game select's pop button, up to the level select of the pop scene
    static Servers.GameServers InPopWorld(string account, JsonObject award = null)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        GameWorld.Boot(servers);
        // Entering the hall must succeed before the mini-game buttons can be clicked.
        Assert.True(GameWorld.EnterHall(account));
        if (award != null)
        {
            // the test's own gift, through the GM console's route
            MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.gainAward", new JsonObject { ["award"] = award }, null);
            // The gift request has no callback, so the test pumps until every key of the award,
            // parsed as an item id, has a count above zero in the Bag.
            Assert.True(GameWorld.Pump(() => award.Keys.All(k => Singleton<Bag>.Instance().GetItemNum(int.Parse(k)) > 0)));
        }
        Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Bottom/SelectGame"));
        Click(GameWorld.Child(EN_UI_TYPE.UISELECTGAMES, "Grid/Game1"));
        // Loading the scene and opening the level select take frames, so both are awaited
        // together.
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "PopGame" && GameWorld.Screen(EN_UI_TYPE.UIPOPGAMESELECT) != null));
        return servers;
    }

    static void Leave()
    {
        // Quits the room with a null argument so the next test starts from a fresh world.
        MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
    }

    // a level from the select, up to its board waiting for a touch with the HUD's buttons in
    static void StartLevel(int level)
    {
        Click(Select("Grid/" + level));
        // The board is playable only once the manager screen exists and the status is WAITING.
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIPOPGAMEMGR) != null && Main.status == EN_POP_GAME_STUTAS.WAITING));
        // The extra 1.1 seconds matters because the tools test shows that a tool clicked too soon
        // after another is refused.
        Engine.RunSeconds(1.1f);
    }

    static List<SinglePop> Cells()
    {
        return GameWorld.Child(EN_UI_TYPE.UIPOPGAMEMGR, "PopPool").GetComponentsInChildren<SinglePop>().ToList();
    }

    static SinglePop At(int x, int y)
    {
        // Returns the first cell at that position, or null if there is none.
        return Cells().Find(c => c.position.x == x && c.position.y == y);
    }

    static bool Bubble(SinglePop c)
    {
        // Only ids 1 to 5 count as bubbles; other ids, such as the 21 counted in the first test,
        // are never chained or tapped as bubbles.
        return c.id >= 1 && c.id <= 5;
    }

    static bool Near(SinglePop a, SinglePop b)
    {
        // Eight-neighbourhood including diagonals, and a cell is never near itself. For example,
        // (3,3) and (4,4) are near, but (3,3) and (5,3) are not.
        return a != b && Math.Abs(a.position.x - b.position.x) <= 1 && Math.Abs(a.position.y - b.position.y) <= 1;
    }

    // a longest path (up to 8) of touching bubbles of one colour, of the colours allowed
    static List<SinglePop> Chain(Func<int, bool> colour)
    {
        // A depth-first search starts from every candidate cell. It extends a path with unvisited
        // near cells of the same id as the path's first cell, and copies the path into best
        // whenever it grows longer. With no candidates it returns an empty list.
        List<SinglePop> cells = Cells().FindAll(c => Bubble(c) && colour(c.id)), best = new List<SinglePop>();
        Action<List<SinglePop>> walk = null;
        walk = path =>
        {
            if (path.Count > best.Count) best = new List<SinglePop>(path);
            // Because best.Count < 8 is checked while listing extensions, a path can reach at most
            // 8 cells, and once best has 8 the remaining walks end at once.
            foreach (SinglePop next in cells.FindAll(c => best.Count < 8 && c.id == path[0].id && Near(c, path[path.Count - 1]) && !path.Contains(c)))
            {
                path.Add(next);
                walk(path);
                path.RemoveAt(path.Count - 1);
            }
        };
        cells.ForEach(c => walk(new List<SinglePop> { c }));
        return best;
    }

    static Vector2 Point(SinglePop c)
    {
        // Presses aim at the cell's TouchBox child, converted to screen space through the UI
        // camera.
        return UICamera.mainCamera.WorldToScreenPoint(c.transform.Find("TouchBox").position);
    }

    static void Tap(SinglePop c)
    {
        // The press must hit something, or the test fails here rather than silently tapping
        // nothing.
        Assert.True(UICamera.Press(Point(c)));
        UICamera.Release();
    }

    // the finger down on the first, over the others, up; then the board settles (or a result shows)
    static void Drag(List<SinglePop> path)
    {
        Assert.True(UICamera.Press(Point(path[0])));
        // Moves visit the cells in path order. A one-cell path is just a press and a release.
        path.Skip(1).ToList().ForEach(c => UICamera.Move(Point(c)));
        UICamera.Release();
        Settle();
    }

    static void Settle()
    {
        // The short run lets the release be handled before pumping. Pumping ends on WAITING, on
        // the buy-steps screen or on the success screen.
        Engine.RunSeconds(0.1f);
        Assert.True(GameWorld.Pump(() => Main.status == EN_POP_GAME_STUTAS.WAITING || GameWorld.Screen(EN_UI_TYPE.POPCHALLENGEBUYSTEPS) != null
            || GameWorld.Screen(EN_UI_TYPE.POPCHALLENGESUCCEED) != null));
    }

    static int Lines
    {
        // Counts the particle layers under the line screen, which the first test reads as the
        // links drawn in the chain being held: 1 after one join, 0 after backing off.
        get { return MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.POPGAMELINE).GetComponentsInChildren<ParticleLayer>().Length; }
    }

    [Fact]
    public void ThePopWorldListsItsLevels_ALevelIsWonByDraggingChains_ItsTreasuresDropProps_TheWinOpensTheNextAndRanks()
    {
        using (Servers.GameServers servers = InPopWorld("pop01"))
        {
            Assert.Equal("第1关", Label(Select("Grid/1/Level")));
            Assert.True(Select("Grid/2/Lock").gameObject.activeInHierarchy);
            Assert.False(Select("Grid/1/Lock").gameObject.activeInHierarchy);
            // Fatigue starts at 10 and drops to 5 once level 1 is entered, so a level costs 5
            // here.
            Assert.Equal("10/999", Label(Select("Top/Fatigue/Num")));
            StartLevel(1);
            Assert.Equal(49, Cells().Count);
            // Cells with id 21 are neither bubbles nor chained; all of them are gone after the
            // first move.
            Assert.Equal(2, Cells().Count(c => c.id == 21));
            Assert.Equal("第1关目标", Label(Hud("Target")));
            Assert.Equal("10", Label(Hud("Steps")));
            Assert.Equal("6", Label(Hud("Goals/GoalItem(Clone)/Count")));
            Assert.Equal("暂无排名", Label(Hud("SelfRank/Rank")));
            Assert.Equal("5/999", Label(Hud("Top/Fatigue/Num")));
            // a crit's score pop says so
            Assert.Equal("暴击150", Label(PopScore.Create.SetPopScore(150, Cells()[0].position, true).transform));

            // a bubble joins a touching one of its colour, not another colour; back onto the last takes it off;
            // let go with fewer than three, the chain undoes and no step is spent
            SinglePop a = Cells().Find(c => Bubble(c) && Cells().Exists(b => b.id == c.id && Near(b, c)) && Cells().Exists(b => Bubble(b) && b.id != c.id && Near(b, c)));
            // Cell a has both a same-colour neighbour and a different-colour neighbour, so one
            // press can test joining, refusing and backing off.
            SinglePop same = Cells().Find(b => b.id == a.id && Near(b, a)), other = Cells().Find(b => Bubble(b) && b.id != a.id && Near(b, a));
            Assert.True(UICamera.Press(Point(a)));
            UICamera.Move(Point(same));
            Assert.Equal(1, Lines);
            UICamera.Move(Point(other));
            // Moving onto the other colour adds no link.
            Assert.Equal(1, Lines);
            UICamera.Move(Point(a));
            // Moving back onto the start takes the only link off.
            Assert.Equal(0, Lines);
            UICamera.Release();
            Settle();
            // Releasing a chain shorter than three undoes it and leaves the step count unchanged.
            Assert.Equal("10", Label(Hud("Steps")));

            // the first move drops both treasures off the bottom row: each gives a tool
            Drag(Chain(id => id != 1).Take(3).ToList());
            Assert.Equal("9", Label(Hud("Steps")));
            Assert.NotEqual("0", Label(Hud("Score")));
            // Exactly two of these four item ids are gained, one per treasure dropped.
            Assert.True(GameWorld.Pump(() => new[] { 4015, 4016, 4017, 4019 }.Sum(id => Singleton<Bag>.Instance().GetItemNum(id)) == 2));
            Assert.Equal(0, Cells().Count(c => c.id == 21));
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.GETITEMANI));
            // There are at most 9 more moves, one per step left. Each move prefers a chain of
            // colour 1 with at least three cells, and otherwise takes the longest chain of any
            // colour.
            for (int i = 0; i < 9 && GameWorld.Screen(EN_UI_TYPE.POPCHALLENGESUCCEED) == null; i++)
            {
                List<SinglePop> chain = Chain(id => id == 1);
                Drag(chain.Count >= 3 ? chain : Chain(id => true));
            }
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.POPCHALLENGESUCCEED) != null));
            Transform won = GameWorld.Screen(EN_UI_TYPE.POPCHALLENGESUCCEED).transform;
            Assert.Equal("Done", Label(Hud("Goals/GoalItem(Clone)/Count")));
            Assert.Equal("0", Label(Hud("Steps")));
            string score = Label(Hud("Score"));
            Assert.Equal("第1关", Label(won.Find("RankName")));
            Assert.Equal(score, Label(won.Find("GameScore")));
            // The success screen lists 4 award icons.
            Assert.Equal(4, won.Find("Awards/Grid").GetComponentsInChildren<PopItemIcon>().Length);
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Money == 3000));

            // back to the select: the next level is open; the level again shows its rank
            Click(won.Find("Back"));
            Assert.False(Select("Grid/2/Lock").gameObject.activeInHierarchy);
            StartLevel(1);
            // Rank and score come from the win just recorded. Fatigue is now 0 because 10 - 5 - 5
            // = 0.
            Assert.Equal("1", Label(Hud("SelfRank/Rank")));
            Assert.Equal(score, Label(Hud("SelfRank/Score")));
            Assert.Equal("pop01", Label(Hud("Rank/Grid/RankItem(Clone)/PlayerName")));
            Assert.Equal("0/999", Label(Hud("Top/Fatigue/Num")));
            Assert.Empty(Engine.Exceptions);
            Leave();
        }
    }

    static Dictionary<string, int> Board()
    {
        // Only active cells are included, keyed by the position's text. Two active cells at the
        // same position would make ToDictionary throw.
        return Cells().Where(c => c.gameObject.activeSelf).ToDictionary(c => c.position.ToString(), c => c.id);
    }

    [Fact]
    public void TheToolsBlastRecolourAndReshuffleTheBoard_OneAtATimeAndOnlyWhileItWaits_WithNoneAndNoDiamondsTheRechargeIsOffered()
    {
        using (Servers.GameServers servers = InPopWorld("pop02"))
        {
            StartLevel(1);
            // With no bomb held and no diamonds, the first click gives a message and opens the
            // recharge screen.
            Click(Hud("Tools/Bomb"));
            Assert.Equal("钻石不足，请先充值", GameWorld.PopText());
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.RECHARGEVIEW));
            MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.gainAward", new JsonObject { ["award"] = new JsonObject { ["4019"] = 1, ["4016"] = 1, ["4017"] = 1 } }, null);
            // The label X1 shows the granted props have reached the HUD.
            Assert.True(GameWorld.Pump(() => Label(Hud("Tools/Reshuffle/Num")) == "X1"));

            // This wait keeps the next bomb click from being refused as too frequent.
            Engine.RunSeconds(1.1f);
            Click(Hud("Tools/Bomb"));
            Assert.True(GameWorld.Pump(() => Singleton<PopGameMgr>.Instance().IsBoomItem));
            Assert.Equal("点击一个泡泡引爆炸弹", Label(Hud("Tools/Bomb/Tips")));
            // The Spend label reads X5 while the bomb is armed.
            Assert.Equal("X5", Label(Hud("Tools/Bomb/Spend")));
            Click(Hud("Tools/Bomb"));
            Assert.Equal("道具使用太频繁，请稍后再试", GameWorld.PopText());
            Click(Hud("Tools/ColorChange"));
            // A second tool is refused while the bomb is armed.
            Assert.Equal("已有道具正在使用中", GameWorld.PopText());

            // the bomb blasts the cells around the one tapped, for no step
            Tap(At(3, 3));
            Settle();
            // The bomb scores but spends no step, and it disarms itself afterwards.
            Assert.Equal("10", Label(Hud("Steps")));
            Assert.NotEqual("0", Label(Hud("Score")));
            Assert.False(Singleton<PopGameMgr>.Instance().IsBoomItem);

            // the colour tool: a tapped bubble takes the colour picked on the palette
            Click(Hud("Tools/ColorChange"));
            Assert.True(GameWorld.Pump(() => Singleton<PopGameMgr>.Instance().IsChangingColor));
            SinglePop target = Cells().Find(Bubble);
            // The id % 4 + 1 mapping always gives a different colour in 1..4: for example 4
            // becomes 1, 1 becomes 2 and 5 becomes 2.
            int colour = target.id % 4 + 1;
            Tap(target);
            // One more step lets the palette open before its button is clicked.
            Engine.Step();
            Click(GameWorld.Child(EN_UI_TYPE.UIPOPCOLORCHANGE, "Grid/" + colour));
            // The same SinglePop instance is recoloured in place.
            Assert.Equal(colour, target.id);
            Assert.False(Singleton<PopGameMgr>.Instance().IsChangingColor);
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIPOPCOLORCHANGE));

            // the reshuffle moves the bubbles about; not while the board moves
            Dictionary<string, int> before = Board();
            int held = Singleton<Bag>.Instance().GetItemNum(4017);
            Click(Hud("Tools/Reshuffle"));
            // Leaving WAITING shows the reshuffle has started moving the board.
            Assert.True(GameWorld.Pump(() => Main.status != EN_POP_GAME_STUTAS.WAITING));
            Settle();
            Dictionary<string, int> after = Board();
            // The reshuffle keeps the same ids but places them differently, and spends one of item
            // 4017.
            Assert.Equal(before.Values.OrderBy(id => id), after.Values.OrderBy(id => id));
            Assert.NotEqual(before, after);
            Assert.Equal(held - 1, Singleton<Bag>.Instance().GetItemNum(4017));
            // After 3.1 seconds a single bubble is pressed and released, and a reshuffle clicked
            // straight after is refused.
            Engine.RunSeconds(3.1f);
            Assert.True(UICamera.Press(Point(Cells().Find(Bubble))));
            UICamera.Release();
            Click(Hud("Tools/Reshuffle"));
            Assert.Equal("现在不能使用道具", GameWorld.PopText());
            Settle();
            Assert.Empty(Engine.Exceptions);
            Leave();
        }
    }

    static Transform Pause(string path)
    {
        return GameWorld.Child(EN_UI_TYPE.POPPASEVIEW, path);
    }

    [Fact]
    public void TheLevelPausesContinuesRestartsAndQuits_StartedWithoutFatigueItOffersFatigueForDiamonds()
    {
        using (Servers.GameServers servers = InPopWorld("pop03"))
        {
            // a cost in a prop the player lacks is named, and its level not entered
            bool entered = false;
            // The callback sets entered only when it is given CHARGE_TYPE.None. Lacking one of
            // item 4019, the test sees a message instead and never enters.
            Utils.CheckLimitInPopGame(new JsonObject { ["4019"] = 1 }, true, type => entered = type == CHARGE_TYPE.None);
            Assert.Equal("炸弹不足，需要炸弹1", GameWorld.PopText());
            Assert.False(entered);
            StartLevel(1);
            // This spends one step, so the count reads 9 after pausing.
            Drag(Chain(id => id != 1).Take(3).ToList());
            Click(Hud("Buttons/Back"));
            Assert.Equal("第1关", Label(Pause("Level")));
            Assert.Equal("6", Label(Pause("Goals/Grid/GoalItem(Clone)/Count")));
            // The restart cost shown is 5, the same fatigue that entering the level costs.
            Assert.Equal("5", Label(Pause("Again/Num")));
            Click(Pause("Continue"));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.POPPASEVIEW));
            // back from the background the level pauses, with only continue
            Engine.Pause(true);
            Engine.Pause(false);
            Engine.Step();
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.POPPASEVIEW));
            Assert.False(Pause("Again").gameObject.activeSelf);
            Assert.False(Pause("Back").gameObject.activeSelf);
            Click(Pause("Continue"));

            // again: the level starts over for its fatigue
            Assert.Equal("9", Label(Hud("Steps")));
            Click(Hud("Buttons/Back"));
            Click(Pause("Again"));
            // Again restores 10 steps and takes the other 5 fatigue.
            Assert.True(GameWorld.Pump(() => Label(Hud("Steps")) == "10" && Label(Hud("Top/Fatigue/Num")) == "0/999"));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.POPPASEVIEW));
            Engine.RunSeconds(1.1f);
            Click(Hud("Buttons/Back"));
            // Back closes the level and returns to the select, which still shows 0 fatigue.
            Click(Pause("Back"));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIPOPGAMEMGR));
            Assert.Equal("0/999", Label(Select("Top/Fatigue/Num")));

            // no fatigue left: the level offers 30 for 10 diamonds, which the player lacks, then has
            Transform buy = null;
            // With 0 fatigue the level does not open; a two-button buy view appears instead.
            Click(Select("Grid/1"));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIPOPGAMEMGR));
            buy = GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEWINPOP, "TweenRoot");
            Assert.Equal("是否花费10钻石购买30体力？", Label(buy.Find("TipMsg")));
            Click(buy.Find("Ensure"));
            // Confirming with 0 diamonds fails with a message.
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "钻石不足"));
            MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", new JsonObject { ["userParam"] = new JsonObject { ["diamond"] = 10 } }, null);
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Diamond == 10));
            // The Fatigue button reopens the buy view, and the earlier transform is reused to
            // confirm.
            Click(Select("Top/Fatigue"));
            Click(buy.Find("Ensure"));
            // 10 diamonds buy 30 fatigue, leaving 0 diamonds. Entering then leaves 30 - 5 = 25.
            Assert.True(GameWorld.Pump(() => Label(Select("Top/Fatigue/Num")) == "30/999"));
            Assert.Equal("0", Label(Select("Top/Diamond/Num")));
            StartLevel(1);
            Assert.Equal("25/999", Label(Hud("Top/Fatigue/Num")));
            Assert.Empty(Engine.Exceptions);
            Leave();
        }
    }

    // plays only chains of three off the goal's colour, until the steps run out
    static void Lose()
    {
        // Each three-cell drag off colour 1 spends a step without advancing the goal, so the steps
        // run out.
        while (GameWorld.Screen(EN_UI_TYPE.POPCHALLENGEBUYSTEPS) == null)
            Drag(Chain(id => id != 1).Take(3).ToList());
    }

    [Fact]
    public void OutOfStepsStepsAreBoughtOrTheLevelFails_TheFailureShowsGoalsAwardsAndCost_AndTriesAgain()
    {
        // One of item 4015 is given at the start, so at least one step purchase can be paid with a
        // held prop.
        using (Servers.GameServers servers = InPopWorld("pop04", new JsonObject { ["4015"] = 1 }))
        {
            StartLevel(1);
            Lose();
            Transform buy = GameWorld.Screen(EN_UI_TYPE.POPCHALLENGEBUYSTEPS).transform;
            Assert.Equal("0", Label(Hud("Steps")));
            Assert.Equal("步数用完了，是否购买5步继续挑战？", Label(buy.Find("Des")));
            // a held one is used (the treasures may have dropped more); none held and no diamonds: the recharge
            while (Singleton<Bag>.Instance().GetItemNum(4015) > 0)
            {
                // Each held 4015 buys 5 steps and closes the buy screen. The loop then loses again
                // until none is left.
                Click(buy.Find("BuyButton"));
                Assert.True(GameWorld.Pump(() => Label(Hud("Steps")) == "5"));
                Assert.Null(GameWorld.Screen(EN_UI_TYPE.POPCHALLENGEBUYSTEPS));
                Lose();
            }
            // With none held and no diamonds, the buy button opens the recharge screen and the
            // steps stay at 0.
            Click(buy.Find("BuyButton"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.RECHARGEVIEW) != null));
            Assert.Equal("0", Label(Hud("Steps")));
            // Closing the buy screen leads to the failure screen.
            Click(buy.Find("CloseButton"));

            Transform failed = GameWorld.Screen(EN_UI_TYPE.POPCHALLENGEFAILED).transform;
            Assert.Equal("第1关", Label(failed.Find("Title")));
            Assert.Equal("6", Label(failed.Find("Goals/Grid/GoalItem(Clone)/Count")));
            Assert.Equal(4, failed.Find("Awards/Grid").GetComponentsInChildren<PopItemIcon>().Length);
            // The failure screen shows a retry cost of 5, matching the fatigue one entry costs.
            Assert.Equal("5", Label(failed.Find("Spend/Num")));
            Click(failed.Find("TryAgain"));
            // Try again restarts with 10 steps and takes the remaining 5 fatigue.
            Assert.True(GameWorld.Pump(() => Label(Hud("Steps")) == "10" && Label(Hud("Top/Fatigue/Num")) == "0/999"));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.POPCHALLENGEFAILED));
            Assert.Empty(Engine.Exceptions);
            Leave();
        }
    }
}
