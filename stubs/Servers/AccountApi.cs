// Stands in for the game's servers: the account HTTP API under Define.LOGIN_URL that Main.cs posts to. Each post
// carries time, data (RSA-encrypted JSON) and sign = MD5(time+data); the answer is JSON with a "result" code. The
// SDK login (SDKManager.IESdkLogin) posts its RSA-encrypted loginInfo unsigned instead.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class AccountApi
    {
        /// <summary>The SDK login's path, what a device's meta-data WM_GAME_LOGIN_URL names.</summary>
        public const string SdkLoginPath = "/sdkLogin";

        /// <summary>The channels whose SDK login the account servers check: those the client names, QA 0, the test
        /// channels 1 and 2 (SDKManager.ChannelID) and the release build's 1001 (Resources/DefineConfig.txt).</summary>
        static readonly int[] SdkChannels = { 0, 1, 2, 1001 };

        delegate JsonObject Handler(Dictionary<string, string> form, JsonObject data, string host);

        readonly Store m_store;
        readonly int m_gatePort;
        readonly Dictionary<string, Handler> m_paths;

        public AccountApi(Store store, int gatePort)
        {
            m_store = store;
            m_gatePort = gatePort;
            m_paths = new Dictionary<string, Handler>
            {
                ["/Newlogin"] = Login,
                ["/quickLogin"] = QuickLogin,
                ["/register"] = Register,
                ["/model"] = Model,
                ["/smsService"] = SmsService,
                ["/smsServiceNew"] = SmsServiceNew,
                ["/checkPhone"] = CheckPhone,
                ["/bindPhoneWithType"] = BindPhone,
                ["/accountResetPassword"] = AccountResetPassword,
                ["/phoneResetPassword"] = PhoneResetPassword,
                ["/unBindPhone"] = UnBindPhone,
                ["/forgetPassword"] = ForgetPassword,
                [SdkLoginPath] = SdkLogin,
            };
        }

        public bool Has(string path)
        {
            return m_paths.ContainsKey(path);
        }

        /// <summary>Opens the signed data field (the SDK login's loginInfo); a bad sign or data gives result 1.</summary>
        public JsonObject Handle(string path, Dictionary<string, string> form, string host)
        {
            string text = path == SdkLoginPath ? Crypto.Open(Field(form, "loginInfo")) : Crypto.Open(Field(form, "time"), Field(form, "sign"), Field(form, "data"));
            if (text == null)
            {
                return Result(1);
            }
            return m_paths[path](form, Json.Parse(text), host);
        }

        static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        static JsonObject Result(int result)
        {
            return new JsonObject { ["result"] = result };
        }

        /// <summary>0 with the gate's address and a new token; 2 wrong password; 3 no such account; 10 in maintenance
        /// (routine maintenance, its window; nobody here is on the white list).</summary>
        JsonObject Login(Dictionary<string, string> form, JsonObject data, string host)
        {
            if (m_store.InMaintenance)
            {
                JsonObject maintenance = Result(10);
                maintenance["maintenanceInfo"] = new JsonObject
                {
                    ["isWhiteList"] = 0,
                    ["maintenanceType"] = 3,
                    ["openTime"] = m_store.MaintenanceStart.ToString("yyyy/MM/dd HH:mm:ss"),
                    ["closeTime"] = m_store.MaintenanceEnd.ToString("yyyy/MM/dd HH:mm:ss"),
                };
                return maintenance;
            }
            Account account = m_store.Find(Json.Str(data, "UN"));
            if (account == null)
                return Result(3);
            if (account.Password != Json.Str(data, "PW"))
                return Result(2);
            return Entered(account, host);
        }

        /// <summary>A logged-in account's answer: 0 with the gate's address and a new token.</summary>
        JsonObject Entered(Account account, string host)
        {
            account.Token = m_store.NewToken();
            return new JsonObject
            {
                ["result"] = 0,
                ["uid"] = account.Uid,
                ["token"] = account.Token,
                ["gateIP"] = host,
                ["gatePort"] = m_gatePort,
                ["phone"] = account.Phone,
                ["everBind"] = account.EverBind ? 1 : 0,
                ["registerType"] = account.Type,
            };
        }

        /// <summary>The SDK login: code 0 with what a login answers, for the channel's user (its account made on its first
        /// login); code 1 for an unknown channel or no user id.</summary>
        JsonObject SdkLogin(Dictionary<string, string> form, JsonObject data, string host)
        {
            string userId = Json.Str(data, "userId");
            int channel = Json.Int(data, "channelId");
            if (userId.Length == 0 || Array.IndexOf(SdkChannels, channel) < 0)
                return new JsonObject { ["code"] = 1 };
            string name = "sdk:" + channel + ":" + userId;
            JsonObject answer = Entered(m_store.Find(name) ?? m_store.Create(name, m_store.NewPassword(), Account.DeviceType), host);
            answer["code"] = 0;
            return answer;
        }

        /// <summary>The device's account (made on its first quick login) and its password.</summary>
        JsonObject QuickLogin(Dictionary<string, string> form, JsonObject data, string host)
        {
            string name = Json.Str(data, "UN");
            if (name.Length == 0)
                return Result(1);
            Account account = m_store.Find(name) ?? m_store.Create(name, m_store.NewPassword(), Account.DeviceType);
            return new JsonObject { ["result"] = 0, ["data"] = account.Password };
        }

        /// <summary>0 made; 1 empty name or password; 2 name taken.</summary>
        JsonObject Register(Dictionary<string, string> form, JsonObject data, string host)
        {
            string name = Json.Str(data, "UN"), password = Json.Str(data, "PW");
            if (name.Length == 0 || password.Length == 0)
                return Result(1);
            if (m_store.Find(name) != null)
                return Result(2);
            m_store.Create(name, password, Account.AccountType);
            return Result(0);
        }

        /// <summary>The device model after a login: nothing here reads it; 3 no such account.</summary>
        JsonObject Model(Dictionary<string, string> form, JsonObject data, string host)
        {
            return Result(m_store.Find(Json.Str(data, "UN")) == null ? 3 : 0);
        }

        /// <summary>Sends a code (there is no SMS here: the code is logged); -1 when the phone is not 11 digits or a
        /// code went to it less than a minute ago.</summary>
        JsonObject SendCode(string phone, Dictionary<string, string> form)
        {
            int codeType;
            int.TryParse(Field(form, "codeType"), out codeType);
            return Result(IsPhone(phone) && m_store.SendCode(phone, codeType) ? 0 : -1);
        }

        static bool IsPhone(string phone)
        {
            if (phone.Length != 11 || phone[0] == '0')
                return false;
            foreach (char c in phone)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        Account ByUid(string uid)
        {
            int value;
            return int.TryParse(uid, out value) ? m_store.FindByUid(value) : null;
        }

        JsonObject SmsService(Dictionary<string, string> form, JsonObject data, string host)
        {
            return SendCode(Json.Str(data, "phone"), form);
        }

        /// <summary>A code to the phone bound to the account (forgotten password).</summary>
        JsonObject SmsServiceNew(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = m_store.Find(Json.Str(data, "username"));
            return SendCode(account == null ? string.Empty : account.Phone, form);
        }

        JsonObject CheckPhone(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = m_store.Find(Json.Str(data, "username"));
            return new JsonObject
            {
                ["result"] = account == null ? 3 : 0,
                ["info"] = new JsonObject { ["phone"] = account == null ? string.Empty : account.Phone },
            };
        }

        /// <summary>Binds a phone (code type 0). A tourist (device) account takes the given account name and password
        /// and becomes a named account; a named account must give its own password.
        /// Results: 1 name taken, 2 no such player, 3 wrong code, 4 phone bound to another account, 5 not a phone,
        /// 6 wrong or empty password, 7 no code sent or expired. isNewPhone 0 when the account never had a phone.</summary>
        JsonObject BindPhone(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = ByUid(Field(form, "uid"));
            string phone = Field(form, "phone"), name = Field(form, "username"), password = Json.Str(data, "password");
            if (account == null)
                return Result(2);
            if (!IsPhone(phone))
                return Result(5);
            Account other = m_store.FindByPhone(phone);
            if (other != null && other != account)
                return Result(4);
            bool tourist = account.Type == Account.DeviceType;
            if (tourist && name != account.Name && m_store.Find(name) != null)
                return Result(1);
            if (password.Length == 0 || (!tourist && password != account.Password))
                return Result(6);
            int code = m_store.UseCode(phone, 0, Json.Str(data, "messageCode"));
            if (code != 0)
                return Result(code);
            if (tourist)
            {
                m_store.Rename(account, name);
                account.Password = password;
                account.Type = Account.AccountType;
            }
            bool isNew = !account.EverBind;
            account.Phone = phone;
            account.EverBind = true;
            return new JsonObject { ["result"] = 0, ["isNewPhone"] = isNew ? 0 : 1 };
        }

        /// <summary>0 changed; 1 no such player or wrong old password.</summary>
        JsonObject AccountResetPassword(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = ByUid(Json.Str(data, "uid"));
            if (account == null || account.Password != Json.Str(data, "oldPassword") || Json.Str(data, "password").Length == 0)
                return Result(1);
            account.Password = Json.Str(data, "password");
            return Result(0);
        }

        /// <summary>Code type 2. 5 phone not the account's, 3/7 code, 8 wrong old password.</summary>
        JsonObject PhoneResetPassword(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = ByUid(Field(form, "uid"));
            string phone = Field(form, "phone");
            if (account == null || phone.Length == 0 || account.Phone != phone)
                return Result(5);
            if (account.Password != Json.Str(data, "oldPassword"))
                return Result(8);
            int code = m_store.UseCode(phone, 2, Json.Str(data, "messageCode"));
            if (code != 0)
                return Result(code);
            account.Password = Json.Str(data, "password");
            return Result(0);
        }

        /// <summary>Code type 1. 5 phone not the account's, 3/7 code.</summary>
        JsonObject UnBindPhone(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = ByUid(Json.Str(data, "uid"));
            string phone = Json.Str(data, "phone");
            if (account == null || phone.Length == 0 || account.Phone != phone)
                return Result(5);
            int code = m_store.UseCode(phone, 1, Json.Str(data, "messageCode"));
            if (code != 0)
                return Result(code);
            account.Phone = string.Empty;
            return Result(0);
        }

        /// <summary>Code type 3 to the bound phone. 5 no such account or no phone, 3/7 code.</summary>
        JsonObject ForgetPassword(Dictionary<string, string> form, JsonObject data, string host)
        {
            Account account = m_store.Find(Json.Str(data, "username"));
            if (account == null || account.Phone.Length == 0)
                return Result(5);
            int code = m_store.UseCode(account.Phone, 3, Json.Str(data, "messageCode"));
            if (code != 0)
                return Result(code);
            account.Password = Json.Str(data, "password");
            return Result(0);
        }
    }
}
