using System.Reflection;
using FrameWork;
using Pomelo.DotNetClient;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static EN_UI_TYPE;

// The invite (VIP) room from the start, against the servers' stand-in: a voucher makes a room, whose code is copied,
// sent to the guild and typed on the keypad; players at it share its fish; the owner puts a guest out. The other player
// at the table is an earlier sign-in of this client whose connection is kept open (its requests sent as the game would).
public class InviteRoomTests
{
    /// <summary>
    /// Root path of the regular room screen's clone; Label and the GameObject.Find calls below
    /// prepend it to paths inside that screen.
    /// </summary>
    const string Room = "UI Root/RegularRoom(Clone)/";

    static Servers.GameServers Hall(string account)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerLevel = 3;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        return servers;
    }

    // the connection of the player signed in now, kept open while the game signs in another
    internal static PomeloClient KeepConnection()
    {
        // Reads Net's private m_client by reflection, returns it and sets the field to null, so
        // Net no longer holds this connection. From then on the test owns the returned client and
        // disconnects it at the end.
        FieldInfo field = typeof(Net).GetField("m_client", BindingFlags.NonPublic | BindingFlags.Instance);
        PomeloClient client = (PomeloClient)field.GetValue(MonoSingleton<Net>.Instance());
        field.SetValue(MonoSingleton<Net>.Instance(), null);
        return client;
    }

    /// <summary>
    /// Builds a request from alternating name and value pairs, e.g. Ask(c, route, "code", "123456")
    /// sends {code: "123456"}; an odd count throws on fields[i + 1]. It asserts the request was
    /// sent, then pumps the game while polling this client by hand until the callback has set
    /// answer.
    /// </summary>
    internal static JsonObject Ask(PomeloClient client, string route, params object[] fields)
    {
        JsonObject msg = new JsonObject();
        for (int i = 0; i < fields.Length; i += 2)
            msg[(string)fields[i]] = fields[i + 1];
        JsonObject answer = null;
        Assert.True(client.Request(route, msg, a => answer = a));
        Assert.True(GameWorld.Pump(() => { client.Poll(); return answer != null; }));
        return answer;
    }

    // the kept player sits at the room of the code, as the game's join does
    static void SitDown(PomeloClient client, string code)
    {
        // Verifying the code answers with the table that holds the room. Its tableID is then used
        // to enter roomID 1050 and sit down, and the sit-down reply must carry result 0.
        JsonObject table = (JsonObject)Ask(client, "plaza.plazaHandler.verifyInviteCode", "code", code)["data"];
        Ask(client, "gameFrame.frameHandler.entryRoom", "roomID", 1050, "tableID", table["tableID"]);
        Assert.Equal(0, Utils.GetInt(Ask(client, "gameFrame.frameHandler.requestSitDown", "roomID", 1050, "tableID", table["tableID"]), "result"));
    }

    /// <summary>
    /// Grants count of item id through the GM handler, then pumps until the client's own view
    /// reaches count. The code reads id 2001 as the player's diamonds, 1001 as money and any other
    /// id as the bag count. It waits for at least count, so a player who already holds more passes
    /// at once.
    /// </summary>
    static void Give(int id, int count)
    {
        JsonObject award = new JsonObject();
        award[id.ToString()] = count;
        JsonObject msg = new JsonObject();
        msg["award"] = award;
        MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.gainAward", msg);
        Assert.True(GameWorld.Pump(() => (id == 2001 ? (long)GuildTests.Self.Diamond : id == 1001 ? (long)GuildTests.Self.Money : Singleton<Bag>.Instance().GetItemNum(id)) >= count));
    }

    // the guild hall's treasure, then the create-or-join page's join
    static void JoinByKeypad()
    {
        GuildTests.Click(UIGUILDHALL, "m_btnTreasure");
        GuildTests.Wait(() => GuildTests.View(UIINVITEROOMCREATE) != null);
        GuildTests.Click(UIINVITEROOMCREATE, "m_pageCreateOrJoin/m_btnJoinRoom");
    }

    /// <summary>
    /// Clicks one keypad key per character, each key named by its digit, then confirm; Keys("12")
    /// thus sends a two-digit code.
    /// </summary>
    static void Keys(string digits)
    {
        foreach (char digit in digits)
            GuildTests.Click(UIINPUTROOMNO, "m_gridKeyboard/" + digit);
        GuildTests.Click(UIINPUTROOMNO, "m_btnConfirm");
    }

    static string Label(string path)
    {
        return GameObject.Find(Room + path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void AVoucherBoughtWithDiamondsMakesARoom_ItsCodeIsCopiedAndSentToTheGuild_WhoseMessageSeatsTheOwner_WhoPutsAGuestOut()
    {
        // vipguest1 signs in first and is kept as the guest's connection. The game then signs in
        // as the owner, who founds a guild whose hall has the treasure button.
        using (Hall("vipguest1"))
        {
            PomeloClient guest = KeepConnection();
            GuildTests.SignIn("vipowner1");
            GuildTests.Found("海之家");
            GuildTests.Click(UIGUILDHALL, "m_btnTreasure");
            GuildTests.Wait(() => GuildTests.View(UIINVITEROOMCREATE) != null);
            Assert.True(GuildTests.Shown(UIINVITEROOMCREATE, "m_pageCreateOrJoin"));

            // no voucher: one is offered for diamonds, which are not had yet
            GuildTests.Click(UIINVITEROOMCREATE, "m_pageCreateOrJoin/m_btnCreateRoom");
            // The exchange costs 10 diamonds. With none it is refused; after Give(2001, 20) the
            // second attempt succeeds and leaves 20 − 10 = 10, which the diamond check below
            // asserts.
            Assert.Equal("没有贵宾房令牌，是否花费10钻石兑换一个？", GuildTests.Text(TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            GuildTests.Click(TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            Assert.Equal("钻石不足，无法兑换", GameWorld.PopText());
            Give(2001, 20);
            GuildTests.Click(UIINVITEROOMCREATE, "m_pageCreateOrJoin/m_btnCreateRoom");
            GuildTests.Click(TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            GuildTests.Wait(() => GuildTests.Shown(UIINVITEROOMCREATE, "m_pageAlreadyCreated"));
            // The room code label must hold exactly six digits, which the keypad checks further
            // down rely on.
            string code = GuildTests.Text(UIINVITEROOMCREATE, "m_pageAlreadyCreated/m_labRoomNo");
            Assert.Matches("^[0-9]{6}$", code);
            Assert.Equal(10UL, GuildTests.Self.Diamond);
            // After the room is made, the bag holds no item 4601.
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(4601));

            GuildTests.Click(UIINVITEROOMCREATE, "m_pageAlreadyCreated/m_btnCopyRoomNo");
            Assert.Equal("房间号已复制", GameWorld.PopText());
            GuildTests.Click(UIINVITEROOMCREATE, "m_pageAlreadyCreated/m_tfInviteMessage/m_btnSendInviteMsg");
            // Sending the invite to the guild pops the POPS_GUILD_SENDINVITEMSG_02 message and
            // closes the create screen.
            GuildTests.WaitPop("POPS_GUILD_SENDINVITEMSG_02");
            Assert.Null(GuildTests.View(UIINVITEROOMCREATE));

            // the invite in the guild's feed opens the keypad with the code, which seats its owner at chair 0
            GuildTests.Wait(() => GuildTests.T(UIGUILDHALL, "m_tfMessage/m_scrollview/m_tfInviteMessage(Clone)") != null);
            GuildTests.Tap(GuildTests.T(UIGUILDHALL, "m_tfMessage/m_scrollview/m_tfInviteMessage(Clone)"));
            // Tapping the invite fills the keypad with the code, so the sixth slot shows its last
            // digit, code[5].
            Assert.Equal(code[5].ToString(), GuildTests.Text(UIINPUTROOMNO, "m_labelRoomNo/6"));
            GuildTests.Click(UIINPUTROOMNO, "m_btnConfirm");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(REGULARROOM) != null));
            // The owner is the first player seated and must get chair 0.
            Assert.Equal(0, GuildTests.Self.ChairId);
            Assert.Equal("房间号：" + code, Label("m_tfInviteRoomInfo/m_labRoomNo"));

            // a guest sits down beside the owner, whose tap on the guest's cannon offers to put the guest out
            SitDown(guest, code);
            // The guest's arrival shows as a cannon under Player_1. Engine.Step then runs one more
            // frame before the guest's name label is read.
            Assert.True(GameWorld.Pump(() => GameObject.Find(Room + "Players/Player_1/m_cannon/Gun6001(Clone)") != null));
            Engine.Step();
            Assert.Equal("vipguest1", Label("Players/Player_1/m_PlayerInfo/userName"));
            UICamera.Click(GameObject.Find(Room + "Players/Player_1/m_cannon/Gun6001(Clone)"));
            Assert.True(GameWorld.Pump(() => GameObject.Find(Room + "Players/Player_1/m_btnKickPlayer") != null));
            UICamera.Click(GameObject.Find(Room + "Players/Player_1/m_btnKickPlayer"));
            Assert.Equal("确定要踢出该玩家吗？", GuildTests.Text(TWOBUTTONPOPVIEW, "TweenRoot/TipMsg"));
            GuildTests.Click(TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            // Putting the guest out removes Player_1 from the screen. The guest's kept connection
            // is then closed, and the game is told it left the room with a null message.
            Assert.True(GameWorld.Pump(() => GameObject.Find(Room + "Players/Player_1") == null));
            guest.Disconnect();
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }

    [Fact]
    public void AGuestTypesTheCode_ShortOrWrongCodesAreRefused_ThenSharesTheFishScoreRankingAndRules_UntilPutOut()
    {
        // vipowner2 is the kept connection this time: it makes the room from a granted voucher and
        // sits down. The game then signs in as the guest.
        using (Hall("vipowner2"))
        {
            // the bag's voucher makes the room
            Give(4601, 1);
            GuildTests.Tap(GameWorld.Child(MAINVIEW, "Bottom/Bag"));
            GuildTests.Click(PLAYERMSG, "Bag/ItemList/Grid/4601");
            Assert.Equal("使用", GuildTests.Text(PLAYERMSG, "Bag/Detail/m_labUseItem"));
            GuildTests.Click(PLAYERMSG, "Bag/Detail/m_btnUseItem");
            GuildTests.Confirm();
            GuildTests.Wait(() => GuildTests.View(UIINVITEROOMCREATE) != null);
            string code = GuildTests.Text(UIINVITEROOMCREATE, "m_pageAlreadyCreated/m_labRoomNo");
            GuildTests.Click(UIINVITEROOMCREATE, "m_btnClose");
            PomeloClient owner = KeepConnection();
            SitDown(owner, code);

            GuildTests.SignIn("vipguest2");
            GuildTests.Found("客人会");
            Give(1001, 20000);
            JoinByKeypad();
            // Two digits are refused with the six-digit prompt. AC clears the entry, and a code
            // other than the room's own is then refused with TEXT_INVITEROOM_MESSAGE_04.
            Keys("12");
            Assert.Equal("请输入6位房间号", GameWorld.PopText());
            GuildTests.Click(UIINPUTROOMNO, "m_gridKeyboard/AC");
            // Chooses a six-digit code that differs from the real one: 888888 when the room's code
            // happens to be 999999.
            Keys(code == "999999" ? "888888" : "999999");
            GuildTests.WaitPop("TEXT_INVITEROOM_MESSAGE_04");
            JoinByKeypad();
            Keys(code);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(REGULARROOM) != null));
            // The owner already holds chair 0, so the guest joining by keypad gets chair 1.
            Assert.Equal(1, GuildTests.Self.ChairId);
            Assert.Equal("vipowner2", Label("Players/Player_0/m_PlayerInfo/userName"));

            // a catch counts for the table's score and the ranking; the levels' table shows
            Assert.True(GameWorld.Pump(() =>
            {
                // Each pump round presses and releases on the first live fish within 5 units of
                // the centre, then runs 0.2 seconds. It repeats until the room's total fish score
                // is above zero.
                foreach (GameObject fish in FishPoolMngr.Instance().Fish_ID_Dictionary.Values)
                {
                    if (Mathf.Abs(fish.transform.position.x) < 5f && !fish.GetComponent<NormalFish>().IsFishDead)
                    {
                        Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(fish.transform.position)));
                        UICamera.Release();
                        break;
                    }
                }
                Engine.RunSeconds(0.2f);
                return Singleton<InviteRoomMgr>.Instance().TotalFishScore > 0;
            }));
            ulong score = Singleton<InviteRoomMgr>.Instance().TotalFishScore;
            // The score label shows the formatted total over a 10.0万 target.
            Assert.Equal(Utils.FormartGoldNum(score) + "/10.0万", Label("m_tfInviteRoomInfo/m_labCurrentScore"));
            UICamera.Click(GameObject.Find(Room + "m_tfInviteRoomInfo/m_tfRanking"));
            GuildTests.Wait(() => GuildTests.View(UIINVITEROOMRANKING) != null && GuildTests.T(UIINVITEROOMRANKING, "m_gridRanking").childCount > 0);
            Assert.Equal("vipguest2", GuildTests.Text(UIINVITEROOMRANKING, "m_gridRanking/" + GuildTests.Self.Uid + "/PlayerName"));
            GuildTests.Click(UIINVITEROOMRANKING, "m_btnClose");
            UICamera.Click(GameObject.Find(Room + "m_tfInviteRoomInfo/m_tfRuleDesc"));
            Assert.Equal(3, GuildTests.T(UIINVITEROOMRULE, "m_gridGrade").childCount);

            // the owner puts the guest out: back in the hall, told so
            Ask(owner, "gameFrame.playerHandler.kickPlayer", "roomID", 1050, "tableID", Singleton<GameMgr>.Instance().TableId, "chairID", 1);
            GuildTests.Wait(() => GuildTests.View(ONEBUTTONPOP) != null);
            Assert.Equal("您已被房主请出贵宾房", GuildTests.Text(ONEBUTTONPOP, "Frame/TipText"));
            Assert.False(Singleton<GameMgr>.Instance().IsPlaying);
            owner.Disconnect();
        }
    }
}
