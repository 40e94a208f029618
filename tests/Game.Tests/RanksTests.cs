using System;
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
            servers.RankRound = TimeSpan.FromSeconds(1);
            Found("穷人会");
            // the other player: back to the login screen, a new account
            Singleton<GameMgr>.Instance().Logout();
            Assert.True(GameWorld.EnterHall("richer1"));
            Wait(() => Text(MAINVIEW, "Right/SimpleRank/mRankLabel") == "未上榜");
            Assert.Equal("0", Text(MAINVIEW, "Right/SimpleRank/mScoreLabel"));

            Click(MAINVIEW, "Right/SimpleRank/mRankButton");
            Wait(() => View(RANKING) != null && Text(RANKING, "m_canjinLabel/1/Number") != "");
            // the fishing elite board: no gold won from fish yet, an empty pool and no champion
            Assert.True(Shown(RANKING, "m_RankConent_HasCanJin"));
            Assert.Equal("0", Text(RANKING, "m_canjinLabel/1/Number"));
            Assert.True(Shown(RANKING, "m_NoChampion"));
            Assert.True(T(RANKING, "m_Grid_HasCanJin").GetChild(0).Find("NoRank").gameObject.activeSelf);

            Click(RANKING, "m_Button3");
            Wait(() => Shown(RANKING, "m_RankConent_NoCanJin"));
            // the rows are unnamed clones: the player's own first, then the board
            Transform grid = T(RANKING, "m_Grid_NoCanJin");
            Assert.Equal("1", grid.GetChild(0).Find("RankNum").GetComponent<UILabel>().text);
            Assert.Equal("richer1", grid.GetChild(1).Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("poorer1", grid.GetChild(2).Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("800", grid.GetChild(2).Find("ItemNum").GetComponent<UILabel>().text);

            Thread.Sleep(1000);
            Click(RANKING, "m_Button4");
            Click(RANKING, "m_Button3");
            Wait(() => Text(RANKING, "m_Last_Week_First_No/Name") == "richer1");
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheFishKingRankingShowsEachKingsInfo_AndItsEmptyBoard()
    {
        using (Hall("kingfan1", 1))
        {
            Click(MAINVIEW, "Left/FishKing");
            Wait(() => View(UIFISHKINGRANKING) != null && Text(UIFISHKINGRANKING, "m_selfRank/m_labOrder") != "");
            Assert.Equal("捕获金币鱼王赢取金币奖池", Text(UIFISHKINGRANKING, "m_fishKingInfo/m_award"));
            Assert.Equal("倍率100~300倍！", Text(UIFISHKINGRANKING, "m_fishKingInfo/m_rate"));
            // nobody has caught a fish king: no rows, the player off the board, an empty gold pool
            Assert.Equal(0, T(UIFISHKINGRANKING, "m_grid").childCount);
            Assert.Equal("未上榜", Text(UIFISHKINGRANKING, "m_selfRank/m_labOrder"));
            Assert.Equal("0", Text(UIFISHKINGRANKING, "Pool/m_tfAwardPool/1/Label"));

            // the diamond king's tab: its info, and no gold pool
            Click(UIFISHKINGRANKING, "m_toggleDiamond");
            Assert.Equal("捕获钻石鱼王赢取钻石", Text(UIFISHKINGRANKING, "m_fishKingInfo/m_award"));
            Wait(() => !Shown(UIFISHKINGRANKING, "Pool"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
