/*
 * Runs the client's account login and game-server handshake, plus the account-service calls for
 * registration, SMS codes, phone binding and password changes. An HTTP login (normal, quick or
 * register-then-login) returns a uid, token and gate address. The socket then connects to the
 * gate, asks the gate's entry route for a connector host and port, connects again, and sends a
 * signed token to enter the game. GameStatus records which step the socket is in, and the
 * ON_CONNECTED handler branches on it, so the status has to be set before each Connect call. Every
 * HTTP body is built the same way: JSON text encrypted with Encry_RSA, then signed with Encry_MD5
 * over the request time plus that ciphertext.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FrameWork;
using UnityEngine;
using System.Collections;
using SimpleJson;
using System.Security.Cryptography;

/// <summary>
/// States of the login and socket handshake held by Main.GameStatus. Within this class they are
/// only compared for equality, so member order has no meaning here.
/// </summary>
public enum GameStatus
{
    GameStatus_AccountUnLogin,
    GameStatus_AccountLogining,
    GameStatus_AccountLogined,//网络认证通过
    GameStatus_DebugConnecting,
    GameStatus_DebugConnected,
    GameStatus_GateConnecting,
    GameStatus_GateConnected,
    GameStatus_ConnectorConnecting,
    GameStatus_ConnectorConnected,
    GameStatus_Reconnecting,
    GameStatus_Reconnected,
    GameStatus_TimeOut,//我发起重连的时候超时
    GameStatus_NetworkException,//收到手机网络异常通知
    GameStatus_ReconnectFailed,
    GameStatus_ChangeEnter,//切入游戏
    GameStatus_ChangeExit,//切出游戏
}

/// <summary>
/// Scene-wide singleton that owns the credentials of the current login attempt, the uid and token
/// returned by the login service, and the counter sent with every connector entry.
/// </summary>
public class Main :MonoSingleton<Main>
{

    /// <summary>
    /// Set to true only when the login result is 10 with the whitelist flag and a usable gate
    /// address. The logout delegate registered in Awake resets it to false.
    /// </summary>
    public bool isWhiteList = false; //服务器维护，可以登录白名单玩家
    /// <summary>
    /// Copied from the login result on a successful login. IBindPhone sets it to true when the
    /// server reports a new phone, and logout resets it to false.
    /// </summary>
    public bool isEverBindPhone = false; //手机绑定状态

    

    /// <summary>
    /// Exposes m_connectTimes, the value sent as "times" inside the encrypted token info.
    /// </summary>
    public int ConnectTimes
    {
        get { return m_connectTimes; }
        set { m_connectTimes = value; }
    }

    /// <summary>
    /// 游戏当前状态
    /// </summary>
    GameStatus m_gameStatus;
    /// <summary>
    /// Assigning this property logs only on a real change. The login-scene side effects below run
    /// on every assignment of AccountUnLogin, even when the status already has that value, so each
    /// failure path that resets the status re-sends the popup notification.
    /// </summary>
    public GameStatus GameStatus
    {
        get { return m_gameStatus; }
        set {
            if (m_gameStatus != value)
            {
               Debuger.Log("<color=white>NetStatus is Changed From " + m_gameStatus.ToString() + " to " + value.ToString() + "</color>");
               TimeDebug.Log("网络状态改变： From"+m_gameStatus.ToString()+" to "+value.ToString());
            }

            // When the player drops back to unlogged while on the login scene, the login view is
            // requested and the loading and login/register UIs are destroyed. All of this happens
            // before the field is written on the next line.
            if (value == GameStatus.GameStatus_AccountUnLogin && Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.LOGIN)
            {
                Utils.Notify(UIGameMsgType.UINotify_Popup_Login_View);
                MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.LOADSCENE);
                MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UILOGINANDREGISTER);
            }
            // Stored last, so anything reached from the notification above that reads GameStatus
            // still sees the previous state.
            m_gameStatus = value;
        }
    }

    /// <summary>
    /// Written only by OnApplicationPause and read through IsPause.
    /// </summary>
    private bool m_isPause = false;

    public bool IsPause
    {
        get { return m_isPause; }
    }

    /// <summary>
    /// Account and password of the latest OnCTSLogin call. RequestDirectLogin saves them through
    /// AddAccount, and the connector entry sends the account. OnThirdSkdLogin does not touch them,
    /// so they keep whatever an earlier call stored.
    /// </summary>
    string m_acount;
    string m_PassWord;
    /// <summary>
    /// Uid from the login service. It is sent as "userName" to the gate entry and as "uid" to the
    /// connector entry.
    /// </summary>
    int m_uid;
    /// <summary>
    /// Reset to 1 by each successful login result and raised by one each time a connector entry or
    /// reconnect entry payload is built. After a fresh login the first entry sends 1, and a later
    /// reconnect sends 2.
    /// </summary>
    int m_connectTimes = 1;//连接次数从1开始
    /// <summary>
    /// Counts ticks of the pause clock while the app is in the background. OnApplicationPause
    /// compares it with 20 when the app comes back.
    /// </summary>
    float m_time = 0;
    /// <summary>
    /// Written by RequestDirectLogin after a successful login. The setter lets other code replace
    /// the uid sent in later entries.
    /// </summary>
    public int Uid
    {
        get { return m_uid; }
        set { m_uid = value; }
    }

    string m_token;
    /// <summary>
    /// Token from the login service. It is packed, encrypted and signed into tokenInfo on every
    /// connector or reconnect entry.
    /// </summary>
    public string Token
    {
        get { return m_token; }
        set { m_token = value; }
    }

    private void Awake()
    {

        // Goes through the property setter, so if the current scene is already LOGIN, the login
        // view notification fires during Awake.
        GameStatus = GameStatus.GameStatus_AccountUnLogin;

        // On logout the status drops back to AccountUnLogin, which triggers the login-scene
        // handling in the setter, and both account flags are cleared.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(delegate() { GameStatus = GameStatus.GameStatus_AccountUnLogin; isWhiteList = false; isEverBindPhone = false; });
    }

    /// <summary>
    /// 闪屏后调用自动登录
    /// </summary>
    public void OnQuickLogin()
    {
        // The login mode is set before the branch so every path below, including the device-based
        // request, runs as a quick login.
        MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.QuickLogin;
        string account = Singleton<AccountMgr>.Instance().LastQuickLoginAccount;
        string pwd = Singleton<AccountMgr>.Instance().LastQuickLoginPwd;

        // Three cases. A saved account with a saved password logs in directly. A saved account
        // without a password shows a pop and resets the status. No saved account requests a
        // device-based account from the server.
        if (!string.IsNullOrEmpty(account))
        {
            if (string.IsNullOrEmpty(pwd))
            {
                PopObj pop = new PopObj();
                pop.Type = PopType.Button1PopView;
                pop.TextKey = "CecurityCenter22";
                Singleton<UIPopsMgr>.Instance().CreatePop(pop);
                GameStatus = GameStatus.GameStatus_AccountUnLogin;
            }
            else
            {
                // Passing true makes RequestDirectLogin clear the stored quick-login info and call
                // this method again when the server answers 2 or 3.
                OnCTSLogin(account, pwd, true);
            }
        }
        else
        {
            StartCoroutine(IRequestQuickLogin());
        }
    }

    public void OnCTSLogin(string account, string pwd, bool isQuickLogin = false)
    {
        // Stored before the request starts so that RequestDirectLogin can save them after success
        // and the connector entry can send the account.
        m_acount = account;
        m_PassWord = pwd;

        // These three handlers drive the whole socket phase: gate connection, connector
        // connection, reconnect and failure reporting. They are registered on each call here and
        // again in OnThirdSkdLogin.
        MonoSingleton<Net>.Instance().On(Net.ON_CONNECTED, _serverConnected);
        MonoSingleton<Net>.Instance().On(Net.ON_DISCONNECT, _serverDisConnected);
        MonoSingleton<Net>.Instance().On(Net.ON_CONNECT_FAILED, _serverConnectFialed);

        // Set before the coroutine starts, so the setter's login-scene handling runs only on later
        // failures.
        GameStatus = GameStatus.GameStatus_AccountLogining;
        StartCoroutine(IRequestLogin(account, pwd, isQuickLogin));
    }

    /// <summary>
    /// Prepares the socket handlers and the logging-in status the same way OnCTSLogin does, then
    /// runs the caller's action right away. The account and password fields are not written here.
    /// </summary>
    public void OnThirdSkdLogin(Action action)
    {
        MonoSingleton<Net>.Instance().On(Net.ON_CONNECTED, _serverConnected);
        MonoSingleton<Net>.Instance().On(Net.ON_DISCONNECT, _serverDisConnected);
        MonoSingleton<Net>.Instance().On(Net.ON_CONNECT_FAILED, _serverConnectFialed);

        GameStatus = GameStatus.GameStatus_AccountLogining;
        action();
    }

    /// <summary>
    /// A "type" of 1 becomes TimeOut and 2 becomes NetworkException, each through ChangeGameStatus
    /// so the UI also gets a net tip. Any other type is only logged.
    /// </summary>
    void _serverConnectFialed(JsonObject msg)
    {
        Debuger.Log("连接失败;" + msg);
        if (Convert.ToInt32(msg["type"]) == 1)
        {
            ChangeGameStatus(GameStatus.GameStatus_TimeOut);
            TimeDebug.Log("重连超时！");
        }
        if (Convert.ToInt32(msg["type"]) == 2)
        {
            ChangeGameStatus(GameStatus.GameStatus_NetworkException);
            Debuger.Log("网络异常！");
        }
    }

    /// <summary>
    /// One handler serves every socket connect, and the current GameStatus decides which step just
    /// finished. In GateConnecting it asks the gate for a connector address. In ConnectorConnecting
    /// it enters the game. In Reconnecting it re-enters. Any other status ignores the event.
    /// </summary>
    void _serverConnected(JsonObject obj)
    {
        if (this.GameStatus == GameStatus.GameStatus_GateConnecting)
        {
            NGUIDebug.Log("gate is connected");
            GameStatus = GameStatus.GameStatus_GateConnected;
            JsonObject date = new JsonObject();
            // The gate entry keys the player by the numeric uid from the login service, sent under
            // the name userName.
            date["userName"] = m_uid;

            TimeDebug.Log("入口服务器连接成功,请求gate.entryHandler.entry，时间：{0}");
            MonoSingleton<Net>.Instance().Request(RequestPro.entry, date, (JsonObject res) =>
            {
                TimeDebug.Log("回调gate.entryHandler.entry，时间：{0}");
                entry re = new entry(res);
                // Result 0 moves on to the connector. The status must change before Connect so the
                // next ON_CONNECTED lands in the ConnectorConnecting branch instead of repeating
                // the gate step.
                if (re.result == 0)
                {
                    GameStatus = GameStatus.GameStatus_ConnectorConnecting;
                    MonoSingleton<Net>.Instance().Connect(re.host, re.port);
                }
                else
                {
                    // Any non-zero gate result ends the attempt and returns the player to the
                    // unlogged state.
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
                    GameStatus = GameStatus.GameStatus_AccountUnLogin;
                }
            }, true, true, null, delegate()
            {
                //超时回调
                MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_AccountUnLogin;
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_LOGIN_TOO_LONG_TIME");
            }, 60);

        }
        else if (this.GameStatus == GameStatus.GameStatus_ConnectorConnecting)
        {
            //gate拿到的host，port进行连接
            MonoSingleton<NetMgr>.Instance().NetEvents(); //net event
            // Marked connected before the entry request, so the status stays ConnectorConnected
            // until the entry callback or its timeout sets the next state.
            GameStatus = GameStatus.GameStatus_ConnectorConnected;
            JsonObject date = new JsonObject();
            date["account"] = m_acount;
            date["uid"] = m_uid;
            date["version"] = Define.VERSION;
            // The machine model is the SDK manufacturer string followed directly by the model
            // string, with no separator.
            date["machineModel"] = MonoSingleton<SDKManager>.Instance().Manufacturer + MonoSingleton<SDKManager>.Instance().Model;

            // The token info holds uid, token and the current connect count. It is encrypted as a
            // whole and then signed as time plus ciphertext, the same scheme the HTTP requests
            // use.
            JsonObject tokenInfo = new JsonObject();
            tokenInfo.Add("uid", m_uid);

            tokenInfo.Add("token", m_token);
            tokenInfo.Add("times", m_connectTimes);

            string encryData = Singleton<SecurityUtils>.Instance().Encry_RSA(tokenInfo.ToString());//第一次加密。
            string time = Clock.TIMERequestId;
            string sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time+ encryData);//第二次签名

            JsonObject finalObj = new JsonObject();
            finalObj.Add("time", time);
            finalObj.Add("sign", sign);
            finalObj.Add("data", encryData);

            date["tokenInfo"] = finalObj;
            // Incremented after the payload is built, so this entry sends the old count and the
            // next entry or reconnect sends one more.
            m_connectTimes++;//次数加1

            NGUIDebug.Log("Connect Game Server Success,Requesr:connector.entryHandler.entry" + date);
            //收到返回code之前，连接状态都是为connector的entry的返回结果。

            TimeDebug.Log("连接服务器连接成功,开始请求connector.entryHandler.entry,时间：{0}");
            // The reply goes to _requestConnectorEnterCallBack. If no reply comes, the timeout
            // delegate resets the status and shows the too-long pop.
            MonoSingleton<Net>.Instance().Request(RequestPro.requsetNewEntry, date, this._requestConnectorEnterCallBack, true, true, null, delegate()
            {
                //超时回调
                MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_AccountUnLogin;
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_LOGIN_TOO_LONG_TIME");
            }, 60);
        }
        else if (this.GameStatus == GameStatus.GameStatus_Reconnecting)
        {
            //gate拿到的host，port进行连接
            TimeDebug.Log("GameStatus_Reconnecting，时间：{0}");
            // Builds the same payload as the connector branch but leaves GameStatus unchanged.
            // _reconnectEnterCallback decides the next state from the server result.
            MonoSingleton<NetMgr>.Instance().NetEvents(); //net event
            JsonObject date = new JsonObject();
            date["account"] = m_acount;
            date["uid"] = m_uid;
            date["version"] = Define.VERSION;
            date["machineModel"] = MonoSingleton<SDKManager>.Instance().Manufacturer + MonoSingleton<SDKManager>.Instance().Model;

            JsonObject tokenInfo = new JsonObject();
            tokenInfo.Add("uid", m_uid);
            tokenInfo.Add("token", m_token);
            tokenInfo.Add("times", m_connectTimes);

            string encryData = Singleton<SecurityUtils>.Instance().Encry_RSA(tokenInfo.ToString());//第一次加密。
            string time = Clock.TIMERequestId;
            string sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encryData);//第二次签名

            JsonObject finalObj = new JsonObject();
            finalObj.Add("time", time);
            finalObj.Add("sign", sign);
            finalObj.Add("data", encryData);


            date["tokenInfo"] = finalObj;
            // Same count rule as above. Each reconnect attempt raises m_connectTimes, so repeated
            // reconnects send 2, 3, 4 and so on.
            m_connectTimes++;//次数加1


            NGUIDebug.Log("Reconnect Now：" + date);
            //收到返回code之前，连接状态都是为connector的entry的返回结果。
            TimeDebug.Log("开始断线重连,时间：{0}");
            // This request passes no timeout delegate, so a missing reply does not change the
            // status from here.
            MonoSingleton<Net>.Instance().Request(RequestPro.reconnetEntry, date, this._reconnectEnterCallback, true, true, string.Empty, null, 60);
        }
    }

    public void OnCTSNormalRegister(string account, string pwd)
    {
        // Only starts the register coroutine. On success that coroutine also logs in with the same
        // credentials.
        StartCoroutine(IRequestNormalRegister(account, pwd));
    }

    void _reconnectEnterCallback(JsonObject msg)
    {
        // SUCCESS and DisConnected are treated alike. Repetition_login marks the reconnect as
        // failed. The other listed results only show a pop and leave GameStatus as it was.
        reconnectEntry recoEntry = new reconnectEntry(msg);
        switch (recoEntry.result)
        {
            case LoginResult.SUCCESS:
            case LoginResult.DisConnected:
                TimeDebug.Log("重连成功，时间：{0}");
                // During play the client re-enters its room by sending roomID -1. The reply is
                // handed to NetMgr together with the room id GameMgr still holds. On this path
                // GameStatus is not changed here.
                if (Singleton<GameMgr>.Instance().IsPlaying)
                {
                    JsonObject roomId = new JsonObject();
                    roomId["roomID"] = -1;
                    MonoSingleton<Net>.Instance().Request(RequestPro.entryRoom, roomId, (j) =>
                    {
                        MonoSingleton<NetMgr>.Instance().RequestEnterRoomBack(j, Singleton<GameMgr>.Instance().RoomId, null, 65535, string.Empty, -1);
                    }, true, true, string.Empty, null, 60);
                }
                else
                {
                    // Outside play the reconnect is reported through ChangeGameStatus, so the UI
                    // gets the Reconnected net tip. If the fishing scene is still loaded, the room
                    // is left.
                    ChangeGameStatus(GameStatus.GameStatus_Reconnected);

                    if (Singleton<GameMgr>.Instance().CurScene == EN_SCENE_TYPE.FISHING)
                    {
                        Singleton<GameMgr>.Instance().QuitRoom(GameType.Room_Max);
                    }
                }
                break;
            case LoginResult.Repetition_login:
                // A repeat login during reconnect is reported as ReconnectFailed instead of a pop.
                ChangeGameStatus(GameStatus.GameStatus_ReconnectFailed);
                break;
            case LoginResult.MisMatch:
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Account_Pwd_NoMatch");
                break;
            case LoginResult.NoAccount:
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Not_Register");
                break;
            case LoginResult.WhiteList:
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Server_Maintenance");
                break;
            case LoginResult.BlackList:
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_WhiteList_Account");
                break;
            default:
                // Unlisted results show the generic failure pop with code "0010". This
                // distinguishes the reconnect path from the first-entry path, which uses "0008".
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_Fail", "0010");
                break;
        }
    }

    void _requestConnectorEnterCallBack(JsonObject msg)
    {
        TimeDebug.Log("requestEntry回调，时间：{0}");
        // An empty reply shows the failure pop with code "0001" and returns early. The status
        // reset then happens only when the player closes that pop, not at the end of this method.
        if (msg.Count <= 0)
        {

            LogInFail("0001");
            return;
        }

        requsetEntry js = new requsetEntry(msg);

        // If the reply could not be analysed, the switch is skipped and the method falls through
        // to the reset at its end.
        if (js.AnalysisDone)
        {
            // The server's result code is uploaded as a login record before it is acted on.
            MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.LoginInfo, "游戏服务器返回码:" + js.result.ToString());
            switch (js.result)
            {
                case LoginResult.SUCCESS:
                case LoginResult.DisConnected:
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_Success");
                    // On success, all player-data setup waits until resources finish loading, and
                    // only then is the status set to AccountLogined. Until then the status stays
                    // ConnectorConnected.
                    MonoSingleton<ResourceMgr>.Instance().LoadResource(() =>
                        {
                            TimeDebug.Log("资源加载完毕，开始加载和解析服务器数据，时间：{0}");
                            GameStatus = GameStatus.GameStatus_AccountLogined;

                            // The managers below are fed or asked to fetch in this order. Player
                            // info and bag come straight from the entry reply, and the rest issue
                            // their own requests.
                            Singleton<ServerSwitch>.Instance().Init();

                            Singleton<MissionMgr>.Instance().GetMissionList(m_uid);

                            MonoSingleton<NetMgr>.Instance().OnInitPlayerInfo(js.playerInfo);
                            MonoSingleton<NetMgr>.Instance().OnInitBag(js.bagInfo);
                            MonoSingleton<RechargeCommonApi>.Instance().Reset();

                            Singleton<EmailMgr>.Instance().RequestEmailData();

                            Singleton<RageSkillMgr>.Instance().GetSkillInfo();

                            //获取进入明天几率
                            Singleton<UITommorrowMgr>.Instance().GetData();
                            //获取期待小游戏数据
                            Singleton<LotteryMgr>.Instance().ReGetLotteryState();

                            // Guild info is fetched only when the guild manager's show condition
                            // passes.
                            if (Singleton<GuildMgr>.Instance().CheckShowCondition())
                                Singleton<GuildMgr>.Instance().GetSelfInfo();

                            // The scene load waits on a chain: the authentication step first, then
                            // the equipment list, and only inside the last callback is the load
                            // notified.
                            Singleton<AccountMgr>.Instance().GetAutehnAction(delegate() 
                                {

                                    Singleton<Equipments>.Instance().GetEquipmengList(delegate()
                                        {
                                             TimeDebug.Log("准备进入游戏，时间：{0}");

                                             switch (js.result)
                                             {
                                                 case LoginResult.SUCCESS:
                                                 case LoginResult.DisConnected:
                                                     Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Load_Scene);
                                                     break;
                                                 case LoginResult.Repetition_login:
                                                     Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Popup_Login_View);
                                                     break;
                                             }

                                             //跑马灯js解析打开维护
                                             if (js.maintainTime > 0)
                                             {
                                                 Singleton<PaoMaDengInfo>.Instance().mainTainTimer.Init(js.maintainTime);
                                             }

                                        });

                                });
                        });
                    // Returns so the success path skips the AccountUnLogin reset below.
                    return;
                case LoginResult.Repetition_login:
                    // Every case from here on shows a pop and then falls out of the switch into
                    // the AccountUnLogin reset.
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Repeat_Login");
                    break;
                case LoginResult.MisMatch:
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Account_Pwd_NoMatch");
                    break;
                case LoginResult.NoAccount:
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Not_Register");
                    break;
                case LoginResult.WhiteList:
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Server_Maintenance");
                    break;
                case LoginResult.BlackList:
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_WhiteList_Account");
                    break;
                default:
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_Fail", "0008");
                    break;
            }
        }
        // Reached by every failed result and by an unanalysable reply. It is not reached by the
        // empty-reply case or by success.
        GameStatus = GameStatus.GameStatus_AccountUnLogin;
    }

    void BeforeLogin()
    {
        // Shows the logging-in waiting overlay. The lambda builds a one-button pop whose callback
        // resets the status to AccountUnLogin. Each HTTP coroutine that calls this method sends
        // UINotify_Waitting again with no payload once its response arrives.
        Utils.Notify(UIGameMsgType.UINotify_Waitting, new WaitingObj("TEXT_INLOGINING", 13.5f, 1.5f, "TEXT_INLOGINING", () =>
            {
                PopObj pop = new PopObj();
                pop.Type = PopType.Button1PopView;
                pop.TextKey = "TEXT_TOO_LONG_IN_LONGIN_REGISTER";
                pop.CallBack = (obj) =>
                    {
                        MonoSingleton<Main>.Instance().GameStatus = GameStatus.GameStatus_AccountUnLogin;
                    };
                Singleton<UIPopsMgr>.Instance().CreatePop(pop);
            }));
    }

    void OnApplicationPause(bool isPause)
    {
        // The pause flag is stored first, so IsPause already reflects the new state when the
        // notification at the end is sent.
        m_isPause = isPause;
        if (m_isPause)
        {
            // The background counter starts from zero each time the app is paused.
            m_time = 0;
            NGUIDebug.Log("Front To BackGround " + isPause);
            // Each tick of the pause clock queues an increment of m_time through
            // Loom.CallInBackground. m_time therefore counts ticks seen while paused, and the
            // clock is stopped on resume.
            Clock.CreateClock(EN_CLOCK_TYPE.PAUSECLOCK, 3600, null, null, delegate(object sender, System.Timers.ElapsedEventArgs g)
            {
                Loom.CallInBackground(() =>
                {
                    m_time++;
                });
            });
            MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.BackGroud, "切到后台");
        }
        else
        {
            NGUIDebug.Log("BackGround To FrountGroud " + isPause + " PauseTime = " + m_time);
            // Only a return during play after 20 or more ticks disables the fish pool. For
            // example, 25 ticks in the background while playing disables it, while 19 ticks or not
            // playing leaves it running.
            if (Singleton<GameMgr>.Instance().IsPlaying && m_time >= 20)
            {
                FishPoolMngr.Instance().OnDisable();
            }
            Clock.StopClock(EN_CLOCK_TYPE.PAUSECLOCK);
            MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.BackGroud, "切回游戏 切回时间：" + m_time);
        }
        // The UI is notified on both pause and resume, with the new pause flag as the payload.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.NotifyUI_Switch_BackFront, m_isPause);
    }

    void _serverDisConnected(JsonObject msg)
    {
        NGUIDebug.Log("失去连接;" + GameStatus);
        // Every disconnect asks Net to reconnect, whatever the current GameStatus is.
        MonoSingleton<Net>.Instance().Reconnect();
    }

    /// <summary>
    /// Sets the status through the property, so the setter's rules apply, and then also sends a
    /// net-tip notification carrying the new status. Plain assignments elsewhere skip that tip.
    /// </summary>
    public void ChangeGameStatus(GameStatus status)
    {
        NGUIDebug.Log("main ChangeGameStatus" + status);
        GameStatus = status;

        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Net_Tip,GameStatus);
    }

    IEnumerator IRequestLogin(string account, string pwd, bool isQuickLogin)
    {
        // Uses the same request pattern as the other coroutines. The JSON body is RSA-encrypted
        // into "data", "time" comes from Clock.TIMERequestId, and "sign" is MD5 of time followed
        // by the ciphertext. The client version is sent as plain form fields.
        string url = Define.LOGIN_URL + "/Newlogin";
        NGUIDebug.Log("LoginURL:" + url);
        Debuger.Log(string.Format("LongInInfomation:<color=red>Account : {0}  ||  PassWord : {1}</color>",account,"******"));

        JsonObject date = new JsonObject();
        date.Add("UN", account);
        date.Add("PW", pwd);
        date.Add("GT", (int)1);
        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);
        Debuger.Log("encodeDate = " + encodeDate);
        WWWForm form = new WWWForm();
        form.AddField("time", time);
        form.AddField("data", encodeDate);
        form.AddField("sign", md5Sign);
        form.AddField("clinetVersion", Define.VERSION);
        Debuger.Log("time = " + time);
        Debuger.Log("data = " + encodeDate);
        Debuger.Log("sign = " + md5Sign);
        Debuger.Log("clinetVersion = " + Define.VERSION);
        Debuger.Log("url = " + url);
        // Constructing the WWW starts the request. The waiting overlay is shown right after, and
        // the coroutine then waits for completion.
        WWW getData = new WWW(url, form);

        this.BeforeLogin();
        TimeDebug.Log("登录认证开始,时间：{0}");
        yield return getData;

        TimeDebug.Log("登录认证完成,时间：{0}");
        Utils.Notify(UIGameMsgType.UINotify_Waitting);
        // A transport error shows a pop and resets the status. Otherwise the reply is parsed and
        // all result handling is left to RequestDirectLogin.
        if (getData.error != null)
        {
            NGUIDebug.Log("error:" + getData.error.ToString());
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(getData.text);
            NGUIDebug.Log("LogIn result:" + obj.ToString());
            Debuger.Log("LogIn result:" + obj.ToString());
            RequestDirectLogin(new LoginResultData(obj), isQuickLogin);
        }
    }
    /// <summary>
    /// 处理登录相关
    /// </summary>
    /// <param name="loginResultData">登录结果数据</param>
    /// <param name="isQuickLogin">是否快速登录状态</param>
    public void RequestDirectLogin(LoginResultData loginResultData, bool isQuickLogin)
    {
        // The login counts as successful for result 0, or for result 10 when the reply also
        // carries the whitelist flag. For example, result 10 with IsWhiteList false skips this
        // block and reaches the maintenance branch further down.
        if (loginResultData.Result == 0 || (loginResultData.Result == 10 && loginResultData.IsWhiteList)) //成功登录
        {
            // Uid and token are stored and the counter reset before the gate address is checked. A
            // reply with an unusable address still overwrites them.
            m_uid = loginResultData.Uid;
            m_token = loginResultData.Token;
            m_connectTimes = 1;//次数初始为1
            // The gate address is used only when the IP is non-empty and the port is above zero.
            // Otherwise the failure pop with code "0011" is shown.
            if (!string.IsNullOrEmpty(loginResultData.GateIp) && loginResultData.GatePort > 0)
            {
                if (loginResultData.Result == 10 && loginResultData.IsWhiteList)
                {
                    isWhiteList = true;
                }
                this.isEverBindPhone = loginResultData.EverbindPhone;
                // Sets GateConnecting and opens the socket, so the ON_CONNECTED handler takes the
                // gate branch.
                _connectToGateServer(loginResultData.GateIp, loginResultData.GatePort);
                Debuger.Log("建立socket连接gate服务器;");

                //储存账号密码
                Singleton<AccountMgr>.Instance().AddAccount(m_acount, m_PassWord, loginResultData.AccountType, loginResultData.BindPhone, isQuickLogin);
            }
            else
            {
                //连接服务器异常
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_Fail", "0011");
                GameStatus = GameStatus.GameStatus_AccountUnLogin;
            }
        }
        else if (loginResultData.Result == -1)
        {
            //重复登录
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Repeat_Login");
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        else if (loginResultData.Result == 1)
        {
            //登录失败
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_Fail", "0009");
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        else if (loginResultData.Result == 2)
        {
            //密码不匹配
            if (isQuickLogin)
            {
                // For a quick login, a mismatch clears the stored quick-login info and restarts
                // OnQuickLogin, whose branches then decide the next step.
                Singleton<AccountMgr>.Instance().ClearQuickLoginInfo();
                MonoSingleton<Main>.Instance().OnQuickLogin();
            }
            else
            {
                GameStatus = GameStatus.GameStatus_AccountUnLogin;
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Account_Pwd_NoMatch");
            }
        }
        else if (loginResultData.Result == 3)
        {
            //账号不存在
            if (isQuickLogin)
            {
                Singleton<AccountMgr>.Instance().ClearQuickLoginInfo();
                MonoSingleton<Main>.Instance().OnQuickLogin();
            }
            else
            {
                GameStatus = GameStatus.GameStatus_AccountUnLogin;
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_No_Account");
                Debuger.Log("Tip_No_Account");
            }
        }
        else if (loginResultData.Result == 10)
        {
            Debug.Log("<color=yellow>白名单测试：服务器维护，白名单状态已开启</color>");
            //服务器维护
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
            // Opens the maintenance board with the reply's type, times and text. Closing the board
            // calls OnQuickLogin.
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIBULLETINBOARD).GetComponent<UIBulletinBoardView>()
                .IntiView(loginResultData.MaintenanceType, loginResultData.StartTime, loginResultData.EndTime, loginResultData.PromotContent,
                (o) =>
                {
                    OnQuickLogin();
                });
            //3分钟从新登陆
            if (IsInvoking("OnQuickLogin"))
            {
                CancelInvoke("OnQuickLogin");
            }
            Invoke("OnQuickLogin", 180);
        }
        else if (loginResultData.Result == 100)
        {
            //服务器限制，设备不允许登陆
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_DeviceLimit");
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        else
        {
            //账号密码验证信息
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Login_Fail",  "未知错误");
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
    }

    internal void LogInFail(params string[] code)
    {
        // The codes become the pop's arguments, shown with the generic failure text. GameStatus
        // resets only when the pop callback fires, so the status stays as it was while the pop is
        // open.
        PopObj pop = new PopObj()
        {
            Type = PopType.Button1PopView,
            TextKey = "Tip_Login_Fail",
            CallBack = (o) =>
            {
                GameStatus = GameStatus.GameStatus_AccountUnLogin;
            },
            args = code
        };
        Singleton<UIPopsMgr>.Instance().CreatePop(pop);
    }

    /// <summary>
    /// 快速登录
    /// </summary>
    IEnumerator IRequestQuickLogin()
    {
        // The MD5 of the device id acts as the account name. It is sent both inside the encrypted
        // body and as a plain "deviceID" field.
        string deviceId = Singleton<SecurityUtils>.Instance().Encry_MD5(MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);

        string url = Define.LOGIN_URL + "/quickLogin";

        JsonObject date = new JsonObject();
        date.Add("UN", deviceId);
        date.Add("GT", (int)1);
        date.Add("CH", MonoSingleton<SDKManager>.Instance().ChannelID);
        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

        WWWForm form = new WWWForm();
        form.AddField("time", time);
        form.AddField("data", encodeDate);
        form.AddField("sign", md5Sign);
        form.AddField("deviceID", deviceId);
        form.AddField("clinetVersion", Define.VERSION);

        WWW getData = new WWW(url, form);

        BeforeLogin();

        yield return getData;

        Utils.Notify(UIGameMsgType.UINotify_Waitting);

        if (getData.error != null)
        {
            Debuger.Log(getData.error);
            LogInFail("0002");
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
            Debuger.Log("result >>>>>>>>>>> " + obj);
            int ret = Convert.ToInt32(obj["result"]);
            // Result 100 shows a device-limit pop that resets the status when closed. Any other
            // non-zero result becomes LogInFail with code "0003".
            if (ret == 100)
            {
                PopObj pop = new PopObj()
                {
                    Type = PopType.Button1PopView,
                    TextKey = "Tip_Login_DeviceLimit",
                    CallBack = (o) =>
                    {
                        GameStatus = GameStatus.GameStatus_AccountUnLogin;
                    }
                };
                Singleton<UIPopsMgr>.Instance().CreatePop(pop);
            }
            else if (ret != 0)
            {
                LogInFail("0003");
                Debuger.Log("快速登录不成功;");
            }
            else
            {
                // On success the reply's "data" is used as the password. The hashed device id
                // becomes the account, so RequestDirectLogin saves the hashed id as the
                // quick-login account.
                string pwd = Convert.ToString(obj["data"]);
                StartCoroutine(SendModel(deviceId));
                OnCTSLogin(deviceId, pwd, true);
            }
        }
    }

    /// <summary>
    /// Posts the raw device id, an empty uid and the channel fields as plain form data. The
    /// response is awaited and then ignored.
    /// </summary>
    IEnumerator ISendIMEI()
    {
        string url = "http://stats.example:18888/statistics/imei";
        WWWForm form = new WWWForm();
        form.AddField("imei", MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        form.AddField("uid", string.Empty);
        form.AddField("channelId", MonoSingleton<SDKManager>.Instance().ChannelID);
        form.AddField("channel", MonoSingleton<SDKManager>.Instance().GAME_SERVER_NAME);
        form.AddField("appname", MonoSingleton<SDKManager>.Instance().GAME_SERVER_ID);
        WWW getData = new WWW(url, form);
        yield return getData;
    }

    IEnumerator IRequestNormalRegister(string account, string pwd)
    {
        string url = Define.LOGIN_URL + "/register";

        JsonObject date = new JsonObject();
        date.Add("UN", account);
        date.Add("PW", pwd);
        date.Add("GT", (int)1);
        date.Add("CH", MonoSingleton<SDKManager>.Instance().ChannelID);
        // The device id is MD5-hashed here like in quick login, but only the account, password, GT
        // value and channel go into the encrypted body.
        string deviceId = Singleton<SecurityUtils>.Instance().Encry_MD5(MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);
        WWWForm form = new WWWForm();
        form.AddField("time", time);
        form.AddField("data", encodeDate);
        form.AddField("sign", md5Sign);
        form.AddField("deviceID", deviceId);
        Debuger.Log(Convert.ToBase64String(form.data));
        WWW getData = new WWW(url, form);

        this.BeforeLogin();
        yield return getData;

        Utils.Notify(UIGameMsgType.UINotify_Waitting);

        if (getData.error != null)
        {
            //error
            Debuger.Log(getData.error);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
            int ret = Convert.ToInt32(obj["result"]);
            // Result 0 swaps the login UI for the loading view at progress 0, switches to normal
            // login mode and logs in with the same credentials. The model report is started after
            // that.
            if (ret == 0)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_REGISTER_VIC");
                MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UILOGINANDREGISTER);
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>().SetPress(0);
                MonoSingleton<SDKManager>.Instance().loginMode = LoginMode.NormalLogin;
                OnCTSLogin(account, pwd, false);
                StartCoroutine(SendModel(account));
            }
            else if (ret == 1)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Register_Fail");
            }
            else if (ret == 2)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Register_Repeat");
            }
            else if (ret == 100)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("REGISTER_DEVICELIMIT");
            }
        }
    }

    public void OnSendIdentifyCode(string uid, string phoneNum, byte type)
    {
        // Starts the SMS code request. The type byte is sent as the integer "codeType".
        StartCoroutine(IRequestIdentifyCode(uid, phoneNum, type));
    }

    IEnumerator IRequestIdentifyCode(string uid, string phoneNum, byte type)
    {
        string url = Define.LOGIN_URL + "/smsService";

        JsonObject date = new JsonObject();
        date.Add("uid", uid);
        date.Add("phone", phoneNum);

        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

        WWWForm form = new WWWForm();
        form.AddField("time", time);
        form.AddField("data", encodeDate);
        form.AddField("sign", md5Sign);
        form.AddField("codeType", (int)type);
        form.AddField("gameName", "捕鱼游戏");
        WWW getData = new WWW(url, form);

        yield return getData;

        Utils.Notify(UIGameMsgType.UINotify_Waitting);
        if (getData.error != null)
        {
            //error
            Debuger.Log(getData.error);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
            NGUIDebug.Log("getCode====" + obj.ToString());
            // Debug and Alpha builds also show the raw reply in a one-button pop before the result
            // is handled.
            if (Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha)
            {
                Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj() { Type = PopType.Button1PopView, TextKey = obj.ToString() });
            }

            int ret = Convert.ToInt32(obj["result"]);
            // Only result 0 and result -1 show a pop. Other results are logged and otherwise
            // dropped.
            if (ret == 0)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_07");
            }
            else if (ret == -1)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_08");
            }
        }
    }

    public void _connectToGateServer(string ip, int port)
    {
        // The status must be GateConnecting before Connect, because _serverConnected uses it to
        // recognise the gate connection.
        this.GameStatus = GameStatus.GameStatus_GateConnecting;
        MonoSingleton<Net>.Instance().Connect(ip, port);
    }

    /// <summary>
    /// Reports the account and device model with the standard encrypted-and-signed body. It is
    /// started without waiting, and its response is never read.
    /// </summary>
    public IEnumerator SendModel(string account)
    {
        string url = Define.LOGIN_URL + "/model";

        JsonObject date = new JsonObject();
        date.Add("UN", account);
        date.Add("Model", MonoSingleton<SDKManager>.Instance().Model);
        string deviceId = Singleton<SecurityUtils>.Instance().Encry_MD5(MonoSingleton<TalkingDataCommonApi>.Instance().DeviceId);
        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);
        WWWForm form = new WWWForm();
        form.AddField("time", time);
        form.AddField("data", encodeDate);
        form.AddField("sign", md5Sign);
        form.AddField("deviceID", deviceId);
        Debuger.Log(Convert.ToBase64String(form.data));
        WWW getData = new WWW(url, form);
        yield return getData;
    }

    

    public void OnBindPhone(EN_BINDTYPE bindType, string Account, string PassWord, string phoneNum,string messageCode,Action<bool> action)
    {
        StartCoroutine(IBindPhone(bindType,Account,PassWord,phoneNum,messageCode,action));
    }

    /// <summary>
    /// The password and SMS code go in the encrypted body. Uid, username, phone, bind type and game
    /// type are plain form fields, and the sign covers only the time and the encrypted data.
    /// </summary>
    IEnumerator IBindPhone(EN_BINDTYPE bindType,string Account, string PassWord, string phoneNum,string messageCode,Action<bool> action)
    {
        string url = Define.LOGIN_URL + "/bindPhoneWithType";

        JsonObject date = new JsonObject();
        date.Add("password", PassWord);
        date.Add("messageCode", messageCode);

        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

        WWWForm form = new WWWForm();
        form.AddField("uid", Singleton<GameMgr>.Instance().Self.Uid);
        form.AddField("username", Account);
        form.AddField("phone", phoneNum);
        form.AddField("time", time);
        form.AddField("data", encodeDate);
        form.AddField("sign", md5Sign);
        form.AddField("bindType", ((int)bindType).ToString());
        form.AddField("gameType", (int)1);
        WWW getData = new WWW(url, form);

        yield return getData;

        if (getData.error != null)
        {
            NGUIDebug.Log("error:" + getData.error.ToString());
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
            // A transport error also resets the status to AccountUnLogin. Through the setter, that
            // shows the login view if the player is on the login scene.
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(getData.text);
            NGUIDebug.Log("result:" + obj);
            int code = Convert.ToInt32(obj["result"]);
            if (code == 0)
            {
                // Utils.GetInt returns -1 when "isNewPhone" is missing, so a missing field counts
                // as not new. Only an explicit 0 marks the account as bound and passes true to the
                // callback.
                bool isNewPhoneNume = Utils.GetInt(obj, "isNewPhone", -1) == 0;
                if (isNewPhoneNume)
                {
                    MonoSingleton<Main>.Instance().isEverBindPhone = true;
                }
                if (action != null)
                {
                    action(isNewPhoneNume);
                }                
            }
            else if (code == 1)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_11");
            }
            else if (code == 2)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_12");
            }
            else if (code == 3)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_02");
            }
            else if (code == 4)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("BindingPhone02");
            }
            else if (code == 5)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_09");
            }
            else if (code == 6)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_13");
            }
            else if (code == 7)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_03");
            }
            
        }
    }


    public void AccountResetPassWord(string oldPassword, string newPassWord,Action action =  null)
    {
        // Starts the reset request. The optional action runs only on result 0.
        StartCoroutine(IAccountResetPassWord(oldPassword, newPassWord, action));
    }

    IEnumerator IAccountResetPassWord(string oldPassword, string newPassWord,Action action = null)
    {
        string url = Define.LOGIN_URL + "/accountResetPassword";

        JsonObject date = new JsonObject();
        // The uid comes from GameMgr's current player, not from m_uid, so this is meant to run
        // after the player data has loaded.
        date.Add("uid", Singleton<GameMgr>.Instance().Self.Uid);
        date.Add("oldPassword",oldPassword);
        date.Add("password", newPassWord);

        string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
        string time = Clock.TIMERequestId;
        string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

        WWWForm form = new WWWForm();
        form.AddField("gameType", (int)1);
        form.AddField("data", encodeDate);
        form.AddField("time", time);
        form.AddField("sign", md5Sign);
        WWW getData = new WWW(url, form);

        yield return getData;
        if (getData.error != null)
        {
            NGUIDebug.Log("error:" + getData.error.ToString());
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
            GameStatus = GameStatus.GameStatus_AccountUnLogin;
        }
        else
        {
            JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(getData.text);
            NGUIDebug.Log("result:" + obj);
            int code = Convert.ToInt32(obj["result"]);
            // Any non-zero code shows the same generic failure pop, and the action is not called.
            if (code == 0)
            {
                if (action != null)
                {
                    action();
                }
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_05");
            }
        }
    }

   public void PhoneResetPassWord(string oldPassword,string newPassWord,string phone,string messageCode,Action action)
    {
        // Starts a reset that needs the SMS code. The action runs only on result 0.
        StartCoroutine(IPhoneResetPassWord(oldPassword, newPassWord, phone, messageCode, action));
   }

   IEnumerator IPhoneResetPassWord(string oldPassword, string newPassWord, string phone, string messageCode,Action action)
   {
       string url = Define.LOGIN_URL + "/phoneResetPassword";

       JsonObject date = new JsonObject();
       date.Add("oldPassword", oldPassword);
       date.Add("password", newPassWord);
       date.Add("messageCode", messageCode);
       // Writes the phone number to the log under an "error:" label. It has no effect on the
       // request.
       NGUIDebug.Log("error:" + " " + phone);
       string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
       string time = Clock.TIMERequestId;
       string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

       WWWForm form = new WWWForm();
       // Uid and phone are sent as plain form fields, while the passwords and SMS code are in the
       // encrypted body.
       form.AddField("uid", Singleton<GameMgr>.Instance().Self.Uid);
       form.AddField("phone", phone);
       form.AddField("gameType", 1);
       form.AddField("data", encodeDate);
       form.AddField("time", time);
       form.AddField("sign", md5Sign);
       WWW getData = new WWW(url, form);

       yield return getData;
       if (getData.error != null)
       {
           NGUIDebug.Log("error:" + getData.error.ToString());
           Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
           GameStatus = GameStatus.GameStatus_AccountUnLogin;
       }
       else
       {
           JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(getData.text);
           NGUIDebug.Log("result:" + obj);
           int code = Convert.ToInt32(obj["result"]);
           // Codes 5, 3, 7 and 8 have their own pops. Any other non-zero code falls back to the
           // generic failure pop.
           if (code == 0)
           {
               if (action != null)
               {
                   action();
               }
           }
           else if (code == 5)
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_01");
           }
           else if (code == 3)
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_02");
           }
           else if (code == 7)
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_03");
           }
           else if (code == 8)
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_04");
           }
           else
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_05");
           }
       }
   }

   public void UNBindPhone(string phone, string messageCode, Action action)
   {
       StartCoroutine(IUNBindPhone(phone, messageCode, action));
   }

   IEnumerator IUNBindPhone(string phone, string messageCode, Action action)
   {
       // Unlike binding, the uid, phone and SMS code all go in the encrypted body, and only
       // gameType is a plain field.
       string url = Define.LOGIN_URL + "/unBindPhone";

       JsonObject date = new JsonObject();
       date.Add("uid", Singleton<GameMgr>.Instance().Self.Uid);
       date.Add("phone", phone);
       date.Add("messageCode", messageCode);

       string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
       string time = Clock.TIMERequestId;
       string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

       WWWForm form = new WWWForm();
       form.AddField("gameType", 1);
       form.AddField("data", encodeDate);
       form.AddField("time", time);
       form.AddField("sign", md5Sign);
       WWW getData = new WWW(url, form);

       yield return getData;
       if (getData.error != null)
       {
           NGUIDebug.Log("error:" + getData.error.ToString());
           Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
           GameStatus = GameStatus.GameStatus_AccountUnLogin;
       }
       else
       {
           JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(getData.text);
           NGUIDebug.Log("result:" + obj);
           int code = Convert.ToInt32(obj["result"]);
           // Any non-zero code shows one failure pop, and the action is skipped.
           if (code == 0)
           {
               if (action != null)
               {
                   action();
               }
           }
           else
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_06");
           }
       }
   }

   public void CheckPhone(string userName, Action<string> action)
   {
       StartCoroutine(ICheckPhone(userName, action));
   }

   /// <summary>
   /// Looks up the phone bound to a username. The callback gets the "phone" value from the reply's
   /// "info" object, or an empty string when that value is absent.
   /// </summary>
   IEnumerator ICheckPhone(string userName, Action<string> action)
   {
       string url = Define.LOGIN_URL + "/checkPhone";

       JsonObject data = new JsonObject();
       data.Add("username", userName);

       string encodeData = Singleton<SecurityUtils>.Instance().Encry_RSA(data.ToString());
       string time = Clock.TIMERequestId;
       string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeData);

       WWWForm form = new WWWForm();
       form.AddField("gameType", 1);
       form.AddField("data", encodeData);
       form.AddField("time", time);
       form.AddField("sign", md5Sign);

       WWW getData = new WWW(url, form);

       yield return getData;
       // On a transport error only a pop is shown and the action is not called. The result code of
       // a successful reply is never checked.
       if (getData.error != null)
       {
           NGUIDebug.Log("error:" + getData.error.ToString());
           Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
       }
       else
       {
           JsonObject obj = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(getData.text);
           NGUIDebug.Log("result:" + obj);
           if (action != null)
           {
                action(Utils.GetString(Utils.GetJson(obj,"info"), "phone", ""));
           }
       }
   }

   public void SmsServiceNew(string userName, byte type)
   {
       StartCoroutine(ISmsServiceNew(userName, type));
   }

   /// <summary>
   /// Requests an SMS code by username instead of by uid and phone. Otherwise it follows
   /// IRequestIdentifyCode.
   /// </summary>
   IEnumerator ISmsServiceNew(string userName, byte type)
   {
       string url = Define.LOGIN_URL + "/smsServiceNew";

       JsonObject data = new JsonObject();
       data.Add("username", userName);

       string encodeData = Singleton<SecurityUtils>.Instance().Encry_RSA(data.ToString());
       string time = Clock.TIMERequestId;
       string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeData);

       WWWForm form = new WWWForm();
       form.AddField("time", time);
       form.AddField("data", encodeData);
       form.AddField("sign", md5Sign);
       form.AddField("codeType", (int)type);
       form.AddField("gameName", "捕鱼游戏");

       WWW getData = new WWW(url, form);

       yield return getData;

       Utils.Notify(UIGameMsgType.UINotify_Waitting);
       if (getData.error != null)
       {
           //error
           Debuger.Log(getData.error);
           Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
       }
       else
       {
           JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
           NGUIDebug.Log("smsServiceNew return=>" + obj.ToString());
           if (Define.VERSION_TYPE == VersionType.Debug || Define.VERSION_TYPE == VersionType.Alpha)
           {
               Singleton<UIPopsMgr>.Instance().CreatePop(new PopObj() { Type = PopType.Button1PopView, TextKey = obj.ToString() });
           }

           // GetInt defaults to -1, so a reply without "result" shows the same pop as an explicit
           // -1. Other values are logged and dropped.
           int result = Utils.GetInt(obj, "result", -1);
           if (result == 0)
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_07");
           }
           else if (result == -1)
           {
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_08");
           }
       }
   }

   public void ForgetPassword(string userName, string password, string messageCode, Action action)
   {
       StartCoroutine(IForgetPassword(userName, password, messageCode, action));
   }

   /// <summary>
   /// Resets a password with a username, new password and SMS code. Only "gameType" travels as a
   /// plain form field.
   /// </summary>
   IEnumerator IForgetPassword(string userName, string password, string messageCode, Action action)
   {
       string url = Define.LOGIN_URL + "/forgetPassword";

       JsonObject date = new JsonObject();
       date.Add("username", userName);
       date.Add("password", password);
       date.Add("messageCode", messageCode);

       string encodeDate = Singleton<SecurityUtils>.Instance().Encry_RSA(date.ToString());
       string time = Clock.TIMERequestId;
       string md5Sign = Singleton<SecurityUtils>.Instance().Encry_MD5(time + encodeDate);

       WWWForm form = new WWWForm();
       form.AddField("gameType", (int)1);
       form.AddField("data", encodeDate);
       form.AddField("time", time);
       form.AddField("sign", md5Sign);
       WWW getData = new WWW(url, form);

       yield return getData;

       if (getData.error != null)
       {
           Debuger.Log(getData.error);
           Singleton<UIPopsMgr>.Instance().CreateNormalPop("Connect_Exception");
           // Stops the coroutine after a transport error, so the parsing below runs only on a
           // received reply.
           yield break;
       }

       JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(getData.text) as JsonObject;
       NGUIDebug.Log("forgetPassword return=>" + obj.ToString());
       // A missing "result" becomes -1 and so lands in the default pop. For example, a reply of {}
       // shows "TEXT_SAFECENTERCODE_10".
       int result = Utils.GetInt(obj, "result", -1);
       switch (result)
       {
           case 0:
               if (action != null)
               {
                   action();
               }
               break;
           case 3:
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_02");
               break;
           case 5:
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_09");
               break;
           case 7:
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_03");
               break;
           default:
               Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_10");
               break;
       }
   }

    // 加密公用接口（JsonObject类型）
   public string DisposeLoginInfo(JsonObject loginInfo)
   {
       // Returns only the RSA ciphertext of the JSON text. Unlike the request coroutines, it adds
       // no time or MD5 sign.
       return Singleton<SecurityUtils>.Instance().Encry_RSA(loginInfo.ToString());
   }

   private static Action<JsonObject> OnSessionNotAuthen;
}
