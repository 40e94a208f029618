using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static EN_UI_TYPE;
using static GuildTests;

// The puzzle board from the hall and the guild's piece exchange, against the servers' stand-in.
public class PuzzleTests
{
    // the signed-in member claims the sign-in task and the guild's first mission box: one of each puzzle piece
    static void EarnPieces()
    {
        // The box claim is sent only from the task claim's callback, so the two requests never
        // overlap.
        Guild.GetMissionAward(1, ok => Guild.GetMissionBoxAward(0));
        // Both claims answer asynchronously, so this waits on the bag instead of on the calls.
        Wait(() => Singleton<Bag>.Instance().GetItemNum(9109) == 1);
    }

    [Fact]
    public void ThePuzzleShowsTheCollectedPieces_PlacedOneByOneOrAllAtOnce_AndTheFullBoardPaysItsAward()
    {
        using (Hall("puzzler1"))
        {
            Found("拼图会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, null);
            EarnPieces();
            Click(MAINVIEW, "Left/Puzzle");
            Wait(() => View(UIPUZZLE) != null);
            // The fifth slot of the piece list counts the one piece just earned.
            Assert.Equal("1", Text(UIPUZZLE, "mSelectView/grid/5/Label"));
            // the claim shows once the board is full
            Assert.False(Shown(UIPUZZLE, "mGetAwardBtn"));
            // Pieces 1 and 2 go on one at a time, each waiting for its count to drop to 0 before
            // the next.
            for (int i = 1; i <= 2; i++)
            {
                Click(UIPUZZLE, "mSelectView/grid/" + i);
                Click(UIPUZZLE, "mPutBtn");
                // Wait returns before the loop moves on, so the lambda still reads this pass's i.
                Wait(() => Text(UIPUZZLE, "mSelectView/grid/" + i + "/Label") == "0");
            }
            // one key places every piece still held, each asked for while the others wait for their answers
            Click(UIPUZZLE, "m_btnOneKeyPlace");
            // The claim button appearing is the sign that the board is full.
            Wait(() => Shown(UIPUZZLE, "mGetAwardBtn"));
            // A placed piece shows its cell untinted.
            Assert.Equal(Color.white, T(UIPUZZLE, "mMainGrid/9").GetComponent<UITexture>().color);
            // Placing again once the board is full is refused with a popped text, not a server
            // round.
            Click(UIPUZZLE, "mSelectView/grid/1");
            Click(UIPUZZLE, "mPutBtn");
            Assert.Equal(Localization.Get("ERROR_PUZZLE_02"), GameWorld.PopText());

            Click(UIPUZZLE, "mGetAwardBtn");
            Wait(() => View(GETITEMANI) != null);
            // the box's 50 diamonds and the puzzle's 100
            Assert.Equal(150UL, Self.Diamond);
            // Paying the award clears the board, so piece 1 no longer counts as placed.
            Assert.False(Singleton<PuzzleMgr>.Instance().CheckSinglePuzzleIsDown(1));
            // Any exception logged by the client fails the test, even one the UI swallowed.
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AGuildmateTakesAPuzzlePieceOffer_AndBothSeeItInTheExchangeRecords()
    {
        using (Boot())
        {
            SignIn("trader1");
            Found("交换会");
            // trader2 must be in trader1's guild, or the offer never reaches its feed.
            Join("trader1", "trader2");
            EarnPieces();
            SignIn("trader2");
            EarnPieces();
            // trader1 offers the first piece for the second
            SignIn("trader1");
            Open(UIGameMsgType.UINotify_Swich_PuzzleUI, UIPUZZLE);
            Click(UIPUZZLE, "mSelectView/grid/1");
            Click(UIPUZZLE, "mDonateBtn");
            Wait(() => Shown(UIPUZZLE, "m_SelectPuzzleView"));
            // Confirming before a wanted piece is chosen is refused on the client.
            Click(UIPUZZLE, "m_SelectPuzzleView/m_tfEnsure");
            Assert.Equal(Localization.Get("TEXT_GUILD_LABEL_49"), GameWorld.PopText());
            // The second toggle is the piece asked for in return.
            Click(UIPUZZLE, "m_SelectPuzzleView/mToggleGroup/2");
            Click(UIPUZZLE, "m_SelectPuzzleView/m_tfEnsure");
            WaitPop("POPS_GUILD_PUZZLE_SENDSUCCESS");
            // The offered piece (9101) leaves the bag as soon as the offer is sent.
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(9101));

            // trader2 takes it from the guild's message feed, one guild operation each 5 seconds on a client
            SignIn("trader2");
            Wait(() => Guild.MessageQueue.Count == 3);
            Open(UIGameMsgType.UINotify_Switch_GuildHall, UIGUILDHALL);
            // The list holds one row more than the feed's three messages; the offer is its last
            // child.
            Wait(() => T(UIGUILDHALL, "m_tfMessage/m_scrollview").childCount == 4);
            Transform offer = T(UIGUILDHALL, "m_tfMessage/m_scrollview").GetChild(3);
            // The offer's first name label is the piece asked for, not the one given.
            Assert.Equal("海洋拼图2", offer.Find("m_labPuzzleName1").GetComponent<UILabel>().text);
            // trader2's previous guild operation was under 5 seconds ago, so this first tap is
            // refused.
            Tap(offer);
            Assert.Equal(Localization.Get("POPS_GUILD_OPERATE_FREQUENT"), GameWorld.PopText());
            Engine.RunSeconds(5);
            Tap(offer);
            Confirm();
            // The swap is done when the taker holds a second 9101 and no 9102.
            Wait(() => Singleton<Bag>.Instance().GetItemNum(9101) == 2 && Singleton<Bag>.Instance().GetItemNum(9102) == 0);

            Open(UIGameMsgType.UINotify_Switch_PuzzleExchange, UIPUZZLEEXCHANGE);
            Wait(() => T(UIPUZZLEEXCHANGE, "m_grid").childCount == 1);
            // each row reads "<taker> gave X for <offerer>'s Y", the viewer named 我
            Assert.Equal("用海洋拼图2x1成功交换", Text(UIPUZZLEEXCHANGE, "m_grid/1/m_labConsumeItemName"));
            Assert.Equal("trader1", Text(UIPUZZLEEXCHANGE, "m_grid/1/m_labIncomeName"));
            Assert.Equal("海洋拼图1x1", Text(UIPUZZLEEXCHANGE, "m_grid/1/m_labIncomeItemName"));
            // The exchange view is switched shut before the player changes.
            Utils.Notify(UIGameMsgType.UINotify_Switch_PuzzleExchange, null);
            SignIn("trader1");
            // trader1 now holds two of the piece asked for.
            Assert.Equal(2, Singleton<Bag>.Instance().GetItemNum(9102));
            Open(UIGameMsgType.UINotify_Switch_PuzzleExchange, UIPUZZLEEXCHANGE);
            // The offerer's row names the taker and calls the viewer 我.
            Wait(() => Text(UIPUZZLEEXCHANGE, "m_grid/1/m_labConsumeName") == "trader2");
            Assert.Equal("用海洋拼图2x1成功交换", Text(UIPUZZLEEXCHANGE, "m_grid/1/m_labConsumeItemName"));
            Assert.Equal("我", Text(UIPUZZLEEXCHANGE, "m_grid/1/m_labIncomeName"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
