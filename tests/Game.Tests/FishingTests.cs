using System.Collections.Generic;
using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The regular fishing room from the start, against the servers' stand-in: entering and sitting, the fish it lets in,
// firing, hits and kills, the bet, the other seats, running out of gold, the tide; and the fish catalogue.
public class FishingTests
{
    const string Room = "UI Root/RegularRoom(Clone)";

    // from the hall up to the seated room
    static Servers.GameServers InRoom(string account, int days = 0)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerDays = days;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        Assert.True(GameWorld.EnterRegularRoom());
        return servers;
    }

    // the room's leave, as quitting it starts, so that the next start finds no game going on
    static void Leave()
    {
        MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        // A finished leave leaves no game playing.
        Assert.False(Singleton<GameMgr>.Instance().IsPlaying);
    }

    static string Label(string path)
    {
        return GameObject.Find(Room + "/" + path).GetComponent<UILabel>().text;
    }

    static string Seat(int chair)
    {
        return "Players/Player_" + chair;
    }

    static Player Chair(int chair)
    {
        return Singleton<GameMgr>.Instance().GetPlayer(chair);
    }

    static Dictionary<int, GameObject> Fish
    {
        get { return FishPoolMngr.Instance().Fish_ID_Dictionary; }
    }

    // a tap at a point of the sea, on the screen
    static void Tap(Vector3 sea)
    {
        // Press fails if nothing takes the touch, so the assert catches a miss. The sea point goes
        // through the main camera into screen pixels.
        Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(sea)));
        UICamera.Release();
    }

    static void Gun(string button)
    {
        UICamera.Click(GameObject.Find(Room + "/" + Seat(0) + "/m_cannon/Gun6001(Clone)/" + button));
    }

    [Fact]
    public void FromTheHallAPlayerSitsInARegularRoom_FishSwimIn_TheRobotAndTheOtherSeatFire()
    {
        using (InRoom("seatplayer"))
        {
            Assert.Equal(1010, Singleton<GameMgr>.Instance().RoomId);
            Assert.Equal(0, Singleton<GameMgr>.Instance().Self.ChairId);
            Assert.Equal("seatplayer", Label(Seat(0) + "/m_PlayerInfo/userName"));
            // A new player sits with 1000 gold and a bet of 1.
            Assert.Equal("1000", Label(Seat(0) + "/m_PlayerInfo/money"));
            Assert.Equal("1", Label(Seat(0) + "/m_cannon/Gun6001(Clone)/Rate"));
            Assert.True(Chair(1).IsRobot);
            Assert.False(Chair(2).IsRobot);
            // Only seats 0 to 2 are filled, so seat 3 has no object.
            Assert.Null(GameObject.Find(Room + "/" + Seat(3)));

            // a fish comes in at the start of its path and swims along it
            Assert.True(GameWorld.Pump(() => Fish.Count > 0));
            GameObject fish = new List<GameObject>(Fish.Values)[0];
            Vector3 start = fish.GetComponent<hoMove>().pathContainer.waypoints[0].position;
            // A fresh fish is within 2 units of its path's first waypoint.
            Assert.True(Vector3.Distance(start, fish.transform.position) < 2f);
            Engine.RunSeconds(1f);
            // One second later it has moved more than 0.5 units from that point.
            Assert.True(Vector3.Distance(start, fish.transform.position) > 0.5f);

            // the robot this client fires for, and the other player, spend their gold on shots
            Assert.True(GameWorld.Pump(() => Chair(1).Money < 5000 && Chair(2).Money < 5000));
            // The label shows the other seat's gold through the same formatting the game uses.
            Assert.Equal(Utils.FormartGoldNum(Chair(2).Money), Label(Seat(2) + "/m_PlayerInfo/money"));
            Leave();
        }
    }

    [Fact]
    public void ATapFiresABulletThatFliesAndHitsFish_AKillPaysItsCoinsIntoTheGold()
    {
        using (InRoom("hitplayer"))
        {
            Fish killed = null;
            ulong before = 0;
            GameObject listener = new GameObject("listener");
            // Only the first kill by seat 0 is kept. The gold is read at that moment, so the later
            // check sees only what the kill paid.
            Utils.Register(UIGameMsgType.UINotify_Hit_To_Client, listener, o =>
            {
                if (((Fish)o).ChairId == 0 && killed == null)
                {
                    killed = (Fish)o;
                    before = Chair(0).Money;
                }
            });
            Assert.True(GameWorld.Pump(() => Fish.Count > 0));

            // the tap's bullet is the one more in flight
            List<UIBullet> flying = new List<UIBullet>(GameObject.Find("Shooters").GetComponentsInChildren<UIBullet>());
            Tap(new Vector3(0f, 1f, 0f));
            // A shot at bet 1 takes 1 of the 1000: 999.
            Assert.Equal(999UL, Chair(0).Money);
            Transform bullet = new List<UIBullet>(GameObject.Find("Shooters").GetComponentsInChildren<UIBullet>()).Find(b => !flying.Contains(b)).transform;
            Vector3 from = bullet.position;
            Engine.Step(5);
            // The tap is above the cannon, so after five steps the bullet is higher than where it
            // started.
            Assert.True(bullet.position.y > from.y);

            // tapping at the fish on the screen until one of them dies of this player's bullets
            Assert.True(GameWorld.Pump(() =>
            {
                foreach (GameObject f in Fish.Values)
                {
                    // Only live fish within 5 units of the middle are aimed at, so taps land on
                    // the screen.
                    if (Mathf.Abs(f.transform.position.x) < 5f && !f.GetComponent<NormalFish>().IsFishDead)
                    {
                        Tap(f.transform.position);
                        break;
                    }
                }
                Engine.RunSeconds(0.2f);
                return killed != null;
            }));
            Assert.False(Fish.ContainsKey(killed.FishId));
            int award = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)killed.FishType].FishExpMin;
            // At least FishExpMin is paid. The gold may be higher still, so the check is >= rather
            // than equality.
            Assert.True(Chair(0).Money >= before + (ulong)award);
            // One step lets the money label catch up with the gold.
            Engine.Step();
            Assert.Equal(Utils.FormartGoldNum(Chair(0).Money), Label(Seat(0) + "/m_PlayerInfo/money"));
            Leave();
        }
    }

    [Fact]
    public void ATideClearsTheSea_ItsFormationSwimsIn_AKillOfAFormationFishPays()
    {
        using (InRoom("tideplayer"))
        {
            Fish killed = null;
            ulong before = 0;
            GameObject listener = new GameObject("listener");
            Utils.Register(UIGameMsgType.UINotify_Hit_To_Client, listener, o =>
            {
                // Formation fish have ids from 1000 on, so only a kill of one of them is kept.
                if (((Fish)o).ChairId == 0 && ((Fish)o).FishId >= 1000 && killed == null)
                {
                    killed = (Fish)o;
                    before = Chair(0).Money;
                }
            });
            Assert.True(GameWorld.Pump(() => Fish.Count > 0));

            // the GM console's tide (-setfishgroup 4) comes at once: the sea's fish go, the pool formation's (1000 on) come
            bool answered = false;
            JsonObject js = new JsonObject();
            js["fishArrayID"] = (int)FISH_FORMATION.Formation_Pool;
            MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.clearScreen", js, res => answered = true);
            Assert.True(GameWorld.Pump(() => answered && Fish.ContainsKey(1000)));
            // No fish from before the tide is left: every id is 1000 or above.
            Assert.True(new List<int>(Fish.Keys).TrueForAll(id => id >= 1000));

            // tapping at the formation's fish until one dies of this player's bullets: it pays as any fish
            Assert.True(GameWorld.Pump(() =>
            {
                GameObject f = new List<GameObject>(Fish.Values).Find(g => g.GetComponent<NormalFish>().FishId > 1000 && !g.GetComponent<NormalFish>().IsFishDead);
                Tap(f.transform.position);
                Engine.RunSeconds(0.2f);
                return killed != null;
            }));
            Assert.False(Fish.ContainsKey(killed.FishId));
            int award = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)killed.FishType].FishExpMin;
            Assert.True(Chair(0).Money >= before + (ulong)award);

            // the big fishes' tide queues its four rows outside the screen, left and right: all 64 swim in
            answered = false;
            js["fishArrayID"] = (int)FISH_FORMATION.Formation_BigFishes;
            MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.clearScreen", js, res => answered = true);
            Assert.True(GameWorld.Pump(() => answered && Fish.ContainsKey(1000) && Fish[1000].GetComponent<NormalFish>().FishType == FishType.Fish_HeadGoldenShark));
            // A tenth of a second lets the queued rows all enter the pool.
            Engine.RunSeconds(0.1f);
            Assert.Equal(64, Fish.Count);
            Leave();
        }
    }

    [Fact]
    public void TheBetStepsAndWraps_GoldBelowTheBetLowersIt_AutoFireNeedsItsItem()
    {
        using (InRoom("betplayer"))
        {
            string rate = Seat(0) + "/m_cannon/Gun6001(Clone)/Rate";
            Gun("PlussGun");
            // From 1, one step up gives 11.
            Assert.Equal("11", Label(rate));
            Gun("ReduceGun");
            Gun("ReduceGun");
            // 11 down gives 1, and 1 down wraps to 100.
            Assert.Equal("100", Label(rate));
            Gun("PlussGun");
            // 100 up wraps to 1.
            Assert.Equal("1", Label(rate));
            Gun("ReduceGun");
            Assert.Equal(100, Chair(0).CurGunRate);

            // gold below the bet (as if spent): the bet comes down to the gold and the shot takes it all
            Chair(0).Money = 50;
            Tap(Vector3.zero);
            // With 50 gold the bet of 100 drops to 50, and the shot takes all 50, leaving 0.
            Assert.Equal("50", Label(rate));
            Assert.Equal(0UL, Chair(0).Money);

            // auto-fire without its item (6075) stays off
            UICamera.Click(GameObject.Find(Room + "/AutoFire"));
            Assert.False(GameObject.Find(Room + "/AutoFire").GetComponent<UIToggle>().value);
            Assert.False(Singleton<GameMgr>.Instance().UIPlayerList[0].IsAuto);
            Leave();
        }
    }

    [Fact]
    public void OutOfGoldATapShowsTheBankruptPop_ItsGoLeavesForTheHallsFreeGold()
    {
        // past the new player's wheel days, whose wheel would be the first free source
        using (InRoom("brokeplayer", 8))
        {
            // no gold (as if spent) and no bullet in flight: a tap fires nothing and pops the first free source
            Chair(0).Money = 0;
            Tap(Vector3.zero);
            // No gold means no bullet is fired at all.
            Assert.Equal(0, Singleton<GameMgr>.Instance().UIPlayerList[0].BulletAmount);
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UIBANKRUPTPOP));
            Assert.Equal(Localization.Get("TEXT_MAINVIEW_23"), GameWorld.Child(EN_UI_TYPE.UIBANKRUPTPOP, "m_awardName").GetComponent<UILabel>().text);

            UICamera.Click(GameWorld.Child(EN_UI_TYPE.UIBANKRUPTPOP, "m_goahead").gameObject);
            // Go marks the hall to open at the daily sign and ends the game.
            Assert.Equal(GuideGetAwardType.DAILYSIGN, UIMainScene.GuidType);
            Assert.False(Singleton<GameMgr>.Instance().IsPlaying);
            // the hall opens where the free gold is
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.DAILYSIGNTASK) != null));
            // Once the daily sign is shown, the mark is cleared.
            Assert.Equal(GuideGetAwardType.NONE, UIMainScene.GuidType);
        }
    }

    [Fact]
    public void TheFishCatalogueListsTheFishWithTheirOdds()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("guideplayer"));
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/Setting").gameObject);
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.SETTING, "Help/ButtonGrid/Fishes").gameObject);
            Engine.Step(2);
            Transform list = GameWorld.Child(EN_UI_TYPE.UISUBFISHESDES, "ScrollList");
            // The catalogue lists 36 rows, each named as it is looked up here.
            Assert.Equal(36, list.childCount);
            Assert.Equal("美人鱼", list.Find("62/FishName").GetComponent<UILabel>().text);
            Assert.Equal("x200~x500", list.Find("62/FishRate").GetComponent<UILabel>().text);
            Assert.Equal("x5", list.Find("3/FishRate").GetComponent<UILabel>().text);
            // Row 1000 hides its odds but still shows its image.
            Assert.False(list.Find("1000/FishRate").gameObject.activeSelf);
            Assert.Equal("LiLian_TongLei", list.Find("1000/FishImg").GetComponent<UISprite>().spriteName);
        }
    }
}
