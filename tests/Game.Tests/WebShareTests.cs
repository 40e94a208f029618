using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game's web view, the share SDK and the device SDK's calls from the hall, against the servers' stand-in:
// there is no web view here, so a load runs to the stand-in's "not available"; a share succeeds, and a device's channel SDK answers.
public class WebShareTests
{
    static Servers.GameServers InHall(string account)
    {
        Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0);
        servers.PlayerDays = 3;
        GameWorld.Boot(servers);
        Assert.True(GameWorld.EnterHall(account));
        return servers;
    }

    static void Click(EN_UI_TYPE screen, string path)
    {
        UICamera.Click(GameWorld.Child(screen, path).gameObject);
    }

    // the back key, once the scene's loading cover is gone (it is not heard while that shows)
    static void Back()
    {
        // The escape key is ignored while the loading cover is up, so the wait comes first.
        Assert.True(GameWorld.Pump(() => !MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.LOADSCENE)));
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
    }

    // the address the game's web view handed to UniWebView, once it shows
    static string WebViewUrl()
    {
        // The web view appears in three steps (screen, "webview" object, address), so all three
        // are awaited before reading the address.
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.WEBVIEW) != null && GameObject.Find("webview") != null
            && GameObject.Find("webview").GetComponent<UniWebView>().url != null));
        return GameObject.Find("webview").GetComponent<UniWebView>().url;
    }

    [Fact]
    public void TheMarqueesActivityOpensTheActivityPageWithTheServersToken_ItsCloseButtonClosesIt()
    {
        using (InHall("webplayer"))
        {
            Click(EN_UI_TYPE.PAOMADENG, "Bg/Label/Label");
            string url = WebViewUrl();
            Assert.StartsWith(Define.EXCHANGE_WEB + "/active?token=", url);
            // The address always ends with the width and height parameters.
            Assert.EndsWith("&w=1280&h=760", url);
            // requestId is the device id followed by "_" and more.
            Assert.NotEqual(-1, url.IndexOf("&requestId=" + MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId + "_"));

            Click(EN_UI_TYPE.WEBVIEW, "turnOff");
            Engine.Step();
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.WEBVIEW));
            // Closing removes the "webview" object as well as the screen.
            Assert.Null(GameObject.Find("webview"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ALinkInAnAnnouncementOpensInTheWebView_TheBackKeyClosesIt()
    {
        using (Servers.GameServers servers = InHall("linkplayer"))
        {
            Click(EN_UI_TYPE.MAINVIEW, "Top/Announcement");
            Engine.Step();
            Click(EN_UI_TYPE.ANNOUNCEMENT, "Scroll/Content(Clone)");
            Assert.Equal("http://127.0.0.1:" + servers.HttpPort + "/help", WebViewUrl());

            Back();
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.WEBVIEW));
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the share view opens on a page's message (no page here sends one); a card shares a screenshot, which the
    // share SDK takes: the game asks for the share award, which pays the card's 2000 gold
    [Fact]
    public void ACardOfTheShareViewSharesAndTheAwardIsPaid()
    {
        using (InHall("shareplayer"))
        {
            ulong gold = Singleton<GameMgr>.Instance().Self.Money;
            Utils.Notify(UIGameMsgType.UINotify_Switch_ShareView, true);
            Assert.True(GameWorld.Pump(() => GameWorld.Child(EN_UI_TYPE.SHAREVIEW, "Scroll View/Grid").childCount > 0));
            UICamera.Click(GameWorld.Child(EN_UI_TYPE.SHAREVIEW, "Scroll View/Grid").GetChild(0).Find("Sure").gameObject);

            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("ShareSucess")));
            // The card pays 2000 gold once the share award comes back.
            Assert.True(GameWorld.Pump(() => Singleton<GameMgr>.Instance().Self.Money == gold + 2000));
            // the game looked up the share view that shows (ShareView(Clone)), and made no empty one beside it
            Assert.Null(GameObject.Find("UI Root/ShareView"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    // a channel whose SDK quits, logs out and takes the role's reports: the device's SDK quits the app, logs out to
    // the login screen and writes the reports and the copied UID to the log
    [Fact]
    public void OnAChannelWithAnSdkQuitLogOutReportAndCopyGoToTheDevice_ItQuitsLogsOutAndLogsTheRest()
    {
        // The channel flags are read from this variable at boot, so it is set before the servers
        // start.
        Environment.SetEnvironmentVariable("ANDROID_META_DATA", "WM_GAME_HAS_LOGOUT=true,WM_GAME_HAS_REPORT=true,WM_GAME_HAS_EXIT=true");
        try
        {
            using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
            {
                servers.PlayerDays = 3;
                GameWorld.Boot(servers);
                Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
                // With the exit flag set, the back key on the login screen quits at once, with no
                // two-button confirmation.
                Back();
                Assert.Null(GameWorld.Screen(EN_UI_TYPE.TWOBUTTONPOPVIEW));
                Assert.True(Engine.QuitRequested);

                // The quit above ended the session, so the game is booted again against the same
                // servers.
                GameWorld.Boot(servers);
                Assert.True(GameWorld.EnterHall("sdkplayer"));
                List<string> log = new List<string>();
                // The log is captured only after entering the hall, so earlier lines are not
                // checked.
                Engine.Log = log.Add;
                Assert.True(MonoSingleton<SDKManager>.Instance().GAME_HAS_REPORT);
                Click(EN_UI_TYPE.MAINVIEW, "Top/PlayerInfo/Icon");
                Click(EN_UI_TYPE.PLAYERMSG, "Info/Right/ID/CopyBtn");
                Assert.Contains("doCopy: " + Singleton<GameMgr>.Instance().Self.Uid, log);
                Click(EN_UI_TYPE.MAINVIEW, "Top/Setting");
                Click(EN_UI_TYPE.SETTING, "Help/Logout");
                Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
                Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
                Assert.Contains(log, line => line.StartsWith("doReport: "));
                Assert.Empty(Engine.Exceptions);
            }
        }
        finally
        {
            // Cleared in finally so later tests don't boot with these channel flags even when an
            // assertion fails.
            Environment.SetEnvironmentVariable("ANDROID_META_DATA", null);
        }
    }
}
