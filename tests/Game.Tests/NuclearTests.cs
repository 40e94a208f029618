using FrameWork;
using SimpleJson;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The nuclear weapons from the hall a registered player reaches, against the servers' stand-in: composing bombs from
// fragments, the limited-time exchange, converting bombs and energy, and the nuclear war room's cannon.
public class NuclearTests
{
    /// <summary>
    /// Scene paths of the instantiated war room and of seat 0's cannon. The cannon path includes
    /// its prefab clone name, so GameObject.Find depends on that exact name.
    /// </summary>
    const string WarRoom = "UI Root/NuclearWarRoom(Clone)";
    const string Cannon = WarRoom + "/Players/Player_0/m_cannon/PaoTai_15(Clone)";

    /// <summary>
    /// One frame is stepped after each click so anything the click schedules for the next frame has
    /// run before the caller asserts.
    /// </summary>
    static void Click(Transform button)
    {
        UICamera.Click(button.gameObject);
        Engine.Step();
    }

    static void Click(string path)
    {
        Click(GameObject.Find(path).transform);
    }

    static string Text(EN_UI_TYPE screen, string path)
    {
        return GameWorld.Child(screen, path).GetComponent<UILabel>().text;
    }

    static Servers.GameServers Hall(string account)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        return servers;
    }

    // items as the debug build's GM console gives them (its -additem)
    static void Give(int id, int count)
    {
        // Sends {"award": {id: count}}, then pumps until the bag holds at least count of that id.
        // A bag that already held that many would pass at once.
        JsonObject award = new JsonObject();
        award[id.ToString()] = count;
        JsonObject msg = new JsonObject();
        msg["award"] = award;
        MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.gainAward", msg);
        Assert.True(GameWorld.Pump(() => Singleton<Bag>.Instance().GetItemNum(id) >= count));
    }

    // a tap on the screen, where the room's collider takes it
    static void Tap(Vector3 at)
    {
        // The press is asserted to hit something before the release completes the tap.
        Assert.True(UICamera.Press(at));
        UICamera.Release();
    }

    static Player Self
    {
        get { return Singleton<GameMgr>.Instance().Self; }
    }

    [Fact]
    public void TheBagsFragmentsComposeNuclearBombs_TenAPiece()
    {
        using (Hall("compose01"))
        {
            // Bag item 4 is opened; its detail button is expected to read as the compose action
            // and to open the compose screen.
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Bottom/Bag"));
            Click(GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Bag/ItemList/Grid/4"));
            Assert.Equal("合成", Text(EN_UI_TYPE.PLAYERMSG, "Bag/Detail/m_labUseItem"));
            Click(GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Bag/Detail/m_btnUseItem"));
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UINUCLEARCOMPOSE));

            // Confirming before choosing a quantity only pops a prompt. Max then picks 3 at a cost
            // of 30, ten fragments per bomb. Plus beyond that pops a shortage text and leaves the
            // number at 3.
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_btnConfirm"));
            Assert.Equal("请选择合成数量", GameWorld.PopText());
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_btnMax"));
            Assert.Equal("3", Text(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_labNumber"));
            Assert.Equal("30", Text(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_labCost"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_btnPlus"));
            Assert.Equal("核弹碎片不足", GameWorld.PopText());
            Assert.Equal("3", Text(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_labNumber"));

            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARCOMPOSE, "m_btnConfirm"));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "合成成功"));
            // Ending with 3 of item 4021 and 0 of 4022 means exactly 30 fragments were spent, and
            // the compose screen has closed.
            Assert.Equal(3, Singleton<Bag>.Instance().GetItemNum(4021));
            Assert.Equal(0, Singleton<Bag>.Instance().GetItemNum(4022));
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UINUCLEARCOMPOSE));
        }
    }

    [Fact]
    public void TheLimitedTimeExchangeTurnsThreeFullScreenBombsIntoANuclearBomb()
    {
        using (Hall("exchange01"))
        {
            // the button's own look at the exchange, when the hall shows it, may still wait for its answer: tapped again
            Assert.True(GameWorld.Pump(() =>
            {
                // Each try clicks, runs 0.2 s of simulated time and reports whether the exchange
                // screen has opened.
                Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Left/LimitEnergy"));
                Engine.RunSeconds(0.2f);
                return GameWorld.Screen(EN_UI_TYPE.UILIMITEDENERGY) != null;
            }));
            // a tap's look that came after: answered, or the exchange, asked under the same route, is dropped
            Assert.True(GameWorld.Pump(GameWorld.Answered));
            // The exchange costs 3 and yields 1. With none of item 4014 held, converting ends in
            // the shortage text.
            Assert.Equal("3", Text(EN_UI_TYPE.UILIMITEDENERGY, "m_labCostItem"));
            Assert.Equal("1", Text(EN_UI_TYPE.UILIMITEDENERGY, "m_labOutItem"));
            Click(GameWorld.Child(EN_UI_TYPE.UILIMITEDENERGY, "m_tfConvert"));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "全屏炸弹不足，无法兑换"));

            // Four of item 4014 minus the 3 spent leaves 1, which the bomb counter shows, and the
            // bag gains one 4021.
            Give(4014, 4);
            Click(GameWorld.Child(EN_UI_TYPE.UILIMITEDENERGY, "m_tfConvert"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            Assert.Equal("1", Text(EN_UI_TYPE.UILIMITEDENERGY, "m_labBombNum"));
            Assert.Equal("1", Text(EN_UI_TYPE.UILIMITEDENERGY, "m_labNuclearBomdNum"));
            Assert.Equal(1, Singleton<Bag>.Instance().GetItemNum(4021));
        }
    }

    [Fact]
    public void TheNuclearWarRoomsCannonFiresEnergy_ABombConvertsToIt_AHigherRateWaitsForTheUpgrade()
    {
        using (Hall("warroom01"))
        {
            // Room 1003 opens the regular room list, whose room 1070 is the war room; its cannon
            // starts at rate 1000.
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1003"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST) != null));
            Engine.Step();
            Click(GameWorld.Child(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1070"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.NUCLEARWARROOM) != null));
            Assert.Equal("核弹渔场", GameObject.Find(WarRoom + "/m_labRoomName").GetComponent<UILabel>().text);
            Assert.Equal("1000", GameObject.Find(Cannon + "/Rate").GetComponent<UILabel>().text);

            // no energy: a tap opens the convert view, where no bomb is had to convert
            Tap(new Vector3(640f, 500f, 0f));
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UINUCLEARENERGYCONVERT));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfConvert"));
            Assert.Equal("没有核弹可以转换", Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            // One item 4021 converts into 100000 energy and is removed from the bag; the energy
            // label shows that amount in its short form.
            Give(4021, 1);
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfConvert"));
            Assert.True(GameWorld.Pump(() => Self.NuclearEnergy == 100000UL && Singleton<Bag>.Instance().GetItemNum(4021) == 0
                && GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            Assert.Equal("10.0万", Text(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_labEnergyNum"));
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));
            // and back, the other way round; then, without the energy for a bomb, not again
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfBulletBtn"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfConvert"));
            Assert.True(GameWorld.Pump(() => Self.NuclearEnergy == 0UL && Singleton<Bag>.Instance().GetItemNum(4021) == 1
                && GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));
            // At 0 energy the reverse conversion fails with a tip. The energy tab then converts
            // the restored bomb again, back to 100000.
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfConvert"));
            Assert.Equal("核能不足，无法转换", Text(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfEnergyBtn"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfConvert"));
            Assert.True(GameWorld.Pump(() => Self.NuclearEnergy == 100000UL && GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARENERGYCONVERT, "m_tfClose"));
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));

            // a tap fires a thousand of it; a kill pays energy
            Tap(new Vector3(640f, 500f, 0f));
            // One tap at rate 1000 spends that much energy: 100000 becomes 99000.
            Assert.Equal(99000UL, Self.NuclearEnergy);
            ulong atKill = 0;
            // Records the energy at the first hit notification for chair 0, so the check after the
            // loop can show that the kill raised it.
            Utils.Register(UIGameMsgType.UINotify_Hit_To_Client, new GameObject("listener"), o =>
            {
                if (((Fish)o).ChairId == 0 && atKill == 0)
                    atKill = Self.NuclearEnergy;
            });
            Assert.True(GameWorld.Pump(() =>
            {
                foreach (GameObject fish in FishPoolMngr.Instance().Fish_ID_Dictionary.Values)
                {
                    // Targets only a live fish near the horizontal centre, with one tap per pass
                    // and 0.2 s between passes.
                    if (Mathf.Abs(fish.transform.position.x) < 5f && !fish.GetComponent<NormalFish>().IsFishDead)
                    {
                        Tap(Camera.main.WorldToScreenPoint(fish.transform.position));
                        break;
                    }
                }
                Engine.RunSeconds(0.2f);
                return atKill > 0;
            }));
            Engine.Step();
            Assert.True(Self.NuclearEnergy > atKill);

            // the next rate is locked until the cannon is upgraded, which its tap offers
            Click(Cannon + "/PlussGun");
            Assert.Equal("2000", GameObject.Find(Cannon + "/Rate").GetComponent<UILabel>().text);
            Assert.NotNull(GameObject.Find(Cannon + "/Lock"));
            // At the locked rate 2000 a tap must spend nothing.
            ulong energy = Self.NuclearEnergy;
            Tap(new Vector3(640f, 500f, 0f));
            Assert.Equal(energy, Self.NuclearEnergy);
            Click(Cannon);
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.UINUCLEARBATTERYUPDATE));
            // Picking level 2 in the upgrade grid and confirming the two-button pop raises
            // GunLevel to 2 and removes the lock.
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARBATTERYUPDATE, "m_paoGrid/2"));
            Click(GameWorld.Child(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure"));
            Assert.True(GameWorld.Pump(() => Singleton<NuclearWarMgr>.Instance().GunLevel == 2));
            Assert.Null(GameObject.Find(Cannon + "/Lock"));
            // Leaves the room before the using block disposes the servers.
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }

    // the nuclear match's entry from the hall (a player at its level), its challenge, and the round fired to its end
    static Servers.GameServers Racing(string account)
    {
        // PlayerLevel is set before boot so the hall sees level 8. Room 1014 opens the match
        // entry, and pumping waits until both top-score labels hold text.
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerLevel = 8;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1014"));
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UINUCLEARRACEENTRY) != null
            && Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_labDayTopScore") != "" && Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_labWeekTopScore") != ""));
        return servers;
    }

    static void FireTheRound()
    {
        // A round starts with 30 chips. After 4 s the press is held until chips reach 0, the
        // settlement screen is up and the pending request is answered.
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOM) != null && Self.Chips == 30));
        Engine.RunSeconds(4f);
        // held until the settlement: a kill's count of bullets, sent before the last shots reached the stand-in, may
        // give back a bullet that the held touch then fires; the settlement's own request (the next challenge's cost)
        // answered, or the blocker's tap that asks the same is dropped
        Assert.True(UICamera.Press(new Vector3(640f, 500f, 0f)));
        Assert.True(GameWorld.Pump(() =>
        {
            Engine.RunSeconds(0.2f);
            return Self.Chips == 0 && GameWorld.Screen(EN_UI_TYPE.UINUCLEARRACESETTLE) != null && GameWorld.Answered();
        }));
        UICamera.Release();
    }

    [Fact]
    public void TheNuclearMatch_AFreeChallengesRoundOfThirtyBulletsIsSettled_TheNextCostsDiamonds()
    {
        using (Racing("race01"))
        {
            // A fresh account's entry shows a zero day score, a free challenge and placeholder
            // rank rows.
            Assert.Equal("今日最高积分：0", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_labDayTopScore"));
            Assert.Equal("免费挑战", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfChallenge/Label"));
            Assert.Equal("虚位以待", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_rankGrid/1/m_labName"));
            Assert.Equal("6-10名", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_rankGrid/6/m_labRank"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfChallenge"));
            FireTheRound();
            const string Hud = "UI Root/RegularRoom(Clone)/m_tfMatchRoomInfo/";
            Assert.Equal("0", GameObject.Find(Hud + "m_labBullet").GetComponent<UILabel>().text);
            Assert.Equal(Self.Score.ToString(), GameObject.Find(Hud + "m_labScore").GetComponent<UILabel>().text);
            Assert.Equal("子弹已用完，点击屏幕继续", GameObject.Find(Hud + "m_tfGameTips/m_labGameTips").GetComponent<UILabel>().text);
            Assert.Equal("本轮积分：" + Self.Score, Text(EN_UI_TYPE.UINUCLEARRACESETTLE, "m_labRoundScore"));
            Assert.Equal("1", Text(EN_UI_TYPE.UINUCLEARRACESETTLE, "m_labRank"));
            // The settlement's diamond label is pumped until it reads 20, the same figure the
            // entry later shows for the diamond challenge.
            Assert.True(GameWorld.Pump(() => Text(EN_UI_TYPE.UINUCLEARRACESETTLE, "m_labDiamodNum") == "20"));

            // continue: the blocker's tap shows the entry again, now with the day's score and a paid challenge
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACESETTLE, "m_tfContinueGame"));
            Assert.Null(GameObject.Find(Hud + "m_tfGameTips"));
            // The HUD's collider tap takes the player back to the entry, now refreshed with the
            // round's score and rank.
            Click(Hud + "m_tfCollider");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UINUCLEARRACEENTRY) != null
                && Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_labDayTopScore") == "今日最高积分：" + Self.Score));
            Assert.Equal("race01", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_rankGrid/1/m_labName"));
            Assert.Equal("今日排名：1", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_labDayRank"));
            Assert.Equal("20", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfDiamondChallenge/Num"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfChallenge"));
            // The next challenge costs 20 diamonds that the account lacks, so it only pops the
            // shortage text, and the room id stays at NUCLEAR_MATCH.
            Assert.Equal("钻石不足", GameWorld.PopText());
            Assert.Equal(RoomType.NUCLEAR_MATCH, Singleton<GameMgr>.Instance().RoomId);
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }

    [Fact]
    public void AfterARound_TheWeekRanksThePlayer_TheDaysAwardIsClaimedOnceTheDayEnds_TheRulesShow()
    {
        using (Servers.GameServers servers = Racing("race02"))
        {
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfChallenge"));
            // A second account plays one round and is expected as week top score, week champion
            // and rank 1 in the rank view, with row 2 empty.
            FireTheRound();
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACESETTLE, "m_tfContinueGame"));
            Click("UI Root/RegularRoom(Clone)/m_tfMatchRoomInfo/m_tfCollider");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UINUCLEARRACEENTRY) != null
                && Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_labWeekTopScore") == "本周最高积分：" + Self.Score));
            Assert.Equal("race02", Text(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfWeekChampion/m_labName"));

            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfWeekRank"));
            Assert.Equal("本周排名：1", Text(EN_UI_TYPE.UINUCLEARRACERANK, "m_WeekRank"));
            Assert.Equal("race02", Text(EN_UI_TYPE.UINUCLEARRACERANK, "m_rankGrid/1/m_labName"));
            Assert.Equal("虚位以待", Text(EN_UI_TYPE.UINUCLEARRACERANK, "m_rankGrid/2/m_labName"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACERANK, "m_tfClose"));

            // the day ends: its first place's fragments wait in the award list, claimed once
            servers.RaceDay = System.TimeSpan.FromSeconds(0.5);
            Assert.True(GameWorld.Pump(() =>
            {
                Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfAward"));
                Engine.RunSeconds(0.2f);
                if (GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEAWARD, "m_awardGrid").childCount > 0)
                    return true;
                Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEAWARD, "m_tfClose"));
                return false;
            }));
            Transform award = GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEAWARD, "m_awardGrid").GetChild(0);
            Assert.Equal("日排行第1名", award.Find("m_labRank").GetComponent<UILabel>().text);
            Assert.Equal("X100", award.Find("m_labAwardNum").GetComponent<UILabel>().text);
            Click(award.Find("m_tfGetAward"));
            // The claim is pumped until 4022 reaches 130 and the gained marker is active. A second
            // claim click must leave the count at 130.
            Assert.True(GameWorld.Pump(() => Singleton<Bag>.Instance().GetItemNum(4022) == 130 && award.Find("m_tfStatusGained") != null
                && award.Find("m_tfStatusGained").gameObject.activeSelf));
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));
            Click(award.Find("m_tfGetAward"));
            Assert.Equal(130, Singleton<Bag>.Instance().GetItemNum(4022));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEAWARD, "m_tfClose"));

            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACEENTRY, "m_tfDes"));
            // The rules view opens on the join rule and switches to the award rule through its
            // bonus tab; both texts come from Localization keys.
            Assert.Equal(Localization.Get("TEXT_RULE_CONTENT_JOINRULE"), Text(EN_UI_TYPE.UINUCLEARRACERULE, "m_labContent"));
            Click(GameWorld.Child(EN_UI_TYPE.UINUCLEARRACERULE, "m_btnBonus"));
            Assert.Equal(Localization.Get("TEXT_RULE_CONTENT_AWARDRULE"), Text(EN_UI_TYPE.UINUCLEARRACERULE, "m_labContent"));
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
