using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static EN_UI_TYPE;
using static GuildTests;

// Chat: the world chat from the hall with the horn item, and a table's chat, against the servers' stand-in.
public class ChatTests
{
    /// <summary>
    /// Each line reopens the world chat from the hall's bottom bar, then types into its input and
    /// commits it.
    /// </summary>
    static void Send(string text)
    {
        Click(MAINVIEW, "Bottom/WorldChat");
        Type(UIWORLDCHAT, "Input", text);
        Click(UIWORLDCHAT, "Commit");
    }

    [Fact]
    public void AWorldChatLineUsesAHornAndRunsInEveryonesMarquee_WithoutAHornOrMoneyTheGameSaysSo()
    {
        using (Hall("talker1", 1))
        {
            // An empty line gets its own refusal rather than the lack of diamonds, so emptiness is
            // checked before any horn or diamond check.
            Send("");
            Assert.Equal(Localization.Get("TEXT_ITEM_ERROR_09"), GameWorld.PopText());
            // no horn, and no diamonds to buy one
            Send("大家好");
            Assert.Equal(string.Format(Localization.Get("LACK_OF_ITEM"), "钻石"), GameWorld.PopText());

            // the guild's first box pays 50 diamonds; two horns bought in the shop
            Found("喇叭会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, null);
            // Each request is sent only from the previous one's answer. The box's diamonds are in
            // before the first buy, and the second buy follows the first.
            Guild.GetMissionAward(1, ok => Guild.GetMissionBoxAward(0, ok2 =>
                MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, new JsonObject { ["goodsId"] = 30037 }, res =>
                    MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, new JsonObject { ["goodsId"] = 30037 }))));
            // The buys answer later, so the test waits on the bag. Two buys make the count of 3101
            // reach 2.
            Wait(() => Singleton<Bag>.Instance().GetItemNum(3101) == 2);
            Click(MAINVIEW, "Bottom/WorldChat");
            Assert.Equal("X2", Text(UIWORLDCHAT, "Nums"));
            // The expected marquee text keeps the {笑} tag as typed and masks the last two
            // characters as **.
            Send("大家好{笑}傻逼");
            // the line's answer (its pop) comes after the bag's push
            Wait(() => Singleton<Bag>.Instance().GetItemNum(3101) == 1 && GameWorld.Answered());
            // the line runs as danmaku (the hall's default)
            Wait(() => GameObject.Find("PaoMaDengPool") != null);
            Transform pool = GameObject.Find("PaoMaDengPool").transform;
            // The newest line is the pool's last child. It is drawn as [FFFFFF] colour, the
            // sender's name, a colon, the text, then [-].
            Assert.Equal("[FFFFFF]talker1:大家好{笑}**[-]", pool.GetChild(pool.childCount - 1).GetComponent<UILabel>().text);

            // the horn cools down before the next line
            Click(MAINVIEW, "Bottom/WorldChat");
            // One horn was spent by the line before.
            Assert.Equal("X1", Text(UIWORLDCHAT, "Nums"));
            Send("再来");
            // The next line, sent at once, is refused with its own text even though a horn is
            // still in the bag.
            Assert.Equal(Localization.Get("TEXT_ITEM_ERROR_10"), GameWorld.PopText());
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the player's own cannon opens its menu, whose chat button opens the table chat
    static void OpenTableChat()
    {
        // Seat 0 is this player's own seat, and its cannon's object opens the quick menu.
        Tap(GameObject.Find("UI Root/RegularRoom(Clone)/Players/Player_0/m_cannon/Gun6001(Clone)").transform);
        Click(UIRAGEPAOTAISELECT, "m_ChatView");
        Wait(() => View(UICHAT) != null);
    }

    [Fact]
    public void AtATableAnEmojiAndAQuickPhraseShowOverThePlayersSeat_OneEveryFiveSeconds()
    {
        using (Hall("chatter1", 1))
        {
            Assert.True(GameWorld.EnterRegularRoom());
            // the game's clock starts at 0: past the first five seconds
            Engine.RunSeconds(5);
            OpenTableChat();
            // The emoji grid holds three emojis.
            Assert.Equal(3, T(UICHAT, "m_gridEmoji").childCount);
            Click(UICHAT, "m_gridEmoji/emoji_2");
            Wait(() => View(UIACTIONPOP) != null && View(UIACTIONPOP).transform.childCount > 1);
            // The bubble is taken as child 1, so the wait above asks for more than one child.
            Transform bubble = View(UIACTIONPOP).transform.GetChild(1);
            Assert.Equal("emoji_2", bubble.Find("Emoji").GetComponent<UISprite>().spriteName);
            // An emoji bubble keeps its text label hidden.
            Assert.False(bubble.Find("Label").gameObject.activeSelf);

            OpenTableChat();
            Click(UICHAT, "m_toggleQuickchat");
            Click(UICHAT, "m_gridQuickchat/2/Box");
            // The phrase comes less than five seconds after the emoji, so it is refused.
            Assert.Equal(Localization.Get("TEXT_SPEAK_TOO_FAST"), GameWorld.PopText());
            Engine.RunSeconds(5);
            OpenTableChat();
            Click(UICHAT, "m_toggleQuickchat");
            Click(UICHAT, "m_gridQuickchat/2/Box");
            // The same bubble object shows the phrase: its label turns on.
            Wait(() => bubble.Find("Label").gameObject.activeSelf);
            Assert.Equal("运气真好！", bubble.Find("Label").GetComponent<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
            // leaving, so that the next start finds no game going on
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
