using System;
using System.Threading;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The leaderboards from the hall's simple rank, against the servers' stand-in with a short round.
public class RanksTests
{
    static Transform Find(EN_UI_TYPE type, string path)
    {
        return GuildTests.View(type).transform.Find(path);
    }

    [Fact]
    public void TheHallsSimpleRankOpensTheLeaderboards_TheWealthBoardListsThePlayers_AndANewRoundNamesLastRoundsChampion()
    {
        using (Servers.GameServers servers = GuildTests.Hall("poorer1"))
        {
            servers.RankRound = TimeSpan.FromSeconds(1);
            GuildTests.Found("穷人会");
            // the other player: back to the login screen, a new account
            Singleton<GameMgr>.Instance().Logout();
            Assert.True(GameWorld.EnterHall("richer1"));
            GuildTests.Wait(() => Find(EN_UI_TYPE.MAINVIEW, "Right/SimpleRank/mRankLabel").GetComponent<UILabel>().text == "未上榜");
            Assert.Equal("0", Find(EN_UI_TYPE.MAINVIEW, "Right/SimpleRank/mScoreLabel").GetComponent<UILabel>().text);

            GuildTests.Click(EN_UI_TYPE.MAINVIEW, "Right/SimpleRank/mRankButton");
            GuildTests.Wait(() => GuildTests.View(EN_UI_TYPE.RANKING) != null && Find(EN_UI_TYPE.RANKING, "m_canjinLabel/1/Number").GetComponent<UILabel>().text != "");
            // the fishing elite board: no gold won from fish yet, an empty pool and no champion
            Assert.True(Find(EN_UI_TYPE.RANKING, "m_RankConent_HasCanJin").gameObject.activeSelf);
            Assert.Equal("0", Find(EN_UI_TYPE.RANKING, "m_canjinLabel/1/Number").GetComponent<UILabel>().text);
            Assert.True(Find(EN_UI_TYPE.RANKING, "m_NoChampion").gameObject.activeSelf);
            Assert.True(Find(EN_UI_TYPE.RANKING, "m_Grid_HasCanJin").GetChild(0).Find("NoRank").gameObject.activeSelf);

            GuildTests.Click(EN_UI_TYPE.RANKING, "m_Button3");
            GuildTests.Wait(() => Find(EN_UI_TYPE.RANKING, "m_RankConent_NoCanJin").gameObject.activeSelf);
            // the rows are unnamed clones: the player's own first, then the board
            Transform grid = Find(EN_UI_TYPE.RANKING, "m_Grid_NoCanJin");
            Assert.Equal("1", grid.GetChild(0).Find("RankNum").GetComponent<UILabel>().text);
            Assert.Equal("richer1", grid.GetChild(1).Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("poorer1", grid.GetChild(2).Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("800", grid.GetChild(2).Find("ItemNum").GetComponent<UILabel>().text);

            Thread.Sleep(1000);
            GuildTests.Click(EN_UI_TYPE.RANKING, "m_Button4");
            GuildTests.Click(EN_UI_TYPE.RANKING, "m_Button3");
            GuildTests.Wait(() => Find(EN_UI_TYPE.RANKING, "m_Last_Week_First_No/Name").GetComponent<UILabel>().text == "richer1");
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheFishKingRankingShowsEachKingsInfo_AndItsEmptyBoard()
    {
        using (GuildTests.Hall("kingfan1", 1))
        {
            GuildTests.Click(EN_UI_TYPE.MAINVIEW, "Left/FishKing");
            GuildTests.Wait(() => GuildTests.View(EN_UI_TYPE.UIFISHKINGRANKING) != null && Find(EN_UI_TYPE.UIFISHKINGRANKING, "m_selfRank/m_labOrder").GetComponent<UILabel>().text != "");
            Assert.Equal("捕获金币鱼王赢取金币奖池", Find(EN_UI_TYPE.UIFISHKINGRANKING, "m_fishKingInfo/m_award").GetComponent<UILabel>().text);
            Assert.Equal("倍率100~300倍！", Find(EN_UI_TYPE.UIFISHKINGRANKING, "m_fishKingInfo/m_rate").GetComponent<UILabel>().text);
            // nobody has caught a fish king: no rows, the player off the board, an empty gold pool
            Assert.Equal(0, Find(EN_UI_TYPE.UIFISHKINGRANKING, "m_grid").childCount);
            Assert.Equal("未上榜", Find(EN_UI_TYPE.UIFISHKINGRANKING, "m_selfRank/m_labOrder").GetComponent<UILabel>().text);
            Assert.Equal("0", Find(EN_UI_TYPE.UIFISHKINGRANKING, "Pool/m_tfAwardPool/1/Label").GetComponent<UILabel>().text);

            // the diamond king's tab: its info, and no gold pool
            GuildTests.Click(EN_UI_TYPE.UIFISHKINGRANKING, "m_toggleDiamond");
            Assert.Equal("捕获钻石鱼王赢取钻石", Find(EN_UI_TYPE.UIFISHKINGRANKING, "m_fishKingInfo/m_award").GetComponent<UILabel>().text);
            GuildTests.Wait(() => !Find(EN_UI_TYPE.UIFISHKINGRANKING, "Pool").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
