/*
 * Plays the boss rooms through the UI against servers whose player level and boss lifetime are set
 * before the client boots. InHall opens the boss list from hall room 1001. Enter joins one boss
 * room and waits for the FishGame scene, the boss room screen and a current boss in FishPoolMngr.
 * The tests read the list's cards, fight the bull with a held press until its catch and award, and
 * wait out the mermaid's short timer until she escapes. Labels inside the room are found by full
 * scene paths built on Room.
 */
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The boss rooms from the start, against the servers' stand-in: the list and its cards, a card the player is too low for,
// the bull's fight up to its catch and award, and the mermaid who swims, stuns a seat and gets away.
public class BossRoomTests
{
    /// <summary>
    /// Scene path of the boss room screen; Label and Parts append child paths to it for
    /// GameObject.Find.
    /// </summary>
    const string Room = "UI Root/BOSSRoom(Clone)";

    /// <summary>
    /// PlayerLevel and BossSeconds must be set before Boot, so the account enters at that level and
    /// bosses last that many seconds; the mermaid test passes 7 instead of 90.
    /// </summary>
    static Servers.GameServers InHall(string account, int level, int bossSeconds = 90)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerLevel = level;
        servers.BossSeconds = bossSeconds;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        // After the list appears, one more engine step runs before the callers read its cards.
        UICamera.Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1001").gameObject);
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.BOSSSELECTROOM) != null));
        Engine.Step();
        return servers;
    }

    /// <summary>
    /// Cards are named by room id under the list's grid; card 0 is the slot whose name shows as
    /// "???".
    /// </summary>
    static string Card(string path)
    {
        return GameWorld.Child(EN_UI_TYPE.BOSSSELECTROOM, "View/BossRoom/Grid/" + path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Entering loads another scene, so the pump first waits for FishGame with the boss room
    /// screen, then for a current boss.
    /// </summary>
    static void Enter(int roomId)
    {
        UICamera.Click(GameWorld.Child(EN_UI_TYPE.BOSSSELECTROOM, "View/BossRoom/Grid/" + roomId + "/m_button").gameObject);
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.BOSSROOM) != null));
        Assert.True(GameWorld.Pump(() => FishPoolMngr.Instance().CurBoss != null));
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// The boss's remaining and total parts as "left/total", e.g. "3/3" for the bull before any
    /// hit.
    /// </summary>
    static string Parts()
    {
        return Label(Room + "/Rank/Tween/BossMsg/componentNum");
    }

    [Fact]
    public void TheListShowsTheBossCards_ACardThePlayerIsTooLowForIsRefused()
    {
        using (InHall("bosslist", 8))
        {
            Assert.Equal("牛魔王", Card("2001/m_bossNameLabel"));
            Assert.Equal("8", Card("2001/m_level"));
            Assert.Equal("1000", Card("2001/m_gold"));
            Assert.Equal("BOSS已出现", Card("2001/m_status"));
            Assert.Equal("美人鱼", Card("2002/m_bossNameLabel"));
            Assert.Equal("10", Card("2002/m_level"));
            Assert.Equal("???", Card("0/m_bossNameLabel"));

            // At level 8 the player clicks the mermaid card, which needs level 10: a popup refuses
            // it, and a second later the scene is still MainMenu.
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.BOSSSELECTROOM, "View/BossRoom/Grid/2002/m_button").gameObject);
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() != null));
            Assert.Equal("等级不足", GameWorld.PopText());
            Engine.RunSeconds(1f);
            Assert.Equal("MainMenu", Engine.ActiveScene);
        }
    }

    [Fact]
    public void TheBullComesOut_HitsShedItsParts_ItsCatchShowsTheRankAndAnAwardThatReachesTheBag()
    {
        using (InHall("bullplayer", 8))
        {
            Enter(2001);
            Assert.Equal("牛魔王巢穴", Label(Room + "/top/RoomName"));
            Assert.NotNull(FishPoolMngr.Instance().CurBoss.GetComponentInChildren<BullDemonKingAnimator>());
            Assert.Equal("3/3", Parts());
            // Nine clicks on the rate button bring the cannon's Rate label to 100.
            for (int i = 0; i < 9; i++)
                UICamera.Click(GameObject.Find(Room + "/Players/Player_0/m_cannon/Gun6001(Clone)/PlussGun"));
            Assert.Equal("100", Label(Room + "/Players/Player_0/m_cannon/Gun6001(Clone)/Rate"));
            // The boss timer is read, 1.5 seconds are run, and the label must have changed, so the
            // countdown is running.
            string time = Label(Room + "/Rank/Tween/BossMsg/Time");
            Engine.RunSeconds(1.5f);
            Assert.NotEqual(time, Label(Room + "/Rank/Tween/BossMsg/Time"));

            // Item 4011's count is saved so that the award can be checked as exactly one more.
            int locks = Singleton<Bag>.Instance().GetItemNum(4011);
            // a held press at the bull, where he stays
            Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(FishPoolMngr.Instance().CurBoss.transform.position)));
            Assert.True(GameWorld.Pump(() => Parts() == "2/3"));
            Assert.True(GameWorld.Pump(() => FishPoolMngr.Instance().BossPart_ID_Dictionary.Count == 1));
            Assert.Equal("bullplayer", Label(Room + "/Rank/Tween/Rank/rank_0/username"));
            GameObject end = null;
            // The screen found by the pump is kept in end and reused for the checks below.
            Assert.True(GameWorld.Pump(() => (end = GameWorld.Screen(EN_UI_TYPE.UIBOSSROOMENDVIEW)) != null && end.transform.Find("BossSuccess").gameObject.activeSelf));
            // The press is released only once the success panel shows, so firing goes on until the
            // catch.
            UICamera.Release();
            Assert.Equal("1", end.transform.Find("BossSuccess/BossSuccess/MingCiLabel").GetComponent<UILabel>().text);
            Assert.Equal(2, end.transform.Find("BossSuccess/BottomLabel").childCount);
            Assert.Equal(locks + 1, Singleton<Bag>.Instance().GetItemNum(4011));
            // The gold after the catch is only checked as a lower bound of 10000.
            Assert.True(Singleton<GameMgr>.Instance().Self.Money >= 10000);

            // back in the hall the bull's room is done
            UICamera.Click(end.transform.Find("BossSuccess/EnsureButton").gameObject);
            // Confirming returns to MainMenu with the boss list open. After one step, the bull's
            // card shows it killed, and clicking it gives a popup at once.
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.BOSSSELECTROOM) != null));
            Engine.Step();
            Assert.Equal("BOSS已被击杀", Card("2001/m_status"));
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.BOSSSELECTROOM, "View/BossRoom/Grid/2001/m_button").gameObject);
            Assert.Equal("BOSS已被击杀，请下次再来", GameWorld.PopText());
        }
    }

    [Fact]
    public void TheMermaidSwims_HerSkillStunsTheSeat_WhenHerTimeIsUpSheGetsAway_TheRanksGoldReachesTheBag()
    {
        // A boss time of 7 seconds keeps the mermaid in the room only briefly, so her escape can
        // be waited for.
        using (InHall("mermaidplayer", 10, 7))
        {
            Enter(2002);
            Transform mermaid = FishPoolMngr.Instance().CurBoss.transform;
            Assert.NotNull(mermaid.GetComponentInChildren<MeiRenYu>());
            Assert.Equal("5/5", Parts());
            Vector3 from = mermaid.position;
            // One second of game time must move her from where she appeared.
            Engine.RunSeconds(1f);
            Assert.NotEqual(from, mermaid.position);

            UIPlayer seat = GameObject.Find(Room + "/Players/Player_0").GetComponent<UIPlayer>();
            // Her skill shows as the player's seat losing CanFire, and she must still be alive at
            // that point.
            Assert.True(GameWorld.RealTime(() => !seat.CanFire));
            Assert.True(Singleton<BossRoomMgr>.Instance().IsBossAlive);
            // Gold is saved while she is alive, so that the award on the end screen can be checked
            // as exactly the difference.
            long gold = (long)Singleton<GameMgr>.Instance().Self.Money;
            Assert.True(GameWorld.RealTime(() => !Singleton<BossRoomMgr>.Instance().IsBossAlive));
            GameObject end = null;
            Assert.True(GameWorld.Pump(() => (end = GameWorld.Screen(EN_UI_TYPE.UIBOSSROOMENDVIEW)) != null && end.transform.Find("BossFail").gameObject.activeSelf));
            Assert.Equal("美人鱼", end.transform.Find("BossFail/BossTaoZou/BossNameLabel").GetComponent<UILabel>().text);
            Assert.NotEqual("", end.transform.Find("BossFail/PaiMing/Value").GetComponent<UILabel>().text);
            Assert.Null(FishPoolMngr.Instance().CurBoss);
            // The gold award label is parsed as an int; if it reads 500, Money must equal the
            // saved gold plus 500.
            Assert.Equal(gold + int.Parse(end.transform.Find("BossFail/JinBiJiangLi/Value").GetComponent<UILabel>().text), (long)Singleton<GameMgr>.Instance().Self.Money);
            UICamera.Click(end.transform.Find("BossFail/EnsureButton").gameObject);
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu"));
        }
    }
}
