using System;
using System.IO;
using System.Text.RegularExpressions;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Login and accounts from the start, against the servers' stand-in: account login, remembered accounts, quick login,
// the agreement, maintenance, the SDK, the real-name check, the safe center and the forgotten password.
public class LoginTests
{
    // the game started again on the same device (its saved settings), up to the login screen
    static void Restart(Servers.GameServers servers, string data)
    {
        // The data path is set after the boot, so it is the one in effect while the pump runs the
        // game up to the login screen.
        GameWorld.Boot(servers);
        Engine.PersistentDataPath = data;
        Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
    }

    /// <summary>
    /// Clicks the object at path under screen, then steps the engine once so the click's effects
    /// have run before the caller checks them.
    /// </summary>
    static void Click(EN_UI_TYPE screen, string path)
    {
        UICamera.Click(GameWorld.Child(screen, path).gameObject);
        Engine.Step();
    }

    static UIInput Input(EN_UI_TYPE screen, string path)
    {
        return GameWorld.Child(screen, path).GetComponent<UIInput>();
    }

    /// <summary>
    /// Pumps until the MainMenu scene shows the hall and the signed-in player's nickname equals
    /// name. It returns Pump's result, which each caller asserts.
    /// </summary>
    static bool InHallAs(string name)
    {
        return GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null
            && Singleton<GameMgr>.Instance().Self.NickName == name);
    }

    [Fact]
    public void ARegisteredAccountLogsInWithItsPassword_IsRememberedForQuickLogin_AndTheListPicksAndDeletesAccounts()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("loginplayer"));
            // Keeps this first run's data path, where loginplayer was remembered; every restart
            // below reuses it.
            string data = Engine.PersistentDataPath;

            // the account view offers the remembered account; a wrong password is refused, the right one enters the hall
            Restart(servers, data);
            Assert.Equal("loginplayer", GameWorld.Child(EN_UI_TYPE.UILOGIN, "LastAccount").GetComponent<UILabel>().text);
            Click(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn");
            Assert.Equal("loginplayer", Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").value);
            Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel").value = "wrongpw1";
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/Btn_Login");
            // A wrong password shows the no-match text and leaves the game in the Login scene, so
            // the account view is opened again for the right password.
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("Account_Pwd_NoMatch")));
            Assert.Equal("Login", Engine.ActiveScene);
            Click(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn");
            Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel").value = "secret01";
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/Btn_Login");
            Assert.True(InHallAs("loginplayer"));

            // quick login takes the remembered account
            Restart(servers, data);
            Click(EN_UI_TYPE.UILOGIN, "Btn_QuickLogIn");
            Assert.True(InHallAs("loginplayer"));

            // a second account registered on this device: the list holds both, a row fills the fields, a row is deleted
            Restart(servers, data);
            Click(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn");
            Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/AccountLabel").value = "otherplayer";
            Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/PassWordLabel").value = "secret02";
            // Registering opens the user agreement, whose confirm must be clicked before the hall
            // is entered.
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_Register/Btn_Register");
            Click(EN_UI_TYPE.UIUSERAGREEMENT, "m_tfMainView/m_btnConfirm");
            Assert.True(InHallAs("otherplayer"));
            Restart(servers, data);
            Click(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn");
            // the change button turns the account login to the nickname logins (none here), and back
            UILabel loginType = GameWorld.Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel/change/Label").GetComponent<UILabel>();
            // Records the account shown before switching modes; it must come back after switching
            // twice.
            string shown = Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").value;
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel/change");
            Assert.Equal(Localization.Get("TEXT_UILOGINANDRE_03"), loginType.text);
            // In the nickname mode the account field is empty, since no nickname logins exist
            // here. Switching back restores the recorded account, and the list starts closed.
            Assert.Equal("", Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").value);
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel/change");
            Assert.Equal(Localization.Get("TEXT_UILOGINANDRE_01"), loginType.text);
            Assert.Equal(shown, Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").value);
            Assert.False(GameWorld.Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/ListContainer").gameObject.activeSelf);
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel/ListButton");
            Transform grid = GameWorld.Child(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/ListContainer/ScrollList/UIGrid");
            // Both accounts registered on this device are listed, and the row named 1 holds
            // otherplayer. Clicking that row fills both the account and its password.
            Assert.Equal(2, grid.childCount);
            Assert.Equal("otherplayer", grid.Find("1/Label").GetComponent<UILabel>().text);
            UICamera.Click(grid.Find("1").gameObject);
            Assert.Equal("otherplayer", Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").value);
            Assert.Equal("secret02", Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel").value);
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel/ListButton");
            // Deleting row 1 and confirming leaves one account, and AccountMgr's Get(1) is then
            // loginplayer.
            UICamera.Click(grid.Find("1/disButton").gameObject);
            Click(EN_UI_TYPE.TWOBUTTONPOPVIEW, "TweenRoot/Ensure");
            Assert.Equal(Localization.Get("Tip_DelAccount_Success"), GameWorld.PopText());
            Assert.Equal(1, Singleton<AccountMgr>.Instance().GetAccountNum);
            Assert.Equal("loginplayer", Singleton<AccountMgr>.Instance().Get(1).Account);
            // Engine.Exceptions must stay empty through the whole flow.
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AnEmptyAccountOrAnUntickedAgreementLogsNobodyIn_TheEnquirysCheckboxDoes()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
            Click(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn");
            // Logging in with an empty account field is refused with the account-null text.
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/Btn_Login");
            Assert.Equal(Localization.Get("Tip_Account_Null"), GameWorld.PopText());

            // unticked: the login asks for the agreement first, and its own confirm button is not on show
            Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/AccountLabel").value = "agreeplayer";
            Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel").value = "secret01";
            Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/Btn_Login");
            // With the agreement unticked, the login opens the agreement's enquiry part and hides
            // its main confirm, and the game stays at AccountUnLogin.
            Assert.True(GameWorld.Child(EN_UI_TYPE.UIUSERAGREEMENT, "m_tfLoginEnquire").gameObject.activeInHierarchy);
            Assert.False(GameWorld.Child(EN_UI_TYPE.UIUSERAGREEMENT, "m_tfMainView/m_btnConfirm").gameObject.activeInHierarchy);
            Assert.Equal(GameStatus.GameStatus_AccountUnLogin, MonoSingleton<Main>.Instance().GameStatus);

            // Ticking the enquiry's checkbox marks the agreement as checked and goes on with the
            // login. The server refuses it, since agreeplayer was never registered.
            Click(EN_UI_TYPE.UIUSERAGREEMENT, "m_tfLoginEnquire/m_togLoginEnquire");
            Assert.True(Singleton<AccountMgr>.Instance().IsUserAgreementChecked);
            // the account is not registered: the login goes to the server, which has no such account
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("Tip_No_Account")));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void InMaintenanceTheLoginShowsTheNoticeWithItsCountdown()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            servers.Maintain(30);
            GameWorld.Boot(servers);
            Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
            // Ticks the login screen's agreement first, so the quick login reaches the server and
            // gets its maintenance answer.
            Click(EN_UI_TYPE.UILOGIN, "Toggle_Agreement");
            Click(EN_UI_TYPE.UILOGIN, "Btn_QuickLogIn");
            Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UIBULLETINBOARD) != null));
            Engine.RunSeconds(1.1f);
            Assert.Equal("例行维护", GameWorld.Child(EN_UI_TYPE.UIBULLETINBOARD, "Frame/Title/Label").GetComponent<UILabel>().text);
            Assert.StartsWith("距离维护结束：0天0小时29分", GameWorld.Child(EN_UI_TYPE.UIBULLETINBOARD, "Frame/ScrollView/CountdownTime").GetComponent<UILabel>().text);
            Assert.Equal(GameStatus.GameStatus_AccountUnLogin, MonoSingleton<Main>.Instance().GameStatus);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void OnADeviceWhoseChannelLogsInThroughItsSdk_TheQuickStartEntersTheHallAsTheDevicesPlayer_AndAgainAsTheSame()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            // a test channel inits its SDK only at the first login, which asks to try again
            Environment.SetEnvironmentVariable("ANDROID_META_DATA", "WM_GAME_CHANNEL_ID=1,WM_GAME_HAS_LOGIN=true,WM_GAME_SDK_QUICKLOGIN_TYPE=1");
            try
            {
                GameWorld.Boot(servers);
                Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "Login" && GameWorld.Screen(EN_UI_TYPE.UILOGIN) != null));
                Click(EN_UI_TYPE.UILOGIN, "Toggle_Agreement");
                Click(EN_UI_TYPE.UILOGIN, "Btn_QuickLogIn");
                Assert.Equal("SDK正在重新初始化,请稍后尝试登录", GameWorld.PopText());
                Assert.Equal(GameStatus.GameStatus_AccountUnLogin, MonoSingleton<Main>.Instance().GameStatus);

                // a release channel's SDK logs the device's user in and the account servers' SDK login makes its player,
                // which the next start finds
                Environment.SetEnvironmentVariable("ANDROID_META_DATA", "WM_GAME_CHANNEL_ID=1001,WM_GAME_HAS_LOGIN=true,WM_GAME_SDK_QUICKLOGIN_TYPE=1,WM_GAME_LOGIN_URL=/sdkLogin");
                string data = Engine.PersistentDataPath;
                Restart(servers, data);
                Click(EN_UI_TYPE.UILOGIN, "Btn_QuickLogIn");
                Assert.True(GameWorld.Pump(() => Engine.ActiveScene == "MainMenu" && GameWorld.Screen(EN_UI_TYPE.MAINVIEW) != null));
                // The player made by the SDK login is named 游客 plus its uid, and the second start
                // must reach that same player.
                int uid = Singleton<GameMgr>.Instance().Self.Uid;
                Restart(servers, data);
                Click(EN_UI_TYPE.UILOGIN, "Btn_QuickLogIn");
                Assert.True(InHallAs("游客" + uid));
                Assert.Empty(Engine.Exceptions);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ANDROID_META_DATA", null);
            }
        }
    }

    [Fact]
    public void TheRealNameCheckRefusesAMalformedIdAndPassesAValidOne()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
        {
            GameWorld.Boot(servers);
            Assert.True(GameWorld.EnterHall("realplayer"));
            Assert.Equal(AccountMgr.Authen_Type.uncheck, Singleton<AccountMgr>.Instance().AuthenType);

            // Opens the authentication screen directly. The first id differs from the second only
            // in its last four digits: the first is refused, the second passes.
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIAUTHENTICATION);
            Input(EN_UI_TYPE.UIAUTHENTICATION, "mRealName").value = "张三";
            Input(EN_UI_TYPE.UIAUTHENTICATION, "mIdCard").value = "110101199003070000";
            Click(EN_UI_TYPE.UIAUTHENTICATION, "mConfirm");
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("TEXT_UIAUTHEN_02")));

            Input(EN_UI_TYPE.UIAUTHENTICATION, "mIdCard").value = "110101199003076632";
            Click(EN_UI_TYPE.UIAUTHENTICATION, "mConfirm");
            Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("TEXT_UIAUTHEN_01")));
            // Success closes the screen and, once the answer is handled, sets the account's
            // authentication type to adult.
            Assert.Null(GameWorld.Screen(EN_UI_TYPE.UIAUTHENTICATION));
            Assert.True(GameWorld.Pump(() => Singleton<AccountMgr>.Instance().AuthenType == AccountMgr.Authen_Type.adult));
            Assert.Empty(Engine.Exceptions);
        }
    }

    // the stand-in sends no SMS: it writes each code on its console
    static string SmsCode(StringWriter console)
    {
        // Waits for the code-sent text, then takes the number from the last "sms code" line in the
        // captured console. Each call therefore yields the newest code: after codes 1111 then 2222
        // it returns 2222. It throws if no such line was written.
        Assert.True(GameWorld.Pump(() => GameWorld.PopText() == Localization.Get("TEXT_SAFECENTERCODE_07")));
        MatchCollection codes = Regex.Matches(console.ToString(), @"sms code (\d+)");
        return codes[codes.Count - 1].Groups[1].Value;
    }

    // the one-button pop that follows a success, and its button
    static string Confirm()
    {
        // Waits for the one-button pop, keeps its tip text, clicks its ensure button and returns
        // the text for the caller to compare.
        Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.ONEBUTTONPOP) != null));
        string text = GameWorld.Child(EN_UI_TYPE.ONEBUTTONPOP, "Frame/TipText").GetComponent<UILabel>().text;
        Click(EN_UI_TYPE.ONEBUTTONPOP, "Frame/ensure");
        return text;
    }

    static string Title()
    {
        return GameWorld.Child(EN_UI_TYPE.UISAFECENTER, "Account/Title").GetComponent<UILabel>().text;
    }

    // in the hall: the safe center, as the player view's button opens it, binds the phone with the code sent to it
    static void BindPhone(StringWriter console, string phone)
    {
        // Creates the safe center and calls Init on its view, as the player view's button does. A
        // successful bind pops a message naming the last logged-in account.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISAFECENTER).GetComponent<UISafeCenterView>().Init();
        Click(EN_UI_TYPE.UISAFECENTER, "Account/PhoneNum");
        Input(EN_UI_TYPE.UISAFECENTER, "Bind/MobileNum").value = phone;
        Click(EN_UI_TYPE.UISAFECENTER, "Bind/IdentifyCode/getIndentifyCode");
        Input(EN_UI_TYPE.UISAFECENTER, "Bind/IdentifyCode").value = SmsCode(console);
        Click(EN_UI_TYPE.UISAFECENTER, "Bind/Modify");
        Assert.Equal(string.Format(Localization.Get("CecurityCenter19"), Singleton<AccountMgr>.Instance().LastLoginAccount), Confirm());
    }

    [Fact]
    public void TheSafeCenterBindsAPhone_ChangesThePasswordWithItsCode_AndUnbindsIt()
    {
        TextWriter output = Console.Out;
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        try
        {
            using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
            {
                GameWorld.Boot(servers);
                Assert.True(GameWorld.EnterHall("safeplayer"));
                BindPhone(console, "13800138000");
                // The bound phone is shown masked, keeping only its first three and last four
                // digits.
                Assert.Equal("账号：safeplayer  已绑定手机：138****8000", Title());
                Assert.Equal("13800138000", Singleton<AccountMgr>.Instance().Get(1).BindPhone);

                // with a phone the password changes by its code; the confirmation must match first
                Click(EN_UI_TYPE.UISAFECENTER, "Account/ModifyPassWord");
                Input(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/MobileNum").value = "13800138000";
                Input(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/OldPassWord").value = "secret01";
                Input(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/PassWord").value = "secret02";
                Input(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/IdentifyPassWord").value = "secret03";
                // A confirmation that differs from the new password is refused with
                // CecurityCenter13 while no code has been entered yet.
                Click(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/Modify");
                Assert.Equal(Localization.Get("CecurityCenter13"), GameWorld.PopText());
                Input(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/IdentifyPassWord").value = "secret02";
                Click(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/IdentifyCode/getIndentifyCode");
                Input(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/IdentifyCode").value = SmsCode(console);
                Click(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord/Modify");
                Assert.Equal(Localization.Get("TEXT_SAFECENTERCODE_18"), Confirm());
                // Success hides the modify page.
                Assert.False(GameWorld.Child(EN_UI_TYPE.UISAFECENTER, "ModifyPassWord").gameObject.activeSelf);

                // unbinding sends its code to the bound phone
                Click(EN_UI_TYPE.UISAFECENTER, "Account/PhoneNum");
                Assert.Equal("已绑定手机：138****8000", GameWorld.Child(EN_UI_TYPE.UISAFECENTER, "UnBind/Title").GetComponent<UILabel>().text);
                // Unbinding with no code entered is refused. The code is then requested, read and
                // entered.
                Click(EN_UI_TYPE.UISAFECENTER, "UnBind/Modify");
                Assert.Equal(Localization.Get("TEXT_SAFECENTERCODE_14"), GameWorld.PopText());
                Click(EN_UI_TYPE.UISAFECENTER, "UnBind/IdentifyCode/getIndentifyCode");
                Input(EN_UI_TYPE.UISAFECENTER, "UnBind/IdentifyCode").value = SmsCode(console);
                Click(EN_UI_TYPE.UISAFECENTER, "UnBind/Modify");
                Assert.Equal(Localization.Get("TEXT_SAFECENTERCODE_17"), Confirm());
                // After unbinding, the title shows only the account, and the remembered account's
                // bind phone is empty.
                Assert.Equal("账号：safeplayer", Title());
                Assert.Equal(string.Empty, Singleton<AccountMgr>.Instance().Get(1).BindPhone);
                Assert.Empty(Engine.Exceptions);
            }
        }
        finally
        {
            Console.SetOut(output);
        }
    }

    [Fact]
    public void AForgottenPasswordIsResetByTheCodeSentToTheBoundPhone_AndTheNewOneLogsIn()
    {
        TextWriter output = Console.Out;
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        try
        {
            using (Servers.GameServers servers = Servers.GameServers.Start(0, 0, 0))
            {
                GameWorld.Boot(servers);
                Assert.True(GameWorld.EnterHall("forgetplayer"));
                // Binds the phone in the hall, then restarts on the same saved data to reach the
                // login view's forgot-password link.
                BindPhone(console, "13900139000");
                Restart(servers, Engine.PersistentDataPath);

                Click(EN_UI_TYPE.UILOGIN, "Btn_NormalLogIn");
                Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel/ForgetPassword");
                Assert.True(GameWorld.Pump(() => GameWorld.Screen(EN_UI_TYPE.UISAFECENTER) != null));
                // A phone that differs from the bound one in its last digit is refused with the
                // phone-error text.
                Input(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mPhoneNum").value = "13900139001";
                Click(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mGetIndentifyCode");
                Assert.Equal(Localization.Get("TEXT_ERRO_PHONE"), GameWorld.PopText());
                Input(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mPhoneNum").value = "13900139000";
                Click(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mGetIndentifyCode");
                Input(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mIdentifyCode").value = SmsCode(console);
                Input(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mNewPassword").value = "newpass1";
                // Mismatched new passwords are refused with the same text as the safe center's
                // password change.
                Input(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mNewPasswordCheck").value = "newpass2";
                Click(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mConfirm");
                Assert.Equal(Localization.Get("CecurityCenter13"), GameWorld.PopText());
                Input(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mNewPasswordCheck").value = "newpass1";
                Click(EN_UI_TYPE.UISAFECENTER, "RetrievePassword/mConfirm");
                Assert.Equal(Localization.Get("TEXT_SAFECENTERCODE_16"), Confirm());

                // After the reset's confirm, the account login view is still there, so the new
                // password is typed straight into it.
                Input(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/PassWordLabel").value = "newpass1";
                Click(EN_UI_TYPE.UILOGINANDREGISTER, "Toggle_NormalLogIn/Btn_Login");
                Assert.True(InHallAs("forgetplayer"));
                Assert.Empty(Engine.Exceptions);
            }
        }
        finally
        {
            Console.SetOut(output);
        }
    }
}
