using System;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The guild from the hall button on: players signed in through Main against the servers' stand-in; a second
// player is the same client signed in again with another account.
public class GuildTests
{
    internal static Servers.GameServers Boot()
    {
        GameWorld.Start();
        UIPopBase.ClearAction();
        UIPopView.Count = 0;
        MonoSingleton<UIMgr>.Instance();
        Singleton<SensitiveWordMgr>.Instance().LoadWordFile(Resources.Load<TextAsset>("SensitiveWord").text);
        Engine.Step();
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        Define.WEB_SERVER_URL = "127.0.0.1:" + servers.HttpPort;
        return servers;
    }

    // registers and signs in a new account; its level on the client is the one given
    internal static void SignIn(string name, int level = 10)
    {
        Main main = MonoSingleton<Main>.Instance();
        main.GameStatus = GameStatus.GameStatus_AccountUnLogin;
        main.OnCTSNormalRegister(name, "secret1");
        Wait(() => main.GameStatus == GameStatus.GameStatus_AccountLogined && Singleton<GameMgr>.Instance().Self.NickName == name);
        Singleton<GameMgr>.Instance().Self.Level = level;
    }

    internal static void Wait(Func<bool> done)
    {
        Assert.True(GameWorld.Pump(done, 10000), "pop: " + GameWorld.PopText() + " exceptions: " + string.Join("\n", Engine.Exceptions));
    }

    internal static GameObject View(EN_UI_TYPE type)
    {
        GameObject go = MonoSingleton<UIMgr>.Instance().GetLoad(type);
        return go != null && go.activeInHierarchy ? go : null;
    }

    internal static void Click(EN_UI_TYPE type, string path)
    {
        UICamera.Click(View(type).transform.Find(path).gameObject);
        Engine.Step();
    }

    internal static string Text(EN_UI_TYPE type, string path)
    {
        return View(type).transform.Find(path).GetComponent<UILabel>().text;
    }

    // confirms the two-button pop that shows
    internal static void Confirm()
    {
        Wait(() => View(EN_UI_TYPE.TWOBUTTONPOPVIEW) != null);
        Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
    }

    internal static void WaitPop(string key)
    {
        Wait(() => GameWorld.PopText() == Localization.Get(key));
    }

    [Fact]
    public void APlayerCreatesAGuildWithABadge_FromTheHallButton_AndArrivesInTheGuildHall()
    {
        using (Boot())
        {
            SignIn("founder1");
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.MAINVIEW);
            Engine.Step();
            Click(EN_UI_TYPE.MAINVIEW, "m_tfGuildIcon");
            Wait(() => View(EN_UI_TYPE.UIGUILDENTRY) != null);

            Click(EN_UI_TYPE.UIGUILDENTRY, "m_tfCreate");
            Click(EN_UI_TYPE.UIGUILDENTRY, "m_pageCreate/m_tfBadgeChange");
            Click(EN_UI_TYPE.UIGUILDBADGE, "m_grid/3");
            Click(EN_UI_TYPE.UIGUILDBADGE, "m_tfConfirm");
            Assert.Equal("Badge_3", View(EN_UI_TYPE.UIGUILDENTRY).transform.Find("m_pageCreate/m_tfBadgeIcon").GetComponent<UISprite>().spriteName);
            View(EN_UI_TYPE.UIGUILDENTRY).transform.Find("m_pageCreate/m_inputName").GetComponent<UIInput>().value = "海之家";
            Click(EN_UI_TYPE.UIGUILDENTRY, "m_pageCreate/m_tfConfirm");
            Confirm();

            Wait(() => View(EN_UI_TYPE.UIGUILDHALL) != null);
            Assert.Null(View(EN_UI_TYPE.UIGUILDENTRY));
            Assert.Equal("海之家", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labName"));
            Assert.Equal("100001", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labID"));
            Assert.Equal("founder1", Text(EN_UI_TYPE.UIGUILDHALL, "m_tfGuildInfo/m_labPresidentName"));
            Assert.True(View(EN_UI_TYPE.UIGUILDHALL).transform.Find("m_btnSetting").gameObject.activeSelf);
            // the cost was paid in gold
            Assert.Equal(800UL, Singleton<GameMgr>.Instance().Self.Money);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
