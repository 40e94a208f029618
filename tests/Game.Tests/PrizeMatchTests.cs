using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The prize and free matches from the start, against the servers' stand-in: the room list with its award table,
// registering and cancelling, the room that fills and is about to open, a fee the player can't pay, a round played to
// its result and award, a challenge again whose seat starts with no score and, after kills answered late, shows the
// chips the stand-in holds, left and spent, and entering again once the chips are spent.
public class PrizeMatchTests
{
    /// <summary>
    /// Paths for GameObject.Find, under the UI root of the list, the room and the end view.
    /// </summary>
    const string List = "UI Root/AwardSelectRoom(Clone)/";
    const string Room = "UI Root/GrandPrix(Clone)/";
    const string End = "UI Root/UIGrandGameOver(Clone)/";

    static Servers.GameServers InList(string account, int matchSeconds = 60)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        // Level 6 meets the "level 6" condition shown when signing up for 3201.
        servers.PlayerLevel = 6;
        servers.MatchSeconds = matchSeconds;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        UICamera.Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1002").gameObject);
        // The free room's cell showing means the room list has arrived.
        Assert.True(GameWorld.Pump(() => Shown(List + "ListBg/UIGrid/3101")));
        return servers;
    }

    internal static bool Shown(string path)
    {
        // False both when the object is absent and when it is inactive.
        GameObject go = GameObject.Find(path);
        return go != null && go.activeInHierarchy;
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    static void Click(string path)
    {
        Assert.True(Shown(path), path);
        UICamera.Click(GameObject.Find(path));
        Engine.Step();
    }

    static void Tab(int tab, int roomId)
    {
        Click(List + "Tab/" + tab);
        Assert.True(GameWorld.Pump(() => Shown(List + "ListBg/UIGrid/" + roomId)));
    }

    // the room's cell shows this button, and that count of players
    static bool Cell(int roomId, string button, string players)
    {
        string cell = List + "ListBg/UIGrid/" + roomId + "/";
        return Shown(cell + button) && Label(cell + "MatcherNum") == players;
    }

    // clicks there and waits for the list the game asks for again after the answer
    static void ClickAndRelist(string path, int roomId)
    {
        // The answer replaces the room object, so a reference that differs from the one held shows
        // the new list has arrived.
        PrizeRoom listed = Singleton<RoomMgr>.Instance().PrizeRoomById(roomId);
        UICamera.Click(GameObject.Find(path));
        Assert.True(GameWorld.Pump(() => Singleton<RoomMgr>.Instance().PrizeRoomById(roomId) != listed));
        Engine.Step();
    }

    // from the free room's cell, signing up at the tip, up to the seated room
    internal static void EnterTheFreeRoom()
    {
        Click(List + "ListBg/UIGrid/3101/JoinBtn");
        Assert.Equal("免费赛", Label(List + "TipIsOrNot/RoomName"));
        Click(List + "TipIsOrNot/Ensure");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.GRANDPRIX) != null));
    }

    static Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    [Fact]
    public void TheListShowsTheRoomsAndAwards_SigningUpAndCancellingChangeTheState_AFullRoomIsAboutToOpen()
    {
        using (InList("prizelist"))
        {
            Assert.Equal("免费赛", Label(List + "ListBg/UIGrid/3101/MatchName"));
            Assert.Equal("可挑战3次", Label(List + "ListBg/UIGrid/3101/ChallengeCount"));
            Click(List + "ListBg/UIGrid/3101/DescBtn");
            Assert.True(GameWorld.Pump(() => Shown(List + "RoomDesc")));
            Assert.Equal("每次挑战获得500代币，比赛结束时按积分排名发放奖励", Label(List + "RoomDesc/DescBg/List1/content"));
            Assert.Equal("第2-3名", Label(List + "RoomDesc/DescBg/List2/1/rank"));
            Assert.Equal("2000", Label(List + "RoomDesc/DescBg/List2/1/Grid/Item(Clone)/Num"));
            Click(List + "RoomDesc/CloseBtn");

            Tab(1, 3201);
            Assert.True(Cell(3201, "ApplyBtn", "2/4"));
            Click(List + "ListBg/UIGrid/3201/ApplyBtn");
            Assert.True(GameWorld.Pump(() => Shown(List + "TipIsOrNot")));
            Assert.Equal("等级达到6级", Label(List + "TipIsOrNot/Condition"));
            ClickAndRelist(List + "TipIsOrNot/Ensure", 3201);
            Assert.True(Cell(3201, "CancelApplyBtn", "3/4"));
            // The fee is 500: money goes from 1000 to 500 on signing up and back to 1000 on
            // cancelling.
            Assert.Equal(500UL, Self.Money);

            Click(List + "ListBg/UIGrid/3201/CancelApplyBtn");
            Assert.Equal("确定取消报名吗？报名费将退还", GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg").GetComponent<UILabel>().text);
            ClickAndRelist("UI Root/TwoButtonPopView(Clone)/TweenRoot/Ensure", 3201);
            Assert.True(Cell(3201, "ApplyBtn", "2/4"));
            Assert.Equal(1000UL, Self.Money);

            // signed up again, the last seat is taken a few seconds later
            Click(List + "ListBg/UIGrid/3201/ApplyBtn");
            Assert.True(GameWorld.Pump(() => Shown(List + "TipIsOrNot")));
            Click(List + "TipIsOrNot/Ensure");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.MATCHSTARTTIP) != null));
            Assert.Equal("千元争霸赛即将开赛，快去参加吧！", GameWorld.Child(EN_UI_TYPE.MATCHSTARTTIP, "bg/TipMsg").GetComponent<UILabel>().text);
            // The fourth seat fills: 4/4 and the join button.
            Assert.True(GameWorld.Pump(() => Cell(3201, "JoinBtn", "4/4")));
        }
    }

    [Fact]
    public void SigningUpWithoutTheEntryFee_GivesTheGamesMessage()
    {
        using (InList("nodiamonds"))
        {
            Tab(3, 3301);
            Click(List + "ListBg/UIGrid/3301/JoinBtn");
            Click(List + "TipIsOrNot/Ensure");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.TWOBUTTONPOPVIEW) != null));
            Assert.Equal("钻石不足", GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/TipMsg").GetComponent<UILabel>().text);
            // A refused fee leaves the room unregistered.
            Assert.Equal(0, Singleton<RoomMgr>.Instance().PrizeRoomById(3301).IsRegistration);
        }
    }

    // the fish on the screen that dies of the fewest hits, and where it is; null when there is none
    static NormalFish CheapestFish(out Vector3 at)
    {
        NormalFish fish = null;
        at = Vector3.zero;
        foreach (GameObject f in FishPoolMngr.Instance().Fish_ID_Dictionary.Values)
        {
            NormalFish swimming = f.GetComponent<NormalFish>();
            Vector3 point = Camera.main.WorldToScreenPoint(f.transform.position);
            // Only living fish inside this screen rectangle count; among fish of one type the
            // first found is kept.
            if (point.x > 100f && point.x < 1180f && point.y > 150f && point.y < 650f && !swimming.IsFishDead && (fish == null || swimming.FishType < fish.FishType))
            {
                fish = swimming;
                at = point;
            }
        }
        return fish;
    }

    static void TapTheCheapestFish()
    {
        Vector3 at;
        // The release follows only a press that took.
        if (CheapestFish(out at) != null && UICamera.Press(at))
            UICamera.Release();
    }

    // taps at the cheapest fish at the pace of real time (the stand-in's sea keeps step), until a kill of the player's
    // scores: its seat shows the round's score
    internal static void ScoreAKill()
    {
        Assert.True(GameWorld.RealTime(() =>
        {
            TapTheCheapestFish();
            return Self.Score > 0;
        }));
        Assert.Equal(Self.Score.ToString(), Label(Room + "Players/Player_0/m_PlayerInfo/score"));
    }

    [Fact]
    public void ARoundIsPlayedWithTheMatchChips_WhenItsTimeIsUpTheResultShowsTheRankAndAnAwardThatReachesTheBag()
    {
        using (Servers.GameServers servers = InList("roundplayer", 20))
        {
            EnterTheFreeRoom();
            Assert.Equal("免费赛", Label(Room + "NameAndTime/RoomName"));
            // The free room gives 500 chips and leaves the 1000 gold untouched.
            Assert.Equal(500, Self.Chips);
            Assert.Equal(1000UL, Self.Money);
            Assert.True(GameWorld.Pump(() => Label(Room + "NameAndTime/LeftTime") != ""));

            // a held press spends chips, not gold
            Assert.True(UICamera.Press(new Vector3(640f, 460f, 0f)));
            Assert.True(GameWorld.Pump(() => Self.Chips < 500));
            UICamera.Release();
            Assert.Equal(1000UL, Self.Money);
            ScoreAKill();

            Assert.True(GameWorld.Pump(() => Shown(End + "TimeUp/Success")));
            int rank = Singleton<GrandPrixMgr>.Instance().RoomRank;
            Assert.Equal(rank.ToString(), Label(End + "TimeUp/Success/MingCiLabel"));
            Assert.Equal(rank.ToString(), Label(Room + "NameAndTime/Rank"));
            int award = int.Parse(Label(End + "TimeUp/Success/BottomLabel/JiangLi/JiangLi(Clone)/Num"));
            // The award read from the result view is expected on top of the 1000 gold.
            Assert.True(GameWorld.Pump(() => Self.Money == 1000UL + (ulong)award));

            Click(End + "TimeUp/Success/EnsureButton");
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && Shown(List + "ListBg/UIGrid/3101/JoinBtn")));

            // challenged again (a round of a minute): the new round's seat starts with no score
            servers.MatchSeconds = 60;
            ChallengeAgainFromTheList();
            Assert.Equal("0", Label(Room + "Players/Player_0/m_PlayerInfo/score"));

            // fifteen shots at bet 10 at the cheapest fish (one that dies of ten hits at most) while the stand-in is held up
            // (a slow network) until their bullets have landed, then its answers, again till they bring a kill: the seat
            // shows what the stand-in holds, which the list reads when the player leaves and Join seats it with; so at the
            // chips' end
            UIPlayer seat = GameObject.Find(Room + "Players/Player_0").GetComponent<UIPlayer>();
            while (Self.Score == 0)
            {
                // 15 shots × bet 10 = 150 chips. until > 0 keeps enough chips for them.
                int until = Self.Chips - 150;
                Assert.True(until > 0 && GameWorld.RealTime(() => CheapestFish(out Vector3 at)?.FishType < FishType.Fish_Ugly));
                lock (StandIn(servers))
                {
                    Assert.True(GameWorld.RealTime(() =>
                    {
                        if (Self.Chips > until)
                            TapTheCheapestFish();
                        // Stops when 150 chips are spent and no bullet is still in flight.
                        return Self.Chips <= until && seat.BulletAmount == 0;
                    }));
                }
                // Lets the answers held up during the lock arrive.
                Assert.True(GameWorld.RoundTrip());
            }
            int chips = Self.Chips;
            // The chips left on leaving must match what the list shows for the room.
            LeaveForTheList(chips, () => Singleton<GameMgr>.Instance().QuitRoom());
            Click(List + "ListBg/UIGrid/3101/JoinBtn");
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.GRANDPRIX) != null && Self.Chips == chips));
            SpendTheChips();
            LeaveForTheList(Self.Chips, () => Click(End + "ChipsUseUp/1_ButtonQuit"));
        }
    }

    // leaves the room as the action does, for the list, whose free room shows the chips the stand-in holds: the seat's
    static void LeaveForTheList(int chips, System.Action leave)
    {
        PrizeRoom listed = Singleton<RoomMgr>.Instance().PrizeRoomById(3101);
        leave();
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && Singleton<RoomMgr>.Instance().PrizeRoomById(3101) != listed));
        Assert.Equal(chips, Singleton<RoomMgr>.Instance().PrizeRoomById(3101).Token);
    }

    // the stand-in's lock: while it is held the stand-in stops where it stands, as with a slow network, and then answers
    // in turn what the game sent meanwhile
    static object StandIn(Servers.GameServers servers)
    {
        // The private field m_store and its Lock are reached by name, so renaming either breaks
        // this only at run time.
        const System.Reflection.BindingFlags Field = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        object store = typeof(Servers.GameServers).GetField("m_store", Field).GetValue(servers);
        return store.GetType().GetField("Lock").GetValue(store);
    }

    // from the free room's cell, with the challenges left, up to the next challenge's seat
    static void ChallengeAgainFromTheList()
    {
        Engine.Step();
        Click(List + "ListBg/UIGrid/3101/JoinBtn");
        Assert.True(GameWorld.Pump(() => Shown(List + "ReStartGame(Clone)/ReStart")));
        // One challenge of 3 used, 2 left.
        Assert.Equal("2", Label(List + "ReStartGame(Clone)/CanChallengeNum"));
        Click(List + "ReStartGame(Clone)/ReStart");
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "FishGame" && GameWorld.Screen(EN_UI_TYPE.GRANDPRIX) != null && Self.Chips == 500));
    }

    // a bet of 100 held at the sea until the chips are spent (and the bullets have landed on the fish); the game shows
    // the end as the last bullets land, before their kills may pay chips back, which the held touch spends in turn
    static void SpendTheChips()
    {
        for (int i = 0; i < 9; i++)
            Click(Room + "Players/Player_0/m_cannon/Gun6001(Clone)/PlussGun");
        UIPlayer seat = GameObject.Find(Room + "Players/Player_0").GetComponent<UIPlayer>();
        System.Func<bool> spent = () => Shown(End + "ChipsUseUp/1_ButtonAgain") && Self.Chips == 0 && seat.BulletAmount == 0;
        Assert.True(UICamera.Press(new Vector3(640f, 460f, 0f)));
        // spent is checked before and after a round trip, so chips paid back by late kills are not
        // missed.
        Assert.True(GameWorld.RealTime(() => spent() && GameWorld.RoundTrip() && spent()));
        UICamera.Release();
    }

    [Fact]
    public void SpentChipsOfferAnotherChallenge_FromTheListAndFromTheRoomWhileChallengesAreLeft()
    {
        using (InList("againplayer"))
        {
            EnterTheFreeRoom();
            SpendTheChips();
            Assert.Equal("2", Label(End + "ChipsUseUp/1_CanChallengeNum"));
            Click(End + "ChipsUseUp/1_ButtonQuit");

            // from the list: a challenge again
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && Shown(List + "ListBg/UIGrid/3101/JoinBtn")));
            ChallengeAgainFromTheList();

            // from the room's end view: the next challenge's chips at once
            SpendTheChips();
            // A second challenge used, 1 left.
            Assert.Equal("1", Label(End + "ChipsUseUp/1_CanChallengeNum"));
            Click(End + "ChipsUseUp/1_ButtonAgain");
            Assert.True(GameWorld.Pump(() => Self.Chips == 500 && Singleton<GrandPrixMgr>.Instance().ChallengeNum == 0));
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
