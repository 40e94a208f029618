using System;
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
        return null;
    }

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
            Assert.NotNull(Existing(daily, "1_21002"));
            Assert.Equal("0%", Existing(achieve, "1_22001").Find("progress").GetComponent<UILabel>().text);
            // the chain's next mission waits until the first is claimed
            Assert.Null(Existing(achieve, "1_22002"));

            Click(login.Find("OnClick"));
            Assert.True(GameWorld.Pump(() => login.name == "3_21001"));
            Assert.Equal(Utils.FormartGoldNum(6000UL), GameWorld.Child(EN_UI_TYPE.MAINVIEW, "Top/money/num").GetComponent<UILabel>().text);
            Assert.Equal("5000", GameWorld.Child(EN_UI_TYPE.GETITEMANI, "Award/Items").GetChild(0).Find("Num").GetComponent<UILabel>().text);

            // a claimed one is not paid twice: the game names its status
            Click(GameWorld.Child(EN_UI_TYPE.GETITEMANI, "SureBtn"));
            Click(login.Find("OnClick"));
            Assert.Equal("已领取", GameWorld.PopText());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
