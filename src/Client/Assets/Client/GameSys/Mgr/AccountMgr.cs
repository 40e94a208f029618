/*
 * Keeps the client's saved login accounts and the anti-addiction (real-name) state for the current
 * account, using PlayerPrefs as the store. Accounts sit in 1-based slots in the inherited data
 * dictionary and are mirrored to PlayerPrefs keys made of a prefix plus the slot number, with
 * ACCOUNTNUM holding the slot count. LoadFromDB rebuilds the slots from PlayerPrefs, while
 * AddAccount, Delete and ReSave reorder the slots and write them back so the newest login sits in
 * slot 1. GetAutehnAction asks the server for the real-name status, sets AuthenType and then calls
 * ChangeAuthenTime, which starts or stops a clock that counts play time into the current account's
 * AuthenTime and shows warning pops. LoginResultData parses a login reply from a JsonObject into
 * read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using System;
using SimpleJson;

/// <summary>
/// 帐号数据操作
/// 缓存数据使用PlayerPrefs实现
/// </summary>
public class AccountMgr : GameData<AccountMgr,int, AccountInfo>
{
    /// <summary>
    /// The quick-login keys and the LAST_LOGIN keys below are written together by AddAccount and
    /// cleared together by ClearQuickLoginInfo, but DelAllData removes only the quick-login ones.
    /// </summary>
    public const string LAST_QUICK_LOGIN_ACCOUNT = "Account_Remember";
    public const string LAST_QUICK_LOGIN_PWD = "PWD_Remember";
    public const string LAST_QUICK_LOGIN_TYPE = "TYPE_Remember";
    public const string LAST_LOGIN_ACCOUNT = "Account_Remember_cur";
    public const string LAST_LOGIN_PWD = "PWD_Remember_cur";
    public const string LAST_LOGIN_TYPE = "TYPE_Remember_cur";
    public const string IS_USER_AGREEMENT_CHECKED = "Is_UserAgreement_Checked";


    /// <summary>
    /// Per-slot key prefixes; the slot index is appended, so slot 2's password is stored under PWD
    /// + 2.
    /// </summary>
    private const string ACCOUNT = "Account";
    private const string PWD = "Password";
    private const string TYPE = "AccountType";
    private const string PHONE = "Phone";
    private const string ACCOUNTNUM = "AccountNum";
    private const string TIME = "AccountTime";
    /// <summary>
    /// Number of filled slots, read from ACCOUNTNUM by LoadFromDB; every slot loop runs from 1 up
    /// to this value.
    /// </summary>
    private int m_accountNum = 0;
    /// <summary>
    /// Counts clock callbacks between AuthenTime steps; it is reset to 0 after every 60 callbacks.
    /// </summary>
    private int perSec;
    /// <summary>
    /// Stays uncheck until GetAutehnAction gets a server reply, or becomes close at once when the
    /// authentication switch is off.
    /// </summary>
    public Authen_Type AuthenType = Authen_Type.uncheck;
    public enum Authen_Type
    {
        close=0,
        uncheck=1,
        adult=2,
        kid=3,
    }
    public AccountMgr()
    {
        // Stops the play-time clock on logout so it does not keep counting toward the next
        // account.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
        {
            Clock.StopClock(EN_CLOCK_TYPE.AUTHEN);
        });
    }
    /// <summary>
    /// 帐号验证
    /// </summary>
    /// <param name="s"></param>
    /// <param name="needPop"></param>
    /// <returns></returns>
    public static bool CheckAccount(string s, bool needPop = true)
    {
        if (string.IsNullOrEmpty(s))
        {
            if (needPop)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Account_Null");
            }
            return false;
        }
        // Valid lengths are 5 to 15 inclusive; LoadFromDB also uses this rule with needPop false
        // to guess a slot's type.
        if (s.Length < 5 || s.Length > 15)
        {
            if (needPop)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Account_Lenth");
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// 密码验证
    /// </summary>
    /// <param name="s"></param>
    /// <param name="needPop"></param>
    /// <returns></returns>
    public static bool CheckPassWord(string s, bool needPop = true)
    {
        if (string.IsNullOrEmpty(s))
        {
            if (needPop)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Password_Null");
            }
            return false;
        }
        // Valid lengths are 6 to 16 inclusive.
        if (s.Length < 6 || s.Length > 16)
        {
            if (needPop)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Password_Lenth");
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Sends the real name and ID number to the server. It does nothing when the authentication
    /// switch is off, and the optional action runs only when the reply's result is true.
    /// </summary>
    public void PreventAddiction(string name, string idCardNum, Action action = null)
    {
        if (Singleton<VersionSwitch>.Instance().OpenAuthentication)
        {
            JsonObject reqData = new JsonObject();
            reqData["realName"] = name;
            reqData["ID"] = idCardNum;
            MonoSingleton<Net>.Instance().Request(RequestPro.preventAddiction, reqData, (CheckRes) =>
            {

                Debuger.Log(RequestPro.preventAddiction + "/" + CheckRes);
                bool res = Utils.GetBool(CheckRes, "result");
                if (res)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_UIAUTHEN_01");
                    if (action != null)
                    {
                        action();
                    }
                    // Queries the status again after a successful check so AuthenType and the
                    // play-time clock follow the new state.
                    GetAutehnAction(null);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_UIAUTHEN_02");
                }

            }, true, true, string.Empty);
        }
    }
    /// <summary>
    /// Asks the server for the real-name status and maps it to AuthenType. Then it runs the
    /// optional action, sends the status-changed notify and starts or stops the clock through
    /// ChangeAuthenTime. With the switch off it only sets close and runs the action, leaving the
    /// clock untouched.
    /// </summary>
    public void GetAutehnAction(Action action)
    {
        if (Singleton<VersionSwitch>.Instance().OpenAuthentication)
        {
            MonoSingleton<Net>.Instance().Request(RequestPro.queryPreventAddictionInfo, new JsonObject(), (res) =>
            {
                Debuger.Log(RequestPro.queryPreventAddictionInfo + "/" + res);
                // A missing status reads as -1 and falls into the uncheck case.
                int status = Utils.GetInt(res, "status", -1);
                switch (status)
                {
                    // Status 0 is split by age: 18 or more is adult, 0 or less (a missing age
                    // reads as -1) is uncheck, and 1 to 17 is kid.
                    case 0:
                        int age = Utils.GetInt(res, "age", -1);
                        if (age >= 18)
                        {
                            AuthenType = Authen_Type.adult;
                        }
                        else if (age <= 0)
                        {
                            AuthenType = Authen_Type.uncheck;
                        }
                        else
                        {
                            AuthenType = Authen_Type.kid;
                        }
                        break;
                    case -1:
                        AuthenType = Authen_Type.uncheck;
                        break;
                    // Any status other than 0 or -1 counts as adult.
                    default:
                        AuthenType = Authen_Type.adult;
                        break;
                }
                // When the SDK has its own authentication and the account is still unverified, the
                // SDK's stored name and ID are sent through PreventAddiction. Any exception from
                // reading or sending is swallowed, so the rest of the reply handler still runs.
                if ((MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN))
                {
                    if (AuthenType == Authen_Type.uncheck ||AuthenType==Authen_Type.close)
                    {
                        try
                        {
                            JsonObject readAtuData = MonoSingleton<SDKManager>.Instance().GetAutionInfo;

                            PreventAddiction(Utils.GetString(readAtuData, "name", "唐三"),
                                Utils.GetString(readAtuData, "ID"));
                        }
                        catch (Exception)
                        {
                        }

                    }
                }

                if (action != null)
                {
                    action();
                }
                Utils.Notify(UIGameMsgType.UINotify_Change_Authentication_Status, true);
                ChangeAuthenTime();
            }, true, true, string.Empty);
        }
        else
        {
            AuthenType = Authen_Type.close;
            if (action != null)
            {
                action();
            }
        }
    }
    /// <summary>
    /// Play-time minutes of the current account; with no current account it reads 0 and ignores
    /// writes.
    /// </summary>
    public int AuthenTime
    {
        get {
            if (CurAccout == null)
            {
                return 0;
            }
            return CurAccout.AuthenTime; }
        set {

            if (CurAccout == null)
            {
                return;
            }
            CurAccout.AuthenTime =value;
            // Writes the value to every slot whose entry is the same object as the current
            // account, so each slot key holding that account stays in step.
            for (int i = m_accountNum; i >= 1; --i)
            {
                if (data.ContainsKey(i) && data[i] == CurAccout)
                {
                    PlayerPrefs.SetInt(TIME + i, value);
                }
            }
        }
    }
    /// <summary>
    /// Only unverified and kid accounts are timed; any other type stops the clock.
    /// </summary>
    private void ChangeAuthenTime()
    {
        if (AuthenType == Authen_Type.uncheck ||AuthenType == Authen_Type.kid)
        {
            // The duration is int.MaxValue, so the clock keeps running until ChangeAuthenTime or
            // logout stops it.
            Clock.CreateClock(EN_CLOCK_TYPE.AUTHEN, int.MaxValue, (c) =>
               {

                   // AuthenTime goes up by one after every 60 callbacks, so it counts in units of
                   // 60 ticks.
                   perSec += 1;
                   if (perSec >= 60)
                   {
                       perSec = 0;
                       AuthenTime += 1;
                       PopObj pop;
                       // No new warning is shown while a one-button or two-button pop is already
                       // open; the count still advances.
                       if (!MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.ONEBUTTONPOP) && !MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.TWOBUTTONPOPVIEW))
                       {
                           pop = new PopObj();
                           // Kids and SDK-authenticated games get a one-button notice. Otherwise a
                           // two-button pop offers to open the authentication UI.
                           if (AuthenType == Authen_Type.kid || MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN)
                           {
                               pop.Type = PopType.Button1PopView;
                           }
                           else
                           {
                               pop.Type = PopType.Button2PopView;
                               pop.okKey = "前往认证";
                               pop.CallBack = o => { MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIAUTHENTICATION); };
                           }
                           // Warnings fire at AuthenTime 60, 120, 180 and 185, and then at every
                           // even value above 300. For example, 302 shows one but 301 and 250
                           // return without a pop.
                           if (AuthenTime == 60)
                           {
                               if (AuthenType == Authen_Type.kid || MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN)
                               {
                                   pop.TextKey = "Prevent_Addiction_01";
                               }
                               else { pop.TextKey = "Prevent_Addiction_11"; }
                           }
                           else if (AuthenTime == 120)
                           {
                               if (AuthenType == Authen_Type.kid || MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN)
                               {
                                   pop.TextKey = "Prevent_Addiction_02";
                               }
                               else { pop.TextKey = "Prevent_Addiction_12"; }
                           }
                           else if (AuthenTime == 180)
                           {
                               if (AuthenType == Authen_Type.kid || MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN)
                               {
                                   pop.TextKey = "Prevent_Addiction_03";
                               }
                               else { pop.TextKey = "Prevent_Addiction_13"; }
                           }
                           else if (AuthenTime == 185)
                           {
                               if (AuthenType == Authen_Type.kid || MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN)
                               {
                                   pop.TextKey = "Prevent_Addiction_04";
                               }
                               else { pop.TextKey = "Prevent_Addiction_14"; }
                           }
                           else if (AuthenTime > 300 && AuthenTime % 2 == 0)
                           {
                               // At the last stage, the one-button pop's OK logs out, while the
                               // two-button pop's cancel logs out and OK still leads to
                               // authentication.
                               if (AuthenType == Authen_Type.kid || MonoSingleton<SDKManager>.Instance().GAME_HAS_AUTHEN)
                               {
                                   pop.TextKey = "Prevent_Addiction_06";
                                   pop.okKey = "TEXT_LOGOUT_NOW";
                                   pop.CallBack = o => { Singleton<GameMgr>.Instance().Logout(); };
                               }
                               else
                               {
                                   pop.TextKey = "Prevent_Addiction_15";
                                   pop.cancelKey = "TEXT_LOGOUT_NOW";
                                   pop.CallBackOnCancel = o => { Singleton<GameMgr>.Instance().Logout(); };
                               }
                           }
                           else
                           {
                               // Values with no warning leave early, so the pop built above is
                               // thrown away.
                               return;
                           }
                           Singleton<UIPopsMgr>.Instance().CreatePop(pop);
                       }
                   }
               });
        }
        else
        {
            Clock.StopClock(EN_CLOCK_TYPE.AUTHEN);
        }
    }
    /// <summary>
    /// 初始化登录账号
    /// </summary>
    public void LoadFromDB()
    {
        // Clears the in-memory slots first so reloading does not leave stale entries.
        DeleteAll();//清空列表
        m_accountNum = PlayerPrefs.GetInt(ACCOUNTNUM, 0);
        for (int i = 1; i <= m_accountNum; ++i)
        {
            string account = PlayerPrefs.GetString(ACCOUNT + i, string.Empty);
            string password = PlayerPrefs.GetString(PWD + i, string.Empty);
            // A missing type key reads as -1. A slot whose type is None is classed as Account if
            // its name passes CheckAccount, and as DeviceId otherwise.
            EN_ACCOUNT_TYPE type = (EN_ACCOUNT_TYPE)PlayerPrefs.GetInt(TYPE + i, -1);
            if (type == EN_ACCOUNT_TYPE.None)
            {
                if (CheckAccount(account, false))
                {
                    type = EN_ACCOUNT_TYPE.Account;
                }
                else
                {
                    type = EN_ACCOUNT_TYPE.DeviceId;
                }
            }
            string PhoneNum = PlayerPrefs.GetString(PHONE + i, string.Empty);
            // Slots with no saved time start at 0 minutes.
            int time = PlayerPrefs.GetInt(TIME + i, 0);
            Add(i, new AccountInfo(account, password, type, PhoneNum, time));
        }
    }

    /// <summary>
    /// These properties read and write PlayerPrefs directly and cache nothing; the setters do not
    /// call Save, which callers do afterward.
    /// </summary>
    public string LastQuickLoginAccount
    {
        get
        {
            return PlayerPrefs.GetString(LAST_QUICK_LOGIN_ACCOUNT, string.Empty);
        }
        private set
        { PlayerPrefs.SetString(LAST_QUICK_LOGIN_ACCOUNT, value); }
    }

    public string LastQuickLoginPwd
    {
        get
        {
            return PlayerPrefs.GetString(LAST_QUICK_LOGIN_PWD, string.Empty);
        }
        private set
        { PlayerPrefs.SetString(LAST_QUICK_LOGIN_PWD, value); }
    }

    public EN_ACCOUNT_TYPE LastQuickLoginType
    {
        get
        { return (EN_ACCOUNT_TYPE)PlayerPrefs.GetInt(LAST_QUICK_LOGIN_TYPE, -1); }
        private set
        { PlayerPrefs.SetInt(LAST_QUICK_LOGIN_TYPE, (int)value); }
    }

    public string LastLoginAccount
    {
        get
        {
            return PlayerPrefs.GetString(LAST_LOGIN_ACCOUNT, string.Empty);
        }
        private set
        { PlayerPrefs.SetString(LAST_LOGIN_ACCOUNT, value); }
    }

    public string LastLoginPwd
    {
        get
        { return PlayerPrefs.GetString(LAST_LOGIN_PWD, string.Empty); }
        private set
        { PlayerPrefs.SetString(LAST_LOGIN_PWD, value); }
    }

    public EN_ACCOUNT_TYPE LastLoginType
    {
        get
        { return (EN_ACCOUNT_TYPE)PlayerPrefs.GetInt(LAST_LOGIN_TYPE, -1); }
        private set
        {
            PlayerPrefs.SetInt(LAST_LOGIN_TYPE, (int)value);
        }
    }

    /// <summary>
    /// 获取历史存储帐号数量
    /// </summary>
    public int GetAccountNum
    {
        get { return m_accountNum; }
    }

    /// <summary>
    /// Stored as the string "true" or "false"; a missing key or any other value reads as false.
    /// </summary>
    public bool IsUserAgreementChecked
    {
        get
        { return PlayerPrefs.GetString(IS_USER_AGREEMENT_CHECKED, "false").Equals("true"); }
        set
        {
            PlayerPrefs.SetString(IS_USER_AGREEMENT_CHECKED, value ? "true" : "false");
        }
    }

    /// <summary>
    /// 清除上次快速登录数据
    /// </summary>
    public void ClearQuickLoginInfo()
    {
        // Empties both the quick-login and the last-login values, sets their types to None and
        // saves.
        LastQuickLoginAccount = string.Empty;
        LastQuickLoginPwd = string.Empty;
        LastQuickLoginType = EN_ACCOUNT_TYPE.None;

        LastLoginAccount = string.Empty;
        LastLoginPwd = string.Empty;
        LastLoginType = EN_ACCOUNT_TYPE.None;

        PlayerPrefs.Save();
    }
    /// <summary>
    /// 存储账号数据
    /// </summary>
    /// <param name="account"></param>
    /// <param name="password"></param>
    public void AddAccount(string account, string password, EN_ACCOUNT_TYPE type, string PhoneNum, bool isQuickLogin = false)
    {
        // Records the login as both the last quick login and the last login, and saves before the
        // slots are updated.
        LastQuickLoginAccount = account;
        LastQuickLoginPwd = password;
        LastQuickLoginType = type;

        LastLoginAccount = account;
        LastLoginPwd = password;
        LastLoginType = type;

        PlayerPrefs.Save();
        //整理顺序，先更新列表
        for (int i = m_accountNum; i >= 1; --i)
        {
            // An account already saved is handled here and the method returns, so it never gets a
            // second slot.
            if (data[i].Account == account)
            {
                // If the password, phone or type differ, that slot is updated in place and only
                // its keys are rewritten; its position does not change.
                if (data[i].Password != password || data[i].BindPhone != PhoneNum || data[i].AccountType != type)
                {
                    //存储密码
                    data[i].Password = password;
                    data[i].BindPhone = PhoneNum;
                    data[i].AccountType = type;
                    PlayerPrefs.SetString(PWD + i, data[i].Password);
                    PlayerPrefs.SetString(PHONE + i, data[i].BindPhone);
                    PlayerPrefs.SetInt(TYPE + i, (int)data[i].AccountType);
                    PlayerPrefs.Save();
                }
                else
                {
                    // If nothing changed, the entry moves to slot 1 and the slots above it shift
                    // down by one. For example, [A,B,C] with C added again becomes [C,A,B]. The
                    // new entry starts with AuthenTime 0.
                    for (int j = i; j >= 2; --j)
                    {
                        if (data.ContainsKey(j))
                        {
                            data[j] = data[j - 1];
                        }
                    }
                    data[1] = new AccountInfo(account, password, type, PhoneNum, 0);
                    ReSave();
                }
                CurAccout = GetAccoutInfo(account);
                return;
            }
        }

        // A new account pushes every slot up by one and takes slot 1, so [A,B] plus D becomes
        // [D,A,B] with a count of 3.
        for (int i = m_accountNum; i >= 1; --i)
        {
            if (Check(i))
            {
                data[i + 1] = data[i];
            }
        }
        m_accountNum += 1;
        data[1] = new AccountInfo(account, password, type, PhoneNum, 0);
        ReSave();
        CurAccout = GetAccoutInfo(account);
    }
    /// <summary>
    /// The account whose AuthenTime the clock counts; AddAccount sets it after each save.
    /// </summary>
    private AccountInfo CurAccout;
    /// <summary>
    /// Scans from the highest slot down and keeps overwriting the match, so the lowest-numbered
    /// slot holding the name wins; it returns null when none match.
    /// </summary>
    public AccountInfo GetAccoutInfo(string account)
    {
        AccountInfo info = null;
        for (int i = m_accountNum; i >= 1; --i)
        {
            if (data[i].Account == account)
            {
                info = data[i];
                Debuger.Log(info.ToString());
            }
        }
        return info;
    }
    public void DelAllData()
    {
        PlayerPrefs.DeleteKey(LAST_QUICK_LOGIN_ACCOUNT);
        PlayerPrefs.DeleteKey(LAST_QUICK_LOGIN_PWD);
        PlayerPrefs.DeleteKey(LAST_QUICK_LOGIN_TYPE);
        PlayerPrefs.DeleteKey(ACCOUNTNUM);
        m_accountTypeList.Clear();
        // Deletes each slot's five keys for the current count, after the count key itself has been
        // removed.
        Utils.ForEach(m_accountNum, (i) =>
        {
            PlayerPrefs.DeleteKey(ACCOUNT + i);
            PlayerPrefs.DeleteKey(PWD + i);
            PlayerPrefs.DeleteKey(TYPE + i);
            PlayerPrefs.DeleteKey(PHONE + i);
            PlayerPrefs.DeleteKey(TIME + i);
        });
        PlayerPrefs.Save();
        // Reloading after the deletes leaves the in-memory list matching the emptied store.
        LoadFromDB();
    }

    /// <summary>
    /// Removes slot orderId and closes the gap by shifting the higher slots down one. For example,
    /// deleting 1 from [A,B,C] gives [B,C]. An index that fails Check is ignored.
    /// </summary>
    public override void Delete(int orderId)
    {
        if (!Check(orderId))
        {
            return;
        }
        for (int i = orderId; i < m_accountNum; ++i)
        {
            if (data.ContainsKey(i))
            {
                data[i] = data[i + 1];
            }
        }
        // The old last slot is now a duplicate, so it is dropped from memory and its PlayerPrefs
        // keys are deleted before the count drops.
        data.Remove(m_accountNum);
        //清空最后一个信息
        PlayerPrefs.DeleteKey(ACCOUNT + m_accountNum);
        PlayerPrefs.DeleteKey(PWD + m_accountNum);
        PlayerPrefs.DeleteKey(TYPE + m_accountNum);
        PlayerPrefs.DeleteKey(PHONE + m_accountNum);
        PlayerPrefs.DeleteKey(TIME + m_accountNum);
        m_accountNum--;
        // Rewrites every remaining slot because each shifted entry now lives under a different
        // index.
        ReSave();
    }

    /// <summary>
    /// Returns the slot indices whose type is any of the given types, from the highest slot down;
    /// with no types given the list is empty.
    /// </summary>
    public List<int> GetAccountListFormType(params EN_ACCOUNT_TYPE[] type)
    {
        List<int> list = new List<int>();
        for (int i = m_accountNum; i >= 1; --i)
        {
            if (Check(i) && Array.IndexOf(type, Get(i).AccountType) >= 0)
            {
                list.Add(i);
            }
        }
        return list;
    }
    List<int> m_accountTypeList = new List<int>();
    
    /// <summary>
    /// 更新数据库
    /// </summary>
    private void ReSave()
    {
        // Writes the count first, then every slot's five values from the current dictionary,
        // saving after each slot.
        PlayerPrefs.SetInt(ACCOUNTNUM, m_accountNum);
        for (int i = m_accountNum; i >= 1; --i)
        {
            PlayerPrefs.SetString(ACCOUNT + i, data[i].Account);
            PlayerPrefs.SetString(PWD + i, data[i].Password);
            PlayerPrefs.SetInt(TYPE + i, (int)data[i].AccountType);
            PlayerPrefs.SetString(PHONE + i, data[i].BindPhone);
            PlayerPrefs.SetInt(TIME + i, data[i].AuthenTime);
            PlayerPrefs.Save();
        }
    }
}

/// <summary>
/// Read-only view of a login reply; missing integer fields read as -1 and missing strings as empty.
/// </summary>
public class LoginResultData
{
    public LoginResultData(JsonObject obj)
    {
        // Whitelist and maintenance fields come from the nested maintenanceInfo object, not from
        // the top-level reply.
        var objMaintenanceInfo = Utils.GetJson(obj, "maintenanceInfo");
        Uid = Utils.GetInt(obj, "uid", -1);
        Token = Utils.GetString(obj, "token", string.Empty);
        GateIp = Utils.GetString(obj, "gateIP", string.Empty);
        GatePort = Utils.GetInt(obj, "gatePort", -1);
        Result = Utils.GetInt(obj, "result", -1);
        // Only a value of exactly 1 counts as whitelisted; a missing value reads as -1 and gives
        // false.
        IsWhiteList = Utils.GetInt(objMaintenanceInfo, "isWhiteList", -1) == 1;
        MaintenanceType = (MaintenanceType)Utils.GetInt(objMaintenanceInfo, "maintenanceType", -1);
        StartTime = Utils.GetString(objMaintenanceInfo, "openTime", string.Empty);
        EndTime = Utils.GetString(objMaintenanceInfo, "closeTime", string.Empty);
        PromotContent = Utils.GetString(objMaintenanceInfo, "content", string.Empty);
        BindPhone = Utils.GetString(obj, "phone", string.Empty);
        // Any everBind value above 0 counts as having bound a phone before.
        EverbindPhone = Utils.GetInt(obj, "everBind", -1) > 0;
        AccountType = (EN_ACCOUNT_TYPE)Utils.GetInt(obj, "registerType", -1);
        // Any registerType that ranks above Account in the enum is stored as Account, so only
        // values up to Account pass through unchanged.
        if (AccountType > EN_ACCOUNT_TYPE.Account)
        {
            AccountType = EN_ACCOUNT_TYPE.Account;
        }
    }
    public int Uid { get; private set; }
    public string Token { get; private set; }
    public string GateIp { get; private set; }
    public int GatePort { get; private set; }
    public int Result { get; private set; }
    public bool IsWhiteList { get; private set; }
    public MaintenanceType MaintenanceType { get; private set; }
    public string StartTime { get; private set; }
    public string EndTime { get; private set; }
    public string PromotContent { get; private set; }
    public string BindPhone { get; private set; }
    /// <summary>
    /// 是否绑定过手机，当不空的时候，说明之前编辑过手机号或者绑定过手机号
    /// </summary>
    public bool EverbindPhone { get; private set; }
    /// <summary>
    /// 帐号类型
    /// </summary>
    public EN_ACCOUNT_TYPE AccountType { get; private set; }
}
