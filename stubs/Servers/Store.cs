// Stands in for the game's servers: the in-memory store of accounts, players, SMS codes and connected sessions.
// Everything is lost when the program stops. All reads and writes happen under Store.Lock.
using System;
using System.Collections.Generic;

namespace Servers
{
    internal sealed class Account
    {
        /// <summary>registerType values the client reads into EN_ACCOUNT_TYPE.</summary>
        public const int DeviceType = 1;
        public const int AccountType = 3;

        public string Name;
        public string Password;
        public int Uid;
        public int Type;
        public string Phone = string.Empty;
        public bool EverBind;
        public string Token = string.Empty;
    }

    internal sealed partial class Store
    {
        /// <summary>How long an SMS code stays valid, and the least time between two codes to one phone.</summary>
        static readonly TimeSpan CodeLife = TimeSpan.FromMinutes(5);
        static readonly TimeSpan CodeGap = TimeSpan.FromSeconds(60);

        sealed class SmsCode
        {
            public string Code;
            public DateTime Sent;
        }

        public readonly object Lock = new object();

        readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> m_accountsByUid = new Dictionary<int, Account>();
        readonly Dictionary<int, Player> m_players = new Dictionary<int, Player>();
        readonly Dictionary<int, Session> m_sessions = new Dictionary<int, Session>();
        readonly Dictionary<string, SmsCode> m_codes = new Dictionary<string, SmsCode>();
        readonly Random m_random = new Random();
        int m_nextUid = 100001;

        public Account Find(string name)
        {
            Account account;
            return name != null && m_accounts.TryGetValue(name, out account) ? account : null;
        }

        public Account FindByUid(int uid)
        {
            Account account;
            return m_accountsByUid.TryGetValue(uid, out account) ? account : null;
        }

        public Account FindByPhone(string phone)
        {
            foreach (Account account in m_accounts.Values)
            {
                if (account.Phone == phone)
                    return account;
            }
            return null;
        }

        public Player GetPlayer(int uid)
        {
            Player player;
            return m_players.TryGetValue(uid, out player) ? player : null;
        }

        /// <summary>A new account and its new player.</summary>
        public Account Create(string name, string password, int type)
        {
            Account account = new Account { Name = name, Password = password, Uid = m_nextUid++, Type = type };
            m_accounts[name] = account;
            m_accountsByUid[account.Uid] = account;
            string nickName = type == Account.DeviceType ? "游客" + account.Uid : name;
            m_players[account.Uid] = new Player(account.Uid, nickName) { Registered = DateTime.Today.AddDays(-NewPlayerDays), Level = NewPlayerLevel, ActivityTitles = NewPlayerTitles };
            return account;
        }

        public void Rename(Account account, string name)
        {
            m_accounts.Remove(account.Name);
            account.Name = name;
            m_accounts[name] = account;
        }

        public string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        public string NewPassword()
        {
            return m_random.Next(10000000, 100000000).ToString();
        }

        /// <summary>Makes a code for a phone and a code type and logs it; false when one was sent less than a minute ago.</summary>
        public bool SendCode(string phone, int codeType)
        {
            string key = phone + ":" + codeType;
            SmsCode last;
            if (m_codes.TryGetValue(key, out last) && DateTime.UtcNow - last.Sent < CodeGap)
            {
                return false;
            }
            SmsCode code = new SmsCode { Code = m_random.Next(100000, 1000000).ToString(), Sent = DateTime.UtcNow };
            m_codes[key] = code;
            Console.WriteLine("sms code " + code.Code + " to " + phone + " (type " + codeType + ")");
            return true;
        }

        /// <summary>0 when the code is the one sent (and uses it up), 7 when none was sent or it expired, 3 when it differs.</summary>
        public int UseCode(string phone, int codeType, string code)
        {
            string key = phone + ":" + codeType;
            SmsCode sent;
            if (!m_codes.TryGetValue(key, out sent) || DateTime.UtcNow - sent.Sent > CodeLife)
            {
                return 7;
            }
            if (sent.Code != code)
            {
                return 3;
            }
            m_codes.Remove(key);
            return 0;
        }

        /// <summary>Every connector session bound to a player.</summary>
        public IEnumerable<Session> Sessions
        {
            get { return m_sessions.Values; }
        }

        /// <summary>Binds a connector session to a player; an older session of the same player is kicked.</summary>
        public void Bind(Session session, int uid)
        {
            Session old;
            if (m_sessions.TryGetValue(uid, out old) && old != session)
            {
                old.Kick("logged in elsewhere");
            }
            m_sessions[uid] = session;
            session.Uid = uid;
            session.Player = GetPlayer(uid);
        }

        /// <summary>Sends a push to the player's session, when the player is online.</summary>
        public void Push(int uid, string route, System.Text.Json.Nodes.JsonObject body)
        {
            Session session;
            if (m_sessions.TryGetValue(uid, out session))
            {
                session.Push(route, body);
            }
        }

        public bool Online(int uid)
        {
            return m_sessions.ContainsKey(uid);
        }

        public void Unbind(Session session)
        {
            Session current;
            if (session.Player != null && m_sessions.TryGetValue(session.Uid, out current) && current == session)
            {
                m_sessions.Remove(session.Uid);
            }
        }
    }
}
