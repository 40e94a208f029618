/*
 * Bridges the game to a native channel SDK and to the game's own login and recharge servers. Most
 * values and actions go through GetAndroid and CallAndroid on the current Unity activity, and both
 * fall back to defaults when the call fails. Channel flags set from ChannelID pick between fixed
 * test values and values read from the package's metadata. Init, login and pay are asynchronous:
 * each native action is answered later through a public result method taking a JSON string. The
 * shared fields initStatus, hasLoginInSDK, mGt, extraInfo3rd and mOrderID carry state from one
 * step to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SimpleJson;
using FrameWork;

public class SDKManager : MonoSingleton<SDKManager> 
{
    /// <summary>
    /// True once the SDK session is usable for paying. Cleared by the logout delegate registered in
    /// Awake and by a failed login. Pay reads it to decide whether to log in before registering an
    /// order.
    /// </summary>
    private bool hasLoginInSDK;

    /// <summary>
    /// Filled from a successful SDK login result. userId is later overwritten by the server's
    /// "extra" userId and sent as "accountId" when paying.
    /// </summary>
    public string userId;
    public string uniqueId;
    public string token;

    /// <summary>
    /// Goods whose purchase is waiting for an SDK login to finish. Pay sets it, and LoginResult or
    /// IESdkLoginPay use it to register the order once login succeeds. It is cleared on login
    /// failure and after a client-checked purchase.
    /// </summary>
    private GoodsTemplate mGt;


    /// <summary>
    /// Moves from None to HaveInHand in InitSdk, then to Success or Failure in InitResult.
    /// CheckSDKInit polls it before a login.
    /// </summary>
    public SDKInitStatus initStatus;
    public LoginMode loginMode;

    


    #region Get Native Action

    /// <summary>
    /// Entry points bound with "__Internal", so they resolve against native code linked into the
    /// player itself rather than a separate library.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void ConectorInitSdk();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void ConectorWMZFOne(string T);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void ConectorWMZFTwo(string T);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void ConectorLogin();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void ConectorLogout();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void ConectorExit();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string ConectorGetAuthenInfo();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string ConectorGetStrData(string key, string def);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern bool ConectorGetBoolData(string key, bool def);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern int ConectorGetIntData(string key, int def);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string ConectorGetAppName();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string ConectorGetBuildNumber();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string _copyTextToClipboard(string text);

    #endregion

    /// <summary>
    /// 额外数据，发送给第三方SDK和登陆相关的验证
    /// </summary>
    private JsonObject extraInfo3rd = new JsonObject();

    /// <summary>
    /// Order id returned by Buy_Register, kept by Pay2SDK so AppStorePayCoinfig can send it with
    /// the receipt. Each outcome of that request clears it.
    /// </summary>
    private string mOrderID = string.Empty;

    #region const

    /// <summary>
    /// Only the ChannelID setter writes this flag: it is true for channels 1 and 2.
    /// </summary>
    public bool IsTest
    {
        get;
        private set;
    }

    /// <summary>
    /// Only the ChannelID setter writes this flag: it is true for channel 0.
    /// </summary>
    public bool IsQA
    {
        get;
        private set;
    }

    private int _ChannelID = -1;
    /// <summary>
    /// The getter reads the id lazily while the backing field is negative, but it writes the field
    /// directly, so IsTest and IsQA change only when the setter is used, as Awake does.
    /// </summary>
    public int ChannelID
    {
        get
        {
            if (_ChannelID < 0)
            {
                _ChannelID = GetChannelID();
            }
            return _ChannelID;
        }
        set
        {
            _ChannelID = value;
            // For example, channel 2 gives IsTest true and IsQA false, while channel 0 gives IsQA
            // true and IsTest false.
            IsTest = _ChannelID == 1 || _ChannelID == 2;
            IsQA = _ChannelID == 0;
        }
    }

    public string GAME_NAME
    {
        get
        {
            // Test and QA builds use the AppName entry from the local Define config. Other builds
            // ask the activity and keep this entry as the fallback.
            string def = Singleton<DefineReader>.Instance()["Define", "AppName"].ToString();
            if (IsTest || IsQA)
            {
                return def;
            }

            return GetAndroid<string>(SDKAndroidFunction.getAppName.ToString(), def);
        }
    }

    public string GAME_TD_ID
    {
        get
        {
            // Test and QA builds get fixed placeholder ids. Other builds read the metadata key,
            // with the QA placeholder as the fallback.
            if (IsTest)
            {
                return "YOUR_TALKINGDATA_TEST_APP_ID";
            }
            else if (IsQA)
            {
                return "YOUR_TALKINGDATA_APP_ID";
            }

            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_TD_ID.ToString(), "YOUR_TALKINGDATA_APP_ID");
        }
    }

    public string GAME_TD_NAME
    {
        get
        {
            // An empty or missing metadata value falls back to GAME_CDN_URL, so in test and QA
            // builds this yields "Test".
            string tdName = GetMetaData<string>(SDKMetaDataKey.WM_GAME_TD_NAME.ToString(), string.Empty);
            if (string.IsNullOrEmpty(tdName))
            {
                return GAME_CDN_URL;
            }

            return tdName;
        }
    }

    public string GAME_CDN_URL
    {
        get
        {
            if (IsTest || IsQA)
            {
                return "Test";
            }

            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_CDN_URL.ToString(), "Test");
        }
    }

    public string GAME_SERVER_NAME
    {
        get
        {
            if (IsTest || IsQA)
            {
                return "Test";
            }

            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_SERVER_NAME.ToString(), "Test");
        }
    }

    public int GAME_SERVER_ID
    {
        get
        {
            // Only test channels skip the metadata lookup. QA builds still read WM_GAME_SERVER_ID,
            // with 1001 as the default either way.
            if (IsTest)
            {
                return 1001;
            }

            return GetMetaData<int>(SDKMetaDataKey.WM_GAME_SERVER_ID.ToString(), 1001);
        }
    }

    public string PACKAGE_VERSION_CODE
    {
        get
        {
            if (IsTest || IsQA)
            {
                return string.Empty;
            }
            // Prefixes the activity's version code with an underscore. For example, a version code
            // of 1000 yields "_1000". Test and QA builds get an empty string.
            return "_" + GetAndroid<int>(SDKAndroidFunction.getVersionCode.ToString(), 1000).ToString();
        }
    }

    public bool GAME_HAS_SELF_ACCOUT
    {
        get
        {
            // Test and QA builds always report both self-account and authentication support. Other
            // builds default to false when the key is absent.
            if (IsTest || IsQA)
            {
                return true;
            }
            return GetMetaData<bool>(SDKMetaDataKey.WM_GAME_HAS_SELF_ACCOUT.ToString(), false);
        }
    }

    public bool GAME_HAS_AUTHEN
    {
        get
        {
            if (IsTest || IsQA)
            {
                return true;
            }
            return GetMetaData<bool>(SDKMetaDataKey.WM_GAME_HAS_AUTHEN.ToString(), false);
        }
    }

    public int SDK_VERSION
    {
        get
        {
            return GetMetaData<int>(SDKMetaDataKey.WM_GAME_CHANNEL_SDK_ID.ToString(), 0);
        }
    }

    
    /// <summary>
    /// The login, pay, order and callback URL properties return only path fragments. Callers append
    /// them to a base such as Define.LOGIN_URL or Define.RECHARGEREGISTER_WEB, and each defaults to
    /// empty.
    /// </summary>
    public string GAME_LOGIN_URL
    {
        get
        {
            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_LOGIN_URL.ToString(), string.Empty);
        }
    }

    public string GAME_LOGIN_PAY_URL
    {
        get
        {
            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_LOGIN_PAY_URL.ToString(), string.Empty);
        }
    }

    public string GAME_ORDER_URL
    {
        get
        {
            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_ORDER_URL.ToString(), string.Empty);
        }
    }

    public string GAME_CALLBACK_URL
    {
        get
        {
            return GetMetaData<string>(SDKMetaDataKey.WM_GAME_CALLBACK_URL.ToString(), string.Empty);
        }
    }

    /// <summary>
    /// Release-side feature switches read from metadata, defaulting to false. They gate Login,
    /// Logout, Report and the SDK branch in Pay.
    /// </summary>
    public bool GAME_HAS_LOGIN
    {
        get
        {
            return GetMetaData<bool>(SDKMetaDataKey.WM_GAME_HAS_LOGIN.ToString(), false);
        }
    }

    public bool GAME_HAS_LOGOUT
    {
        get
        {
            return GetMetaData<bool>(SDKMetaDataKey.WM_GAME_HAS_LOGOUT.ToString(), false);
        }
    }
    public bool GAME_HAS_EXIT
    {
        get
        {
            return GetMetaData<bool>(SDKMetaDataKey.WM_GAME_HAS_EXIT.ToString(), false);
        }
    }
    public bool GAME_HAS_REPORT
    {
        get
        {
            return GetMetaData<bool>(SDKMetaDataKey.WM_GAME_HAS_REPORT.ToString(), false);
        }
    }

    public bool GAME_HAS_OWN_REPORT
    {
        get
        {
            // Reads SDK_OPEN_REPORT instead of a WM_GAME_ key.
            return GetMetaData<bool>(SDKMetaDataKey.SDK_OPEN_REPORT.ToString(), false);
        }
    }

    public SDK_PLATFORM GAME_SDK_PLATFORM
    {
        get
        {
            // Metadata stores these enums as ints. A missing key maps to NONE or none, which turns
            // off the SDK-specific branches in Pay.
            return (SDK_PLATFORM)GetMetaData<int>(SDKMetaDataKey.WM_GAME_SDK_PLATFORM.ToString(), (int)SDK_PLATFORM.NONE);
        }
    }

    public SDK_PAY_TYPE GAME_SDK_PAY_TYPE
    {
        get
        {
            return (SDK_PAY_TYPE)GetMetaData<int>(SDKMetaDataKey.WM_GAME_SDK_PAY_TYPE.ToString(), (int)SDK_PAY_TYPE.none);
        }
    }

    public SDK_QUICKLOGIN_TYPE GAME_SDK_QUICKLOGIN_TYPE
    {
        get
        {
            return (SDK_QUICKLOGIN_TYPE)GetMetaData<int>(SDKMetaDataKey.WM_GAME_SDK_QUICKLOGIN_TYPE.ToString(), (int)SDK_QUICKLOGIN_TYPE.NONE);
        }
    }

    # endregion


    #region init

    void Awake()
    {
        // Keeps any instance that is already registered and only claims the slot when it is empty.
        if (_instance == null)
            _instance = this;

        // Uses the setter rather than the field so that IsTest and IsQA are set before Start and
        // any property that reads them.
        ChannelID = GetChannelID();

        // Any game-side logout drops the SDK session flag, so the next SDK pay triggers a fresh
        // login.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
        {
            hasLoginInSDK = false;
        });
    }

    int GetChannelID()
    {
        // The metadata value wins. The local Define ChannelID entry, parsed to an int, is used
        // only when the activity lookup fails or has no value.
        return GetMetaData<int>("WM_GAME_CHANNEL_ID", Utils.TryParseInt(Singleton<DefineReader>.Instance()["Define", "ChannelID"]));
    }

    public ReturnType GetMetaData<ReturnType>(string key, [Optional] ReturnType def)
    {
        ReturnType result = def;
        // Both the fallback and the argument list receive def: the activity method gets (key,
        // def), and def is also returned if the call throws.
        result = GetAndroid<ReturnType>(SDKAndroidFunction.getMetaData.ToString(), def, key, def);
        return result;
    }

    void Start()
    {
        // SDK初始化
        if (!IsTest && !IsQA)
        {
            if (initStatus == SDKInitStatus.None)
            {
                InitSdk();
            }
        }
    }

    public void InitSdk()
    {
        // The status is set before the native call so that a login started meanwhile waits in
        // CheckSDKInit instead of starting a second init.
        initStatus = SDKInitStatus.HaveInHand;
        CallAndroid(SDKAndroidFunction.doInit.ToString());
    }

    public void InitResult(string _res)
    {
        NGUIDebug.Log("InitResult:" + _res);
        JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(_res);

        // A missing or unreadable code counts as FAILED, which shows the init-failed popup.
        SDKResult code = (SDKResult)Utils.GetInt(obj, "code", (int)SDKResult.FAILED);

        if (code == SDKResult.SUCCEED)
        {
            initStatus = SDKInitStatus.Success;
        }
        else
        {
            initStatus = SDKInitStatus.Failure;
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("SDK初始化失败");
        }
    }

    #endregion

    #region SDK Function
    //--------------------------------------------
    public JsonObject GetAutionInfo
    {
        // Parses the string from the "__Internal" binding, not from the activity bridge used
        // elsewhere.
        get
        {
            return SimpleJson.SimpleJson.DeserializeObject<JsonObject>(ConectorGetAuthenInfo());
        }
    }


    public string MacAddress
    {
        get
        {
            return GetAndroid<string>(SDKAndroidFunction.getMacAddress.ToString(), string.Empty);
        }
    }

    public string Manufacturer
    {
        get
        {
            return GetAndroid<string>(SDKAndroidFunction.getManufacturer.ToString(), string.Empty);
        }
    }

    public string Model
    {
        get
        {
            return GetAndroid<string>(SDKAndroidFunction.getModel.ToString(), string.Empty);
        }
    }

    public string IMEI
    {
        get
        {
            // No default is passed, so the default of ReturnType is returned if the call fails.
            return GetAndroid<string>(SDKAndroidFunction.getIMEI.ToString());
        }
    }

    public void Login()
    {
        // Does nothing unless the channel's metadata turns on SDK login.
        if (GAME_HAS_LOGIN)
        {
            StartCoroutine(CheckSDKInit());
        }
    }

    /// <summary>
    /// Waits at most about ten seconds, one per loop, while an init is still in progress. Whatever
    /// state remains afterwards picks the next step.
    /// </summary>
    private IEnumerator CheckSDKInit()
    {
        int time = 0;
        while (initStatus == SDKInitStatus.HaveInHand && time < 10)
        {
            time++;
            yield return new WaitForSeconds(1.0f);
        }

        switch(initStatus)
        {
            // A missing or failed init is started again, and the user is told to retry. The login
            // itself is not resumed.
            case SDKInitStatus.None:
            case SDKInitStatus.Failure:
                InitSdk();
                SDKReportErrors("SDK正在重新初始化,请稍后尝试登录");
                break;

            // An init still pending after the wait ends silently, so the login attempt is dropped.
            case SDKInitStatus.HaveInHand:
                break;
            case SDKInitStatus.Success:
                DoLogin();
                break;
        }
    }

    private void DoLogin()
    {
        CallAndroid(SDKAndroidFunction.doLogin.ToString());
    }

    public void LoginResult(string _res)
    {
        NGUIDebug.Log("LongInResult:" + _res);
        JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(_res);

        SDKResult code = (SDKResult)Utils.GetInt(obj, "code", (int)SDKResult.FAILED);
        // Each login result code is uploaded as a LoginInfo record before it is acted on.
        MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.LoginInfo, "SDK登录返回码:" + code.ToString());
        if (code == SDKResult.SUCCEED)
        {
            //sdk单独支付
            if (loginMode == LoginMode.SDKPayCheck && GAME_HAS_LOGIN && GAME_SDK_PAY_TYPE == SDK_PAY_TYPE.clientCheck)
            {
                hasLoginInSDK = true;

                if (mGt == null)
                {
                    return;
                }
                if (obj.ContainsKey("extraInfo"))
                {
                    extraInfo3rd = Utils.GetJson(obj, "extraInfo");
                }
                StartCoroutine(Buy_Register(mGt));
                mGt = null;
                return;
            }

            userId = Utils.GetString(obj, "userId", string.Empty);
            uniqueId = Utils.GetString(obj, "uniqueId", string.Empty);
            token = Utils.GetString(obj, "token", string.Empty);

            JsonObject checkInfo = Utils.GetJson(obj, "extraInfo");
            // The server id is sent as "appname" in both the check data and the login data.
            checkInfo["appname"] = MonoSingleton<SDKManager>.Instance().GAME_SERVER_ID;
            JsonObject loginInfo = new JsonObject();
            loginInfo["userId"] = userId;
            loginInfo["channelId"] = ChannelID;
            loginInfo["appname"] = MonoSingleton<SDKManager>.Instance().GAME_SERVER_ID;

            if (obj.ContainsKey("extraInfo"))
            {
                extraInfo3rd = Utils.GetJson(obj, "extraInfo");
            }

            // In SDKLogin mode on the login scene, the server login runs through Main's
            // third-party login hook. Outside that case, a server-checked pay build validates the
            // session through IESdkLoginPay instead.
            if (loginMode == LoginMode.SDKLogin && Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.LOGIN)
            {

                MonoSingleton<Main>.Instance().OnThirdSkdLogin(() =>
                {
                    StartCoroutine(IESdkLogin(checkInfo, loginInfo));
                });
            }
            else if (GAME_SDK_PAY_TYPE == SDK_PAY_TYPE.serverCheck)
            {
                StartCoroutine(IESdkLoginPay(checkInfo, loginInfo));
            }
        }
        else
        {
            hasLoginInSDK = false;
            mGt = null;
            // Only a login started from the login scene returns the game to the unlogged status. A
            // failed pay-check login just drops the pending goods.
            if (loginMode == LoginMode.SDKLogin && Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.LOGIN)
            {
                MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_AccountUnLogin;
            }
        }
    }

    public IEnumerator IESdkLoginPay(JsonObject checkInfo, JsonObject loginInfo)
    {
        NGUIDebug.Log("longinInfo:" + loginInfo.ToString());
        NGUIDebug.Log("extraInfo:" + checkInfo.ToString());

        // Runs only when goods are waiting for purchase. Without them it sends nothing.
        if (mGt == null)
        {
            yield break;
        }

        WWWForm form = new WWWForm();

        form.AddField("gameType", "1");
        form.AddField("deviceID", MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        form.AddField("checkInfo", checkInfo.ToString());
        form.AddField("loginInfo", MonoSingleton<Main>.Instance().DisposeLoginInfo(loginInfo));
        NGUIDebug.Log(Define.LOGIN_URL + GAME_LOGIN_PAY_URL);
        WWW regTask = new WWW(Define.LOGIN_URL + GAME_LOGIN_PAY_URL, form);

        yield return regTask;

        if (regTask.error != null)
        {
            NGUIDebug.Log("登录支付验证错误返回:" + regTask.error);
        }
        else
        {
            NGUIDebug.Log("登录支付验证返回:" + regTask.text);

            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(regTask.text);

            int code = Utils.GetInt(obj, "code", -1);

            // Server code 0 means the session is valid. The server's "extra" object, if present,
            // replaces the check data and userId used for the order, and the pending goods are
            // then registered.
            if (code == 0)
            {
                hasLoginInSDK = true;

                if (obj.ContainsKey("extra"))
                {
                    extraInfo3rd = Utils.GetJson(obj, "extra");
                    userId = Utils.GetString(extraInfo3rd, "userId", string.Empty);
                }
                if (mGt == null)
                {
                    yield break;
                }

                StartCoroutine(Buy_Register(mGt));
            }
        }
    }

    public IEnumerator IESdkLogin(JsonObject checkInfo, JsonObject loginInfo)
    {
        NGUIDebug.Log("longinInfo:" + loginInfo.ToString());
        NGUIDebug.Log("extraInfo:" + checkInfo.ToString());

        WWWForm form = new WWWForm();

        form.AddField("gameType", "1");
        form.AddField("deviceID", MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        form.AddField("checkInfo", checkInfo.ToString());
        form.AddField("loginInfo", MonoSingleton<Main>.Instance().DisposeLoginInfo(loginInfo));
        // Unlike IESdkLoginPay, this request also sends the game version and SDK_VERSION.
        form.AddField("version", Define.VERSION);
        form.AddField("sdkVersion", SDK_VERSION);

        NGUIDebug.Log("sdkVersion:" + SDK_VERSION + " version:" + Define.VERSION);
        NGUIDebug.Log(Define.LOGIN_URL + GAME_LOGIN_URL);

        WWW regTask = new WWW(Define.LOGIN_URL + GAME_LOGIN_URL, form);

        yield return regTask;

        if (regTask.error != null)
        {
            NGUIDebug.Log("登录验证错误:" + regTask.error);
            SDKReportErrors("SDK登录验证请求错误");
        }
        else
        {
            NGUIDebug.Log("登录验证返回:" + regTask.text);

            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(regTask.text);

            int code = Utils.GetInt(obj, "code", -1);

            // The session flag follows the server code, so any code other than 0 leaves the player
            // without an SDK session.
            hasLoginInSDK = (code == 0);
            switch(code)
            {
                case 0:

                    if (obj.ContainsKey("extra"))
                    {
                        extraInfo3rd = Utils.GetJson(obj, "extra");
                        userId = Utils.GetString(extraInfo3rd, "userId", string.Empty);
                    }

                    // Hands the whole server response to Main, which performs the game login
                    // without asking for an account again.
                    MonoSingleton<Main>.Instance().RequestDirectLogin(new LoginResultData(obj), false);
                    break;

                case 100:
                    // Code 100 shows a localisation key for the device limit. Other codes show a
                    // fixed message.
                    SDKReportErrors("Tip_Login_DeviceLimit");
                    break;

                default:
                    SDKReportErrors("SDK登录验证失败");
                    break;
            }
        }
    }

    private void SDKReportErrors(string errorMsg)
    {
        // Outside the login scene the game status is left as it is, and only the popup and the
        // upload happen.
        if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.LOGIN)
        {
            MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        Singleton<UIPopsMgr>.Instance().CreateNormalPop(errorMsg);
        MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.LoginInfo, errorMsg);
    }

    public void Logout()
    {
        // The EXIT report is sent first, while the player data it reads is still present.
        Report(SDKReportType.EXIT);
        if (GAME_HAS_LOGOUT)
        {
            // When the SDK handles logout, the game logout waits for a successful LogoutResult.
            // Otherwise it happens at once.
            CallAndroid(SDKAndroidFunction.doLogout.ToString());
        }
        else
        {
            Singleton<GameMgr>.Instance().Logout();
        }
    }

    public void LogoutResult(string _res)
    {
        NGUIDebug.Log("LogoutResult:" + _res);
        JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(_res);

        // Reads "code" directly and treats a missing key as FAILED.
        SDKResult code = (SDKResult)(obj.ContainsKey("code") ? System.Convert.ToInt32(obj["code"]) : (int)SDKResult.FAILED);
        if (code == SDKResult.SUCCEED)
        {
            Singleton<GameMgr>.Instance().Logout();
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("注销失败");
        }
    }

    /// <summary>
    /// 直接购买
    /// </summary>
    /// <param name="gt"></param>
    public void Pay(GoodsTemplate gt)
    {
        // Shows a charging wait indicator with a 90-second limit before any branch is taken.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting, new WaitingObj("TEXT_IS_CHARGING", 90f));

        // SDK routing applies only when SDK login is on and a pay type is set. Every other case
        // falls through to registering the order straight away.
        if (GAME_HAS_LOGIN && GAME_SDK_PAY_TYPE != SDK_PAY_TYPE.none)
        {
            if (GAME_SDK_PLATFORM == SDK_PLATFORM.TENCENT)
            {
                // On this platform, a pay-check purchase stashes the goods and starts that
                // platform's own SDK login. The order is registered after the login result
                // arrives.
                if (loginMode == LoginMode.SDKPayCheck)
                {
                    mGt = gt;
                    Singleton<TencentSDK>.Instance().Login(TencentLoginType.PayCheck);
                    return;
                }
            }
            else
            {
                // Other platforms log in through Login first when no SDK session exists, and
                // LoginResult picks up the stashed goods.
                if (!hasLoginInSDK)
                {
                    mGt = gt;
                    Login();
                    return;
                }
            }
        }

        StartCoroutine(Buy_Register(gt));
    }
    
    /// <summary>
    /// Registers an order with the recharge server. Only a success code with a non-negative ID goes
    /// on to the native pay call, so a failed registration only logs.
    /// </summary>
    private IEnumerator Buy_Register(GoodsTemplate gt)
    {
        WWWForm setdata = new WWWForm();

        setdata.AddField("goodsId", gt.ID);
        setdata.AddField("description", gt.Desc);
        setdata.AddField("uid", MonoSingleton<Main>.Instance().Uid);
        setdata.AddField("account", Singleton<GameMgr>.Instance().Self.NickName);
        setdata.AddField("goodsType", (int)PayType.ingost);
        setdata.AddField("serverID", Define.SEVERID);
        setdata.AddField("version", Define.VERSION);
        // Sends the current third-party check data, which a login step may have replaced just
        // before this call.
        setdata.AddField("extra", extraInfo3rd.ToString());
        setdata.AddField("deviceId", MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        setdata.AddField("macAddress", MacAddress);
		setdata.AddField("channelId", ChannelID);

        WWW getData = new WWW(Define.RECHARGEREGISTER_WEB + GAME_ORDER_URL, setdata);

        yield return getData;

        if (getData.error != null)
        {
            NGUIDebug.Log(getData.error);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("网络未连接,请连接后重试！");
        }
        else
        {
            NGUIDebug.Log("payRegisterRes:" + getData.text);
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
            int code = Utils.GetInt(obj, "code", -1);
            if (code == (int)SDKResult.SUCCEED)
            {
                int registerId = Utils.GetInt(obj, "ID", -1);

                // An ID of -1 is also what Utils.GetInt returns here when the field is missing, so
                // a missing ID is treated as a failure.
                if (registerId >=0 )
                {
                    JsonObject extra = Utils.GetJson(obj, "extra");
                    Pay2SDK(gt, registerId.ToString(), extra);
                    MonoSingleton<TalkingDataCommonApi>.Instance().PlayerBuyRequestEvents(registerId.ToString(), gt);
                }
                else
                {
                    Debuger.Log("fail!!!!!!!");
                }
            }
            else
            {
                Debuger.Log("fail!!!!!!!");
            }
        }
    }

    private void Pay2SDK(GoodsTemplate template, string registerId, JsonObject extra)
    {
        JsonObject ExtraInfo = new JsonObject();

        ExtraInfo.Add("orderNo", registerId);
        ExtraInfo.Add("payId", template.ID.ToString());
        ExtraInfo.Add("goodsId", template.ID.ToString());
        // Price is multiplied by 100. For example, a Price of 6 sends a goodsAmount of 600.
        ExtraInfo.Add("goodsAmount", template.Price * 100);
        ExtraInfo.Add("goodsName", template.Desc);
        ExtraInfo.Add("goodsDesc", template.Desc);
        // MallItemType 3 is sent as goodsType 1, and every other type as 0.
        ExtraInfo.Add("goodsType", template.MallItemType == 3 ? 1 : 0);

        ExtraInfo.Add("accountId", userId);
        ExtraInfo.Add("userId", MonoSingleton<Main>.Instance().Uid.ToString());
        // Falls back to "N/A" when no player data is loaded.
        ExtraInfo.Add("userName", Singleton<GameMgr>.Instance().Self != null ? Singleton<GameMgr>.Instance().Self.NickName : "N/A");
        ExtraInfo.Add("resultUrl", Define.RECHARGEREGISTER_WEB + GAME_CALLBACK_URL);
        ExtraInfo.Add("extraInfo", extra);
        ExtraInfo.Add("checkInfo", extraInfo3rd);

        NGUIDebug.Log("extraInfo:" + extra);
        NGUIDebug.Log("checkInfo:" + extraInfo3rd);

        // Kept so that a later receipt check can send this order id.
        mOrderID = registerId;

        CallAndroid(SDKAndroidFunction.doPay.ToString(), ExtraInfo.ToString());
    }

    public void CloseRechargeWaiting()
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Recharge_Waitting, null);
    }

    public void PayResult(string _res)
    {
        NGUIDebug.Log("PayResult:" + _res);
        JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(_res);

        SDKResult code = (SDKResult)Utils.GetInt(obj, "code", (int)SDKResult.FAILED);
        // The result is forwarded to the server before the popup, whatever the outcome. The code
        // is sent as the text produced by SDKResult.ToString().
        StartCoroutine(IEPayResult(code.ToString(), Utils.GetString(obj, "orderNo"), Utils.GetString(obj, "message"), Utils.GetString(obj, "extraInfo")));
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting, null);
        // Only an empty or unparsed payload, or an explicit FAILED code, shows the failure popup.
        // Other codes close the wait indicator silently.
        if (obj == null || obj.Count <= 0 || code == SDKResult.FAILED)
        {
            PopObj pop;
            pop = new PopObj();
            pop.Type = PopType.Button1PopView;
            pop.TextKey = "TEXT_CHARGE_FAIL";
            Singleton<UIPopsMgr>.Instance().CreatePop(pop);
        }
    }

    // appstore订单状态
    private void AppStorePayResult(string tokens)
    {
        string check_url = string.Empty;
        // Channel 63 checks receipts at a fixed address. Other channels build the path from the
        // server id, for example 1001 gives "/verifyorder/1001/apple.js".
        if (ChannelID == 63)
        {
            check_url = "http://iap.example:8485/check/AppleStore.js";
        }
        else
        {
            check_url = Define.RECHARGEREGISTER_WEB + "/verifyorder/" + GAME_SERVER_ID + "/apple.js";
        }
        NGUIDebug.Log("AppStorePayResultURL=" + check_url);
        StartCoroutine(AppStorePayCoinfig(check_url, tokens));
    }

    IEnumerator AppStorePayCoinfig(string url, string tk)
    {

        WWWForm setdata = new WWWForm();

        setdata.AddField("ID", mOrderID);
        NGUIDebug.Log("ID=" + mOrderID);
        setdata.AddField("receipt", tk);
        setdata.AddField("uid", MonoSingleton<Main>.Instance().Uid);

        WWW getData = new WWW(url, setdata);

        // The server-wait indicator stays on only while the request is in flight.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting_For_Sevr, true);
        yield return getData;
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Waitting_For_Sevr, false);
        if (getData.error != null)
        {
            mOrderID = string.Empty;
            Debuger.Log(getData.error);
            NGUIDebug.Log("getData.error=" + getData.error);
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
            // Expects a "code" field in the response. Whatever the code, the stored order id is
            // cleared after the reply is read.
            int code = System.Convert.ToInt32(obj["code"]);
            NGUIDebug.Log("code==" + code);

            if (code == 0)
            {
                mOrderID = string.Empty;
                Debuger.Log("sucess!!!");
            }
            else
            {
                mOrderID = string.Empty;
                Debuger.Log("fail!!!");
            }
        }

    }

    private IEnumerator IEPayResult(string codeid, string orderID, string message, string extraInfo)
    {
        // Reports the SDK pay outcome with the order id, the GAME_TD_NAME value and the code text.
        // A failed request is only logged.
        string url = Define.RECHARGEREGISTER_WEB + "/pay/result";
        NGUIDebug.Log("URLStart" + url);
        WWWForm setdata = new WWWForm();
        setdata.AddField("ID", orderID);
        setdata.AddField("payChannel", GAME_TD_NAME);
        setdata.AddField("code", codeid);
        setdata.AddField("extra", extraInfo);
        WWW getData = new WWW(url, setdata);

        yield return getData;
        NGUIDebug.Log("URLBackSuccess" + url);

        if (getData.error != null)
        {
            Debuger.LogError("@Error Cannot Find Pay Result URL");
        }
    }

    public void Quit()
    {
        CallAndroid(SDKAndroidFunction.doExit.ToString());
    }
    
    public void Report(SDKReportType type)
    {
        // Nothing is built or sent unless reporting is turned on in metadata.
        if (GAME_HAS_REPORT)
        {
            JsonObject info = new JsonObject();
            JsonObject content = new JsonObject();
            // The status field carries the numeric value of the report type.
            content["status"] = (int)type;
            content["introduce"] = string.Empty;
            // The balance always lists two entries, with ids 2001 and 1001. Without player data,
            // each role field gets a fixed placeholder and both amounts are 0.
            if (Singleton<GameMgr>.Instance().Self != null)
            {
                content["roleId"] = Singleton<GameMgr>.Instance().Self.Uid.ToString();
                content["roleName"] = Singleton<GameMgr>.Instance().Self.NickName;
                content["roleLevel"] = Singleton<GameMgr>.Instance().Self.Level.ToString();
                content["gender"] = Singleton<GameMgr>.Instance().Self.Sex == 0 ? "男" : "女";
                content["vipLevel"] = Singleton<GameMgr>.Instance().Self.VIP.ToString();
                JsonArray array = new JsonArray();
                JsonObject diamond = new JsonObject();
                diamond["id"] = "2001";
                diamond["name"] = "钻石";
                diamond["num"] = Singleton<GameMgr>.Instance().Self.Diamond;
                JsonObject coin = new JsonObject();
                coin["id"] = "1001";
                coin["name"] = "金币";
                coin["num"] = Singleton<GameMgr>.Instance().Self.Money;
                array.Add(diamond);
                array.Add(coin);
                content["balance"] = array;
            }
            else
            {
                content["roleId"] = "N/A";
                content["roleName"] = "N/A";
                content["roleLevel"] = "0";
                content["gender"] = "男";
                content["vipLevel"] = "0";
                JsonArray array = new JsonArray();
                JsonObject diamond = new JsonObject();
                diamond["id"] = "2001";
                diamond["name"] = "钻石";
                diamond["num"] = 0;
                JsonObject coin = new JsonObject();
                coin["id"] = "1001";
                coin["name"] = "金币";
                coin["num"] = 0;
                array.Add(diamond);
                array.Add(coin);
                content["balance"] = array;
            }
            // The content object is nested under "content" with dataType 0 and sent as one JSON
            // string.
            info["dataType"] = 0;
            info["content"] = content;
            CallAndroid(SDKAndroidFunction.doReport.ToString(), info.ToString());
        }
    }

    #endregion

    #region Android Callback
    public void DoLog(string msg)
    {
        NGUIDebug.Log(msg); 
    }

    public void DoMessage(string textKey)
    {
        // The localised text itself, not the key, is placed in TextKey.
        string msg = Localization.Get(textKey);
        PopObj pop;
        pop = new PopObj();
        pop.Type = PopType.Button1PopView;
        pop.TextKey = msg;
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    public void DoScreenShot(string param)
    {
        StartCoroutine(StartScreenShot());
    }

    private IEnumerator StartScreenShot()
    {
        // Waiting for the end of the frame lets rendering finish, so ReadPixels copies the
        // finished frame and not a partial one.
        yield return new WaitForEndOfFrame();

        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        // The full-screen capture is resampled to 1152x786 and encoded as JPEG at quality 20
        // before the bytes go to the activity.
        byte[] bytes = ScaleTexture(screenShot, 1152, 786).EncodeToJPG(20);

        CallAndroid(SDKAndroidFunction.setScreenShotData.ToString(), bytes);
    }

    /// <summary>
    /// Fills each target pixel by bilinear sampling at normalised coordinates. For example, with a
    /// width of 1152, column 576 samples u = 0.5. Aspect ratio is not kept, and the source texture
    /// is left unchanged.
    /// </summary>
    Texture2D ScaleTexture(Texture2D tex, int width, int height)
    {
        Texture2D ret = new Texture2D(width, height, tex.format, false);

        for (int i = 0; i < ret.height; ++i)
        {
            for (int j = 0; j < ret.width; ++j)
            {
                Color newColor = tex.GetPixelBilinear((float)j / (float)ret.width, (float)i / (float)ret.height);
                ret.SetPixel(j, i, newColor);
            }
        }

        ret.Apply();
        return ret;
    }

    public void CopyTextMsg(string msg)
    {
        CallAndroid(SDKAndroidFunction.doCopy.ToString(), msg);
    }

    public void Toast(string msg)
    {
        CallAndroid(SDKAndroidFunction.doToast.ToString(), msg);
    }
    #endregion


    #region android Function
    /// <summary>
    /// Calls a method on the current Unity activity through JNI and returns its result. Any
    /// exception, including having no Java runtime outside Android, is caught, and defaultValue is
    /// returned.
    /// </summary>
    public ReturnType GetAndroid<ReturnType>(string methodName, [Optional] ReturnType defaultValue, params object[] args)
    {
        ReturnType result = defaultValue;

        try
        {
            // The using blocks release the JNI references for the class and the activity after
            // each call.
            using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    result = activity.Call<ReturnType>(methodName, args);
                }
            }
        }
        catch
        {

        }
        return result;
    }

    /// <summary>
    /// Same bridge as GetAndroid for calls with no result. A failed call is caught and ignored, so
    /// callers get no sign of failure.
    /// </summary>
    public void CallAndroid(string methodName, params object[] args)
    {
        try
        {
            using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call(methodName, args);
                }
            }
        }
        catch
        {

        }
    }
    #endregion
}
