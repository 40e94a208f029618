using System;
using System.Collections.Generic;
using System.Threading;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static EN_UI_TYPE;
using static GuildTests;

// The leaderboards from the hall's simple rank, against the servers' stand-in with a short round.
public class RanksTests
{
    [Fact]
    public void TheHallsSimpleRankOpensTheLeaderboards_TheWealthBoardListsThePlayers_AndANewRoundNamesLastRoundsChampion()
    {
        using (Servers.GameServers servers = Hall("poorer1"))
        {
            // A 1-second round lets the test start a new round with a short sleep further down.
            servers.RankRound = TimeSpan.FromSeconds(1);
            Found("穷人会");
            // the other player: back to the login screen, a new account
            Singleton<GameMgr>.Instance().Logout();
            Assert.True(GameWorld.EnterHall("richer1"));
            // A fresh account has no rank yet: 未上榜 with a score of 0.
            Wait(() => Text(MAINVIEW, "Right/SimpleRank/mRankLabel") == "未上榜");
            Assert.Equal("0", Text(MAINVIEW, "Right/SimpleRank/mScoreLabel"));

            Click(MAINVIEW, "Right/SimpleRank/mRankButton");
            // The view opens before the board's answer, so this also waits for the pool label to
            // fill.
            Wait(() => View(RANKING) != null && Text(RANKING, "m_canjinLabel/1/Number") != "");
            // the fishing elite board: no gold won from fish yet, an empty pool and no champion
            Assert.True(Shown(RANKING, "m_RankConent_HasCanJin"));
            Assert.Equal("0", Text(RANKING, "m_canjinLabel/1/Number"));
            Assert.True(Shown(RANKING, "m_NoChampion"));
            // The first row of the empty elite board shows its no-rank mark.
            Assert.True(T(RANKING, "m_Grid_HasCanJin").GetChild(0).Find("NoRank").gameObject.activeSelf);

            // This button opens the wealth board.
            Click(RANKING, "m_Button3");
            Wait(() => Shown(RANKING, "m_RankConent_NoCanJin"));
            // the rows are unnamed clones: the player's own first, then the board
            Transform grid = T(RANKING, "m_Grid_NoCanJin");
            // The own row comes first and puts richer1 at rank 1.
            Assert.Equal("1", grid.GetChild(0).Find("RankNum").GetComponent<UILabel>().text);
            Assert.Equal("richer1", grid.GetChild(1).Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("poorer1", grid.GetChild(2).Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("800", grid.GetChild(2).Find("ItemNum").GetComponent<UILabel>().text);

            // This is a real second, so the 1-second round set above has ended.
            Thread.Sleep(1000);
            // Switching to the other board and back asks the wealth board again, now in the new
            // round.
            Click(RANKING, "m_Button4");
            Click(RANKING, "m_Button3");
            // The champion field names last round's first, richer1.
            Wait(() => Text(RANKING, "m_Last_Week_First_No/Name") == "richer1");
            Assert.Empty(Engine.Exceptions);
        }
    }

    // in the first regular room, the bet raised that many steps, the lock's fire at the gold fish king the GM console
    // calls until it leaves: the only better wins its pool (the amount its claim shows); then back to the hall
    static long WinGoldKingPool(int steps)
    {
        Assert.True(GameWorld.EnterRegularRoom());
        SimpleJson.JsonObject js = new SimpleJson.JsonObject();
        js["fishType"] = (int)FishType.FishKing_Gold;
        PropsTests.Request("gameFrame.gmHandler.startFishKingSystem", js);
        Wait(() => View(UIFISHKINGROOMINFO) != null);
        Transform view = View(UIFISHKINGROOMINFO).transform;
        // Only the lock's fire aims at the king, so it is turned on before the tap.
        PropsTests.Lock();
        GameObject king = null;
        // The king is taken only once it is within 5 units of the centre line; the assignment
        // keeps the fish found.
        Wait(() => (king = new List<GameObject>(PropsTests.Fish.Values).Find(f => f.GetComponent<NormalFish>().FishType == FishType.FishKing_Gold && Mathf.Abs(f.transform.position.x) < 5f)) != null);
        for (int step = 0; step < steps; step++)
            UICamera.Click(GameObject.Find("UI Root/RegularRoom(Clone)/Players/Player_0/m_cannon/Gun6001(Clone)/PlussGun"));
        PropsTests.Tap(king.transform.Find("Fish").position);
        // The room info view is shown and its award part visible only once the pool is won.
        Assert.True(GameWorld.Pump(() => view.gameObject.activeInHierarchy && view.Find("m_tfGetAward").gameObject.activeSelf));
        // The label must hold digits only, or long.Parse throws.
        long won = long.Parse(view.Find("m_labGoldAward").GetComponent<UILabel>().text);
        Singleton<GameMgr>.Instance().QuitRoom();
        Wait(() => Engine.ActiveScene == "MainMenu" && View(MAINVIEW) != null);
        // One more second lets the hall settle before the next sign-in.
        Engine.RunSeconds(1f);
        return won;
    }

    [Fact]
    public void TwoPlayersWinGoldFishKingPools_TheFishKingRankingListsThemBestFirst_WithTheOwnRowAndThePool()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            // Players start at level 5.
            servers.PlayerLevel = 5;
            // A king stays 4 seconds.
            servers.KingSeconds = 4;
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("kingwin1"));
            long first = WinGoldKingPool(0);
            Singleton<GameMgr>.Instance().Logout();
            Assert.True(GameWorld.EnterHall("kingwin2"));
            long second = WinGoldKingPool(1);
            // The raised bet must win a bigger pool than the starting one.
            Assert.True(second > first);

            Click(MAINVIEW, "Left/FishKing");
            // The self rank label is empty until the board's answer arrives.
            Wait(() => View(UIFISHKINGRANKING) != null && Text(UIFISHKINGRANKING, "m_selfRank/m_labOrderSp") != "");
            Assert.Equal("捕获金币鱼王赢取金币奖池", Text(UIFISHKINGRANKING, "m_fishKingInfo/m_award"));
            Assert.Equal("倍率100~300倍！", Text(UIFISHKINGRANKING, "m_fishKingInfo/m_rate"));
            // the gold board: the players by what they won from gold kings, best first; the player's own row; the
            // pool, the board's rate (rankAwardPool) of what was won, in ten digits
            Assert.Equal(2, T(UIFISHKINGRANKING, "m_grid").childCount);
            Assert.Equal("kingwin2", Text(UIFISHKINGRANKING, "m_grid/1/m_labName"));
            Assert.Equal(second.ToString(), Text(UIFISHKINGRANKING, "m_grid/1/m_labScore"));
            Assert.Equal("kingwin1", Text(UIFISHKINGRANKING, "m_grid/2/m_labName"));
            Assert.Equal(first.ToString(), Text(UIFISHKINGRANKING, "m_grid/2/m_labScore"));
            Assert.Equal("1", Text(UIFISHKINGRANKING, "m_selfRank/m_labOrderSp"));
            Assert.Equal(second.ToString(), Text(UIFISHKINGRANKING, "m_selfRank/m_labScore"));
            string pool = "";
            // Cell 10 is the most significant digit, so the cells are read from 10 down to 1.
            for (int digit = 10; digit >= 1; digit--)
                pool += Text(UIFISHKINGRANKING, "Pool/m_tfAwardPool/" + digit + "/Label");
            // For example, first 1000 and second 2000 give (long)(0.02 * 3000) = 60, read as
            // "0000000060"; the cast truncates.
            Assert.Equal(((long)(0.02 * (first + second))).ToString("D10"), pool);

            // the diamond king's tab: its info, nobody won from it, and no gold pool
            Click(UIFISHKINGRANKING, "m_toggleDiamond");
            Assert.Equal("捕获钻石鱼王赢取钻石", Text(UIFISHKINGRANKING, "m_fishKingInfo/m_award"));
            // The pool hides only after the diamond board's answer, hence the wait.
            Wait(() => !Shown(UIFISHKINGRANKING, "Pool"));
            Assert.Equal("未上榜", Text(UIFISHKINGRANKING, "m_selfRank/m_labOrder"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
