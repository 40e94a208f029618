/*
 * Drives the login screen. Awake binds fields through NguiBuf, wires the buttons and shows only
 * the login options allowed by the version switches and SDK platform. The first Start in the
 * process may log in automatically when the user agreement is already accepted. Quick, QQ, WeChat
 * and SDK logins all pass through OnCheckUserAgreement, which either runs the chosen login or asks
 * for agreement first. Each login path hides this screen, usually shows the loading UI, and hands
 * off to Main or the SDK.
 */
using UnityEngine;
using FrameWork;

class UILogIn : MonoBehaviour
{
    #region Buffer数据定义
    [NguiBufFieldAttribute(0)]
    private Transform m_btn_quicklogin;
    [NguiBufFieldAttribute(1)]
    private Transform m_btn_normallogin;
    [NguiBufFieldAttribute(2)]
    private UILabel m_lastAccount;

    [NguiBufFieldAttribute(3)]
    private Transform m_btn_qqlogin;
    [NguiBufFieldAttribute(4)]
    private Transform m_btn_wechatlogin;

    [NguiBufFieldAttribute(5)]
    private UIToggle m_togCheckbox;
    [NguiBufFieldAttribute(6)]
    private Transform m_btnOpen;
    #endregion

    void Awake()
    {
        // Fills the fields marked with NguiBufFieldAttribute by their index, so it must run before
        // the buttons below are used.
        NguiBuf.Instance.DeSerilize(this, gameObject);

        // Quick, QQ and WeChat are routed through OnCheckUserAgreement, which dispatches on the
        // button's GameObject name; normal login goes to OnNormalLogin first.
        Utils.OnClick(m_btn_quicklogin, OnCheckUserAgreement, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btn_normallogin, OnNormalLogin, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btn_qqlogin, OnCheckUserAgreement, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btn_wechatlogin, OnCheckUserAgreement, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Normal login needs both the ShowLogIn switch and the NORMAL platform; WeChat
        // additionally needs the TENCENT platform.
        bool normalLoginAvail = Singleton<VersionSwitch>.Instance().ShowLogIn && MonoSingleton<SDKManager>.Instance().GAME_SDK_PLATFORM == SDK_PLATFORM.NORMAL;
        bool tencentLoginAvail = MonoSingleton<SDKManager>.Instance().GAME_SDK_PLATFORM == SDK_PLATFORM.TENCENT;
        bool quickLoginAvail = Singleton<VersionSwitch>.Instance().ShowQuickLogin;
        bool weChatLoginAvail = Singleton<VersionSwitch>.Instance().ShowWechatLogin && tencentLoginAvail;

        Utils.SetActive(m_btn_quicklogin, quickLoginAvail);
        Utils.SetActive(m_btn_normallogin, normalLoginAvail);
        // OnEnable runs after Awake and sets this label again from whether a last quick-login
        // account exists.
        Utils.SetActive(m_lastAccount, normalLoginAvail);
        Utils.SetActive(m_btn_qqlogin, tencentLoginAvail);
        Utils.SetActive(m_btn_wechatlogin, weChatLoginAvail);

        // Cptest builds log in with a quick login straight away, without waiting for a click.
        if (Define.VERSION_TYPE == VersionType.Cptest) MonoSingleton<Main>.Instance().OnQuickLogin();

        // Clicking the checkbox copies its current value into AccountMgr, which
        // OnCheckUserAgreement and Start read.
        Utils.OnClick(m_togCheckbox.transform, o => Singleton<AccountMgr>.Instance().IsUserAgreementChecked = m_togCheckbox.value, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnOpen, o => Singleton<UIPopsMgr>.Instance().CreateUserAgreement(UIUserAgreement.InitType.READING_MODE), EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Static, so only the first Start of any UILogIn in the process tries to log in automatically.
    /// </summary>
    private static bool isFirst = true;
    void Start()
    {
        if (isFirst)
        {
            isFirst = false;

            //已勾选服务协议&隐私政策
            if (!Singleton<AccountMgr>.Instance().IsUserAgreementChecked) return;

            // Tencent auto-login and SDK-type quick login both hide this screen; only the Tencent
            // branch shows the loading UI at progress 0.
            if (MonoSingleton<SDKManager>.Instance().GAME_SDK_PLATFORM == SDK_PLATFORM.TENCENT)
            {
                MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.SDKLogin;
                Singleton<TencentSDK>.Instance().Login(TencentLoginType.Auto);
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>().SetPress(0, null);
                gameObject.SetActive(false);
            }
            else if (MonoSingleton<SDKManager>.Instance().GAME_HAS_LOGIN && MonoSingleton<SDKManager>.Instance().GAME_SDK_QUICKLOGIN_TYPE == SDK_QUICKLOGIN_TYPE.sdk)
            {
                MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.SDKLogin;
                MonoSingleton<SDKManager>.Instance().Login();
                gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        string lastAccount = Singleton<AccountMgr>.Instance().LastQuickLoginAccount;
        Utils.SetActive(m_lastAccount, !string.IsNullOrEmpty(lastAccount));
        m_lastAccount.text = lastAccount;
        m_togCheckbox.value = Singleton<AccountMgr>.Instance().IsUserAgreementChecked;
    }

    void OnCheckUserAgreement(GameObject go)
    {
        System.Action action = null;
        // Names must match the button GameObject names; "Btn_NormalLogIn" is reached from
        // OnNormalLogin when the game has no own accounts but has SDK login.
        switch (go.name)
        {
            case "Btn_QuickLogIn":
                action = OnQuickLogin;
                break;
            case "Btn_QQLogIn":
                action = OnQQLogin;
                break;
            case "Btn_WechatlLogIn":
                action = OnWechatLogin;
                break;
            case "Btn_NormalLogIn":
                action = OnSDKLogin;
                break;
        }
        if (action == null) return;

        // If the agreement is not accepted, the chosen action is handed to the agreement popup
        // instead of being run now.
        if (Singleton<AccountMgr>.Instance().IsUserAgreementChecked) action();
        else Singleton<UIPopsMgr>.Instance().CreateUserAgreement(UIUserAgreement.InitType.WHEN_LOGIN, action);
    }

    void OnQuickLogin()
    {
        // Acts only while no account is logged in; otherwise it shows a "logging in" notice and
        // does nothing else.
        if (MonoSingleton<Main>.Instance().GameStatus == GameStatus.GameStatus_AccountUnLogin)
        {
            MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.ButtonClick, "快速开始按钮");
            TimeDebug.Log("点击快速登录，时间：{0}");
            if (MonoSingleton<SDKManager>.Instance().GAME_HAS_LOGIN)
            {
                if (MonoSingleton<SDKManager>.Instance().GAME_SDK_PLATFORM == SDK_PLATFORM.TENCENT)
                {
                    QuickLogin();
                    Singleton<TencentSDK>.Instance().Login(TencentLoginType.Guest);
                }
                else
                {
                    // quick logs in locally only; quickAndSdk starts the SDK login and also the
                    // local quick login; sdk uses the SDK login alone, without showing the loading
                    // UI here.
                    switch (MonoSingleton<SDKManager>.Instance().GAME_SDK_QUICKLOGIN_TYPE)
                    {
                        case SDK_QUICKLOGIN_TYPE.quick:
                            QuickLogin();
                            break;
                        case SDK_QUICKLOGIN_TYPE.quickAndSdk:
                            MonoSingleton<SDKManager>.Instance().Login();
                            QuickLogin();
                            break;
                        case SDK_QUICKLOGIN_TYPE.sdk:
                            MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.SDKLogin;
                            MonoSingleton<SDKManager>.Instance().Login();
                            break;
                    }
                }
            }
            else
            {
                QuickLogin();
            }
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("正在登录中");
        }
    }

    /// <summary>
    /// Shows the loading UI at progress 0 and hides this screen before Main starts the quick login.
    /// </summary>
    private void QuickLogin()
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>().SetPress(0, null);
        gameObject.SetActive(false);
        MonoSingleton<Main>.Instance().OnQuickLogin();
    }

    void OnNormalLogin(GameObject go)
    {
        MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.ButtonClick, "账号登录按钮");
        // Opens the account and register UI when the game has its own accounts or no SDK login;
        // otherwise falls back to the SDK login through the agreement check.
        if (MonoSingleton<SDKManager>.Instance().GAME_HAS_SELF_ACCOUT || !MonoSingleton<SDKManager>.Instance().GAME_HAS_LOGIN)
        {
            gameObject.SetActive(false);
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UILOGINANDREGISTER);
        }
        else
        {
            OnCheckUserAgreement(go);
        }
    }

    void OnSDKLogin()
    {
        gameObject.SetActive(false);
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>().SetPress(0, null);
        MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.SDKLogin;
        MonoSingleton<SDKManager>.Instance().Login();
    }

    /// <summary>
    /// Like OnQQLogin, but asks the Tencent SDK for a WeChat login; neither path shows the loading
    /// UI here.
    /// </summary>
    void OnWechatLogin()
    {
        if (MonoSingleton<Main>.Instance().GameStatus == GameStatus.GameStatus_AccountUnLogin)
        {
            MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.ButtonClick, "快速开始按钮");
            TimeDebug.Log("点击快速登录，时间：{0}");
            MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.SDKLogin;
            Singleton<TencentSDK>.Instance().Login(TencentLoginType.WeChat);
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("正在登录中");
        }
    }

    void OnQQLogin()
    {
        if (MonoSingleton<Main>.Instance().GameStatus == GameStatus.GameStatus_AccountUnLogin)
        {
            MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.ButtonClick, "快速开始按钮");
            TimeDebug.Log("点击快速登录，时间：{0}");
            MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.SDKLogin;
            Singleton<TencentSDK>.Instance().Login(TencentLoginType.QQ);
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("正在登录中");
        }
    }
}
