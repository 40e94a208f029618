using System;
using System.IO;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game's framework classes (Clock, SecurityUtils, ResLoadManager) through the game's own callers.
public class FrameworkTests
{
    /// <summary>
    /// This gives a fresh frame loop with a root named "UIRoot", loads the zh table that the
    /// expected texts come from, and creates UIMgr.
    /// </summary>
    static void StartWorld()
    {
        GameWorld.Start("UIRoot");
        Localization.LoadCSV(Resources.Load<TextAsset>("Language_zh").bytes);
        MonoSingleton<UIMgr>.Instance();
    }

    [Fact]
    public void MaintenanceNoticeCountsDownAndCallsBackAtTheEnd()
    {
        StartWorld();
        int calls = 0;
        UIBulletinBoardView view = MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBULLETINBOARD).GetComponent<UIBulletinBoardView>();
        view.IntiView(MaintenanceType.例行维护, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
            DateTime.Now.AddSeconds(10).ToString("yyyy/MM/dd HH:mm:ss"), "", o => calls++);
        UILabel remain = view.transform.Find("Frame/ScrollView/CountdownTime").GetComponent<UILabel>();
        int left = Clock.GetClock(EN_CLOCK_TYPE.BULLETIN).leftSecond;
        // The time strings drop fractions of a second, so the clock can start below 10 seconds.
        Assert.InRange(left, 8, 10);

        // Just over one second means exactly one tick has passed, so the label shows left - 1.
        Engine.RunSeconds(1.01f);
        Assert.Equal(string.Format(Localization.Get("TEXT_BULLETIN_02"), Utils.FomatTimeType3(left - 1)), remain.text);
        Assert.Equal(0, calls);

        // Running the rest down to zero calls the callback once and ends the bulletin clock.
        Engine.RunSeconds(left - 1);
        Assert.Equal(string.Format(Localization.Get("TEXT_BULLETIN_02"), Utils.FomatTimeType3(0)), remain.text);
        Assert.Equal(1, calls);
        Assert.False(Clock.CheckClock(EN_CLOCK_TYPE.BULLETIN));

        // Two more seconds show that the callback does not fire again.
        Engine.RunSeconds(2f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void ChangingSceneStopsEveryClockButTheRookiePackages()
    {
        StartWorld();
        Engine.RegisterScene("Login");
        int overs = 0;
        Clock.CreateClock(EN_CLOCK_TYPE.BULLETIN, 5, null, c => overs++);
        Clock.CreateClock(EN_CLOCK_TYPE.ROOKIE, 5, null, c => overs++);

        MonoSingleton<SceneLoadManager>.Instance().LoadScene("Login");
        Engine.Step();

        Assert.False(Clock.CheckClock(EN_CLOCK_TYPE.BULLETIN));
        Assert.True(Clock.CheckClock(EN_CLOCK_TYPE.ROOKIE));
        // After 6 seconds only the rookie clock has reached its end, so overs is 1.
        Engine.RunSeconds(6f);
        Assert.Equal(1, overs);
        Clock.StopClock(EN_CLOCK_TYPE.ROOKIE);
    }

    [Fact]
    public void UIMgrMakesItsClickBubbleFromThePrefabTable()
    {
        StartWorld();

        Transform bubble = UIMgr.UIRoot.Find("ClickBubble(Clone)");
        Assert.NotNull(bubble);
        Assert.False(bubble.gameObject.activeSelf);
    }

    [Fact]
    public void LoginPacketIsDecryptedAndItsSignAcceptedByTheServer()
    {
        StartWorld();
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            Define.WEB_SERVER_URL = "127.0.0.1:" + servers.HttpPort;
            MonoSingleton<Main>.Instance().OnCTSLogin("nobody42", "123456", false);
            Assert.True(Engine.RunUntil(() => GameWorld.PopText() != null, 20f));

            // an unknown account (result 3), not a packet the server could not open (result 1)
            Assert.Equal(Localization.Get("Tip_No_Account"), GameWorld.PopText());
        }
    }
}
