using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The player's profile (the player view's profile tab, from the hall's avatar), its rename and avatar pops, the
// next level's award, the VIP privileges view and its glory banner preview, against the servers' stand-in.
public class ProfileTests
{
    static void Click(Transform button)
    {
        UICamera.Click(button.gameObject);
        Engine.Step();
    }

    /// <summary>
    /// Paths are relative to the player message screen's Info node, so this resolves only once the
    /// hall's avatar click has opened that screen.
    /// </summary>
    static Transform Info(string path)
    {
        return GameWorld.Child(EN_UI_TYPE.PLAYERMSG, "Info/" + path);
    }

    /// <summary>
    /// If the transform carries no UILabel, GetComponent returns null and reading text throws,
    /// which fails the test at that path.
    /// </summary>
    static string Label(Transform t)
    {
        return t.GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheProfileShowsThePlayerAndSendsNicknameSexAndAvatarChanges_EmptyOrSensitiveNamesAreNotSent()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("profile01"));
            Player self = Singleton<GameMgr>.Instance().Self;
            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/Icon"));
            Assert.True(Info("Right").gameObject.activeInHierarchy);
            Assert.Equal("profile01", Label(Info("Right/Name/name")));
            Assert.Equal(self.Uid.ToString(), Label(Info("Right/ID/Content")));
            Assert.Equal(Utils.FormartGoldNum(1000UL), Label(Info("Right/Money/Num")));
            Assert.Equal("男", Label(Info("Right/Sex/SexName")));

            Click(Info("Right/Name/changeName"));
            Assert.True(GameWorld.Pump(() => Info("Pops/ChangeName").gameObject.activeSelf));
            UIInput name = Info("Pops/ChangeName/name/Input").GetComponent<UIInput>();
            name.value = "草泥马船长";
            Click(Info("Pops/ChangeName/ensure"));
            Assert.Equal("含有敏感词，请重新输入", GameWorld.PopText());
            // The refused name is cleared from the input, so the next ensure exercises the
            // empty-name case without typing anything.
            Assert.Equal("", name.value);
            // empty keeps the old name: with the sex unchanged, the pop just closes
            Click(Info("Pops/ChangeName/ensure"));
            Assert.False(Info("Pops/ChangeName").gameObject.activeSelf);
            Assert.Equal("profile01", self.NickName);

