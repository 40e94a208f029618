using System;
using System.Linq;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Missions and achievements, from the hall a registered player reaches, against the servers' stand-in.
public class MissionsTests
{
    // a child by name, without making it (placeholders make the children they are asked for)
    static Transform Existing(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name == name) return parent.GetChild(i);
        }
        // null when no child has the name; the Assert.Null on a chain's next mission depends on it
        return null;
    }

    /// <summary>
    /// only one step follows the click, so anything that waits on the servers' answer needs
    /// GameWorld.Pump after it
    /// </summary>
    static void Click(Transform button)
    {
        UICamera.Click(button.gameObject);
        Engine.Step();
    }

    [Fact]
    public void TheMissionViewListsDailyAndAchievementMissionsAndAFinishedOneIsClaimedOnce()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("missions01"));
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Bottom/Mission"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.MISSION) != null));

            Transform daily = GameWorld.Child(EN_UI_TYPE.MISSION, "Typepanels/2/List/Grid");
            Transform achieve = GameWorld.Child(EN_UI_TYPE.MISSION, "Typepanels/3/List/Grid");
            // entering counted for the login mission: finished; the others are still to do (status_id names)
            Transform login = Existing(daily, "2_21001");
            Assert.Equal("1/1", login.Find("progress").GetComponent<UILabel>().text);
            // status 1: listed, not yet finished
            Assert.NotNull(Existing(daily, "1_21002"));
            Assert.Equal("0%", Existing(achieve, "1_22001").Find("progress").GetComponent<UILabel>().text);
            // the chain's next mission waits until the first is claimed
            Assert.Null(Existing(achieve, "1_22002"));

            Click(login.Find("OnClick"));
            // claiming renames the item from status 2 to 3 and keeps the same Transform, so login
            // still points at it
            Assert.True(GameWorld.Pump(() => login.name == "3_21001"));
            // 6000 is the 1000 a new player starts with plus the 5000 the award pop shows
            Assert.Equal(Utils.FormartGoldNum(6000UL), GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/money/num").GetComponent<UILabel>().text);
            // the award pop follows the first achievement's
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.GETITEMANI) != null));
            Assert.Equal("5000", GameWorld.Child(EN_UI_TYPE.GETITEMANI, "Award/Items").GetChild(0).Find("Num").GetComponent<UILabel>().text);

            // a claimed one is not paid twice: the game names its status
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));
            // a second claim on the same item is refused with a pop, and no gold is paid
            Click(login.Find("OnClick"));
            Assert.Equal("已领取", GameWorld.PopText());
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ANewAchievementPopsItIsListedViewedAndEquippedAsATitleWhichIsBroadcast()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("achieve01"));
            // the first mission award claimed gives the first achievement, which pops
            Singleton<MissionMgr>.Instance().GainAward(21001);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.NEWACHIEVETIP) != null));
            Assert.Equal("捕鱼新手", GameWorld.Child(EN_UI_TYPE.NEWACHIEVETIP, "dark/name").GetComponent<UILabel>().text);

            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/Achieve_Button/BG"));
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ACHIEVEVIEW) != null));

            // the normal ones by group (the first of group 1 here), then the time-limited one
            Transform scroll = GameWorld.Child(EN_UI_TYPE.ACHIEVEVIEW, "ScrollView");
            Assert.Equal("捕鱼新手", Existing(scroll, "1").Find("name").GetComponent<UILabel>().text);
            Assert.Null(Existing(scroll, "2"));
            Assert.NotNull(Existing(scroll, "4"));

            // one not held cannot be equipped
            Click(Existing(scroll, "4"));
            Transform detail = GameWorld.Child(EN_UI_TYPE.ACHIEVEVIEW, "Pops/achieveDetail");
            Assert.False(detail.Find("equipBtn").gameObject.activeSelf);
            Click(Existing(scroll, "1"));
            Assert.Equal("领取首个任务奖励", detail.Find("ScrollView1/unlockDes").GetComponent<UILabel>().text);
            Assert.True(detail.Find("equipBtn").gameObject.activeSelf);

            // the answer's pop and the broadcast's push come apart: the pop may have faded when the broadcast shows
            Click(detail.Find("equipBtn"));
            string pop = null;
            // the ?? keeps the first pop text seen across frames, so the wait ends only once both
            // have shown, in either order
            Assert.True(GameWorld.Pump(() => (pop = pop ?? GameWorld.PopText()) != null && GameWorld.Screen(EN_UI_TYPE.ACHIEVEBROADCAST) != null));
            Assert.Equal("装备成功", pop);
            Assert.True(Existing(scroll, "1").Find("equipTag").gameObject.activeSelf);
            // the equipped title is the achievement's id, the name its list item carries
            Assert.Equal(1, Singleton<GameMgr>.Instance().Self.Title);
            Assert.Equal("【achieve01】捕鱼新手", GameWorld.Child(EN_UI_TYPE.ACHIEVEBROADCAST, "Tween/Label1").GetComponent<UILabel>().text);
            // the banner plays out: the game's broadcast queue is free again (for the next start in this process too)
            Engine.RunSeconds(4);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheHallShowsTheSbdTitleBadgesGreyWithTheirTipsWhileNotHeld()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("sbd01"));
            Transform badges = GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/SBDTitle");
            Assert.Equal(Define.Gray, badges.Find("m_spSpear").GetComponent<UISprite>().color);
            // onPress is called directly with pressed true and no release follows, so the tip
            // stays open
            UIEventListener.Get(badges.Find("m_spShield").gameObject).onPress(badges.Find("m_spShield").gameObject, true);
            Assert.True(badges.Find("m_tfShield").gameObject.activeSelf);
            Assert.Equal("盾之王称号：未获得", badges.Find("m_labShield").GetComponent<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }

    // a player signed in before, whose connection was kept open, enters again on it with the token of that sign-in, as
    // Main's entry sends it
    static void EnterAgain(Pomelo.DotNetClient.PomeloClient client, int uid, string token)
    {
        SimpleJson.JsonObject info = new SimpleJson.JsonObject();
        info["uid"] = uid;
        info["token"] = token;
        info["times"] = 1;
        // the info is RSA-encrypted first; the sign is MD5 over the request time followed by that
        // encrypted data, so it matches the data as sent
        string data = Singleton<SecurityUtils>.Instance().Encry_RSA(info.ToString());
        string time = Clock.TIMERequestId;
        SimpleJson.JsonObject tokenInfo = new SimpleJson.JsonObject();
        tokenInfo["time"] = time;
        tokenInfo["sign"] = Singleton<SecurityUtils>.Instance().Encry_MD5(time + data);
        tokenInfo["data"] = data;
        // result 0: the entry is accepted
        Assert.Equal(0, Utils.GetInt(InviteRoomTests.Ask(client, "connector.entryHandler.newEntry", "tokenInfo", tokenInfo), "result"));
    }

    [Fact]
    public void AnSbdTitleHolderSeesTheBadgeLitWithItsTip_AndTheHoldersLoginIsBroadcastToAPlayerOnline()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            // new players hold the spear
            servers.PlayerTitles = new[] { 1 };
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("sbd02"));
            Transform badges = GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/SBDTitle");
            Assert.Equal(Color.white, badges.Find("m_spSpear").GetComponent<UISprite>().color);
            Assert.Equal(Define.Gray, badges.Find("m_spShield").GetComponent<UISprite>().color);
            UIEventListener.Get(badges.Find("m_spSpear").gameObject).onPress(badges.Find("m_spSpear").gameObject, true);
            Assert.Equal("矛之王称号：已获得", badges.Find("m_labSpeark").GetComponent<UILabel>().text);

            // the holder stays online while this client signs in a player who holds none, then enters again
            int uid = MonoSingleton<Main>.Instance().Uid;
            // read before SignIn, which signs a different player in on the same Main
            string token = MonoSingleton<Main>.Instance().Token;
            Pomelo.DotNetClient.PomeloClient holder = InviteRoomTests.KeepConnection();
            // emptied before sbd03 signs in, so sbd02 is the only holder and the broadcast can
            // only be about it
            servers.PlayerTitles = new int[0];
            GuildTests.SignIn("sbd03");
            EnterAgain(holder, uid, token);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.SBDACHIEVEBROADCAST) != null));
            Assert.Equal("【sbd02】", GameWorld.Child(EN_UI_TYPE.SBDACHIEVEBROADCAST, "m_labPlayerName").GetComponent<UILabel>().text);
            Assert.Equal("矛之王", GameWorld.Child(EN_UI_TYPE.SBDACHIEVEBROADCAST, "OneName/m_labActivityName").GetComponent<UILabel>().text);
            // the banner plays out, as the one above
            Engine.RunSeconds(4);
            Assert.Empty(Engine.Exceptions);
        }
    }

    // taps at a pufferfish (type 3) on the screen several times a second, as a player would, until done; the frames
    // keep to real time, as the sea's fish are the server's
    static bool HuntPufferfish(Func<bool> done)
    {
        int frame = 0;
        return GameWorld.RealTime(() =>
        {
            // a live pufferfish within 5 units of the centre in x, where a tap can reach it
            GameObject fish = FishPoolMngr.Instance().Fish_ID_Dictionary.Values.FirstOrDefault(f =>
                (int)f.GetComponent<NormalFish>().FishType == 3 && !f.GetComponent<NormalFish>().IsFishDead && Mathf.Abs(f.transform.position.x) < 5f);
            // the && stops before ++ when no fish is found, so only frames with a target are
            // counted and every fourth of them taps
            if (fish != null && ++frame % 4 == 0)
            {
                Assert.True(UICamera.Press(Camera.main.WorldToScreenPoint(fish.transform.position)));
                UICamera.Release();
            }
            return done();
        }, 90000);
    }

    [Fact]
    public void InARoomTheRookieMissionsPayForAPufferfishThenALockUsed_AndTheRealTimeMissionForOneMorePufferfishInTime()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            // the lock opens at level 2
            servers.PlayerLevel = 2;
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("rookie01"));
            Assert.True(GameWorld.EnterRegularRoom());
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ROOKIEMISSION) != null));
            Assert.Equal("新手任务一", GameWorld.Child(EN_UI_TYPE.ROOKIEMISSION, "m_name").GetComponent<UILabel>().text);
            Assert.Equal("0/1", GameWorld.Child(EN_UI_TYPE.ROOKIEMISSION, "m_targetNum").GetComponent<UILabel>().text);
            Assert.Equal("2000", GameWorld.Child(EN_UI_TYPE.ROOKIEMISSION, "m_awardNum").GetComponent<UILabel>().text);

            // the first pufferfish finishes it: claimed when its panel leaves, and the next one shows
            Assert.True(HuntPufferfish(() => Singleton<MissionMgr>.Instance().CurRookieMission.Id == 23002));
            Assert.Equal("新手任务二", GameWorld.Child(EN_UI_TYPE.ROOKIEMISSION, "m_name").GetComponent<UILabel>().text);

            // the first catch at the table started the real-time mission: one more pufferfish within its minute
            Assert.NotNull(GameWorld.Screen(EN_UI_TYPE.SINGLEMISSION));
            Assert.Equal("限时任务", GameWorld.Child(EN_UI_TYPE.SINGLEMISSION, "name").GetComponent<UILabel>().text);
            Assert.True(HuntPufferfish(() => Singleton<MissionMgr>.Instance().CurRealTimeMission.Status == MissionStatus.FINISHED));
            Assert.True(GameWorld.Child(EN_UI_TYPE.SINGLEMISSION, "Success").gameObject.activeSelf);
            // the 1000 gold a player starts with, the rookie mission's 2000 and this one's 8000, less the shots fired
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Money > 10000UL));

            // a lock used finishes the second, which is claimed, and the third shows; the daily prop mission counts it
            PropsTests.Give(4011, 1);
            Click(GameObject.Find("UI Root/RegularRoom(Clone)/m_propLockFish").transform);
            Assert.True(GameWorld.Pump(() => Singleton<MissionMgr>.Instance().CurRookieMission.Id == 23003));
            Assert.Equal("新手任务三", GameWorld.Child(EN_UI_TYPE.ROOKIEMISSION, "m_name").GetComponent<UILabel>().text);
            // Data is keyed by mission id; one lock used gives progress 1
            Assert.Equal(1, Singleton<MissionMgr>.Instance().Data[21003].Progress);
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
