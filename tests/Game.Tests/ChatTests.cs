using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Chat: the world chat from the hall with the horn item, against the servers' stand-in.
public class ChatTests
{
    static UILabel Label(EN_UI_TYPE type, string path)
    {
        return GuildTests.View(type).transform.Find(path).GetComponent<UILabel>();
    }

    static void Send(string text)
    {
        GuildTests.Click(EN_UI_TYPE.MAINVIEW, "Bottom/WorldChat");
        GuildTests.View(EN_UI_TYPE.UIWORLDCHAT).transform.Find("Input").GetComponent<UIInput>().value = text;
        GuildTests.Click(EN_UI_TYPE.UIWORLDCHAT, "Commit");
    }

    [Fact]
    public void AWorldChatLineUsesAHornAndRunsInEveryonesMarquee_WithoutAHornOrMoneyTheGameSaysSo()
    {
        using (GuildTests.Hall("talker1", 1))
        {
            Send("");
            Assert.Equal(Localization.Get("TEXT_ITEM_ERROR_09"), GameWorld.PopText());
            // no horn, and no diamonds to buy one
            Send("大家好");
            Assert.Equal(string.Format(Localization.Get("LACK_OF_ITEM"), "钻石"), GameWorld.PopText());

            // the guild's first box pays 50 diamonds; two horns bought in the shop
            GuildTests.Found("喇叭会");
            Utils.Notify(UIGameMsgType.UINotify_Switch_GuildHall, null);
            Singleton<GuildMgr>.Instance().GetMissionAward(1, ok => Singleton<GuildMgr>.Instance().GetMissionBoxAward(0, ok2 =>
                MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, new JsonObject { ["goodsId"] = 30037 }, res =>
                    MonoSingleton<Net>.Instance().Request(RequestPro.buyGoodsFromShop, new JsonObject { ["goodsId"] = 30037 }))));
            GuildTests.Wait(() => Singleton<Bag>.Instance().GetItemNum(3101) == 2);
            GuildTests.Click(EN_UI_TYPE.MAINVIEW, "Bottom/WorldChat");
            Assert.Equal("X2", Label(EN_UI_TYPE.UIWORLDCHAT, "Nums").text);
            Send("大家好傻逼");
            GuildTests.Wait(() => Singleton<Bag>.Instance().GetItemNum(3101) == 1);
            // the line runs as danmaku (the hall's default)
            GuildTests.Wait(() => GameObject.Find("PaoMaDengPool") != null);
            Transform pool = GameObject.Find("PaoMaDengPool").transform;
            Assert.Equal("[FFFFFF]talker1:大家好**[-]", pool.GetChild(pool.childCount - 1).GetComponent<UILabel>().text);

            // the horn cools down before the next line
            GuildTests.Click(EN_UI_TYPE.MAINVIEW, "Bottom/WorldChat");
            Assert.Equal("X1", Label(EN_UI_TYPE.UIWORLDCHAT, "Nums").text);
            Send("再来");
            Assert.Equal(Localization.Get("TEXT_ITEM_ERROR_10"), GameWorld.PopText());
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the player's own cannon opens its menu, whose chat button opens the table chat
    static void OpenTableChat()
    {
        UICamera.Click(GameObject.Find("UI Root/RegularRoom(Clone)/Players/Player_0/m_cannon/Gun6001(Clone)"));
        Engine.Step();
        GuildTests.Click(EN_UI_TYPE.UIRAGEPAOTAISELECT, "m_ChatView");
        GuildTests.Wait(() => GuildTests.View(EN_UI_TYPE.UICHAT) != null);
    }

    [Fact]
    public void AtATableAnEmojiAndAQuickPhraseShowOverThePlayersSeat_OneEveryFiveSeconds()
    {
        using (GuildTests.Hall("chatter1", 1))
        {
            Assert.True(GameWorld.EnterRegularRoom());
            // the game's clock starts at 0: past the first five seconds
            Engine.RunSeconds(5);
            OpenTableChat();
            Transform emoji = GuildTests.View(EN_UI_TYPE.UICHAT).transform.Find("m_gridEmoji");
            Assert.Equal(3, emoji.childCount);
            UICamera.Click(emoji.Find("emoji_2").gameObject);
            GuildTests.Wait(() => GuildTests.View(EN_UI_TYPE.UIACTIONPOP) != null && GuildTests.View(EN_UI_TYPE.UIACTIONPOP).transform.childCount > 1);
            Transform bubble = GuildTests.View(EN_UI_TYPE.UIACTIONPOP).transform.GetChild(1);
            Assert.Equal("emoji_2", bubble.Find("Emoji").GetComponent<UISprite>().spriteName);
            Assert.False(bubble.Find("Label").gameObject.activeSelf);

            OpenTableChat();
            GuildTests.Click(EN_UI_TYPE.UICHAT, "m_toggleQuickchat");
            GuildTests.Click(EN_UI_TYPE.UICHAT, "m_gridQuickchat/2/Box");
            Assert.Equal(Localization.Get("TEXT_SPEAK_TOO_FAST"), GameWorld.PopText());
            Engine.RunSeconds(5);
            OpenTableChat();
            GuildTests.Click(EN_UI_TYPE.UICHAT, "m_toggleQuickchat");
            GuildTests.Click(EN_UI_TYPE.UICHAT, "m_gridQuickchat/2/Box");
            GuildTests.Wait(() => bubble.Find("Label").gameObject.activeSelf);
            Assert.Equal("运气真好！", bubble.Find("Label").GetComponent<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
            // leaving, so that the next start finds no game going on
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