            // the first rename is free
            Click(Info("Right/Name/changeName"));
            Assert.True(GameWorld.Pump(() => Info("Pops/ChangeName").gameObject.activeSelf));
            // The UIInput found before is reused: the pop is hidden and shown again rather than
            // rebuilt, so the same component still backs the field.
            name.value = "海盗船长";
            Click(Info("Pops/ChangeName/sex/female"));
            Click(Info("Pops/ChangeName/ensure"));
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == "修改成功"));
            Assert.Equal("海盗船长", Label(Info("Right/Name/name")));
            Assert.Equal("女", Label(Info("Right/Sex/SexName")));
            Assert.Equal("海盗船长", Label(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/name")));
            // the next costs 100 diamonds, which a new player has not
            Click(Info("Right/Name/changeName"));
            Assert.True(GameWorld.Pump(() => Info("Pops/ChangeName").gameObject.activeSelf));
            name.value = "老船长";
            Click(Info("Pops/ChangeName/ensure"));
            Assert.Equal("钻石不足", GameWorld.PopText());
            Click(Info("Pops/ChangeName/cancel"));

            Click(Info("Left/icon"));
            // Grid child 3 is expected to map to the sprite Head_3, which is checked on the hall
            // icon and on the profile icon.
            Click(Info("Pops/IconList/Icons/Grid/3"));
            Click(Info("Pops/IconList/ensure"));
            // The hall icon is polled, because the new avatar shows there only after the round
            // trip.
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/Icon").GetComponent<UISprite>().spriteName == "Head_3"));
            Assert.Equal("Head_3", Info("Left/icon").GetComponent<UISprite>().spriteName);
            Assert.False(Info("Pops/IconList").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheLevelAwardAndTheVipViewShowTheirTablesRowsAndTheGloryPreviewPlaysOnceAtATime()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("profile02"));
            // held: the next level's award (level 2: 4000 gold)
            Transform levelAward = GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/LevelUpAward");
            Assert.Equal("2级礼包", Label(levelAward.Find("name")));
            // Calling onPress directly with true and then false imitates holding and releasing,
            // which a click can't do; the award grid is visible only while held.
            UIEventListener.Get(levelAward.gameObject).onPress(levelAward.gameObject, true);
            Assert.True(levelAward.Find("Award").gameObject.activeSelf);
            Assert.Equal("4000", Label(levelAward.Find("Award/Grid").GetChild(0).Find("Num")));
            UIEventListener.Get(levelAward.gameObject).onPress(levelAward.gameObject, false);
            Assert.False(levelAward.Find("Award").gameObject.activeSelf);

            Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/Vip"));
            Transform vip = GameWorld.Screen(EN_UI_TYPE.UIVIPSHOWVIEW).transform;
            Assert.Equal("成为VIP1", Label(vip.Find("VipPart/VipShowView/progress/nextLabel")));
            Assert.Equal("再充值6元即可升级", Label(vip.Find("VipPart/VipShowView/progress/Label")));
            Assert.Equal("每日领取10000金币", Label(vip.Find("VipPart/VipCard/LeftFrame/ContainerScroll/Grid/1/Label")));
            Assert.False(vip.Find("VipPart/MidFrame/Left").gameObject.activeSelf);
            // Three clicks on the right arrow step from VIP 1 to VIP 4; the loop variable only
            // counts the clicks. At VIP 1 the left arrow is hidden.
            for (int level = 2; level <= 4; level++) Click(vip.Find("VipPart/MidFrame/Right"));
            Assert.Equal("4", Label(vip.Find("VipPart/VipCard/LeftFrame/Label")));
            Assert.Equal("专属入场特效", Label(vip.Find("VipPart/VipCard/LeftFrame/ContainerScroll/Grid/2/Label")));
            Assert.Equal("40000", Label(vip.Find("VipPart/VipCard/RightFrame/AwadFrame").GetChild(0).Find("Num")));

            // VIP 4's entrance banner flies in, waits mid-screen, and flies out; one at a time
            Click(vip.Find("VipPart/GloryShow"));
            UIGlory glory = Object.FindObjectOfType<UIGlory>();
            Assert.NotNull(glory);
            Click(vip.Find("VipPart/GloryShow"));
            Assert.Equal("特效正在播放中", GameWorld.PopText());
            // Worked timing: 4 s after the first click the banner sits at x = 0 mid-screen;
            // another 4.5 s, 8.5 s in all, and it is destroyed and IsPlay is false again.
            Engine.RunSeconds(4f);
            // Precision 0 compares after rounding to whole units, so small drift from the tween
            // still passes.
            Assert.Equal(0f, glory.transform.localPosition.x, 0);
            Engine.RunSeconds(4.5f);
            Assert.Null(Object.FindObjectOfType<UIGlory>());
            Assert.False(Singleton<GloryMgr>.Instance().IsPlay);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AVipPlayerEnteringARoomGetsTheGloryBannerWithNameAndVip()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("profile03"));
            // The VIP level is raised after entering the hall but before joining a room, so the
            // banner shown on entry carries VIP 4.
            Assert.True(servers.SetVip("profile03", 4));
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Rooms/1003").gameObject);
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.REGULARROOMLIST) != null));
            // One step lets the room list finish setting up its buttons before room 1010 is
            // clicked.
            Engine.Step();
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.REGULARROOMLIST, "Tween/Rooms/1010").gameObject);
            Assert.True(GameWorld.Pump(() => Object.FindObjectOfType<UIGlory>() != null));
            Transform info = Object.FindObjectOfType<UIGlory>().transform.Find("PlayerInfo");
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("profile03", Label(info.Find("PlayerName")));
            Assert.Equal("成为VIP4", Label(info.Find("VipLevel")));
            // the others at the table are not VIP: one banner, gone after its 8 s
            Engine.RunSeconds(8.5f);
            Assert.Null(Object.FindObjectOfType<UIGlory>());
            // the room is left, so that the next start finds no game going on
            MonoSingleton<NetMgr>.Instance().OnQuitFromRoom(null);
        }
    }
}
