// Stands in for the game's servers: gate entry, connector entry and reconnect, and the requests the client sends
// right after entering (Main._requestConnectorEnterCallBack and the managers it starts).
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>LoginResult values of the connector's entry.</summary>
        const int Success = 0, RepetitionLogin = -1, Failure = 11, MisMatch = 12, NoAccount = 13;

        void AddLogin()
        {
            Gate["gate.entryHandler.entry"] = (session, msg) =>
                new JsonObject { ["result"] = 0, ["host"] = session.LocalHost, ["port"] = ConnectorPort };

            Connector["connector.entryHandler.newEntry"] = (session, msg) =>
            {
                int result = Enter(session, msg, MisMatch);
                if (result != Success)
                    return new JsonObject { ["result"] = result };
                return new JsonObject
                {
                    ["result"] = Success,
                    ["maintainTime"] = m_store.MillisecondsToMaintenance,
                    ["playerInfo"] = session.Player.Info(),
                    ["bagInfo"] = session.Player.Bag(),
                };
            };
            // a stale token on reconnect means the account has logged in again since (and this connection was kicked)
            Connector["connector.entryHandler.reconnectEntry"] = (session, msg) => new JsonObject { ["result"] = Enter(session, msg, RepetitionLogin) };

            Bound("plaza.plazaHandler.riskControl", (player, msg) => new JsonObject
            {
                ["跑马灯"] = true, ["排行榜"] = true, ["服务电话"] = true, ["邮件按钮"] = true,
                ["昵称修改"] = true, ["邮寄道具"] = true, ["公会系统"] = true,
            });
            Bound("gameFrame.getRewardHandler.isXinShou", (player, msg) => new JsonObject { ["result"] = 0 });
            // the real-name check: status 0 and the age once a real name and a valid ID passed it, -1 before
            Bound("gameFrame.playerHandler.queryPreventAddictionInfo", (player, msg) =>
                player.Age > 0 ? new JsonObject { ["status"] = 0, ["age"] = player.Age } : new JsonObject { ["status"] = -1 });
            Bound("gameFrame.playerHandler.preventAddiction", (player, msg) =>
            {
                int age = IdCardAge(Json.Str(msg, "ID"));
                bool passed = Json.Str(msg, "realName").Trim().Length > 0 && age > 0;
                if (passed)
                    player.Age = age;
                return new JsonObject { ["result"] = passed };
            });
            Bound("gameFrame.playerHandler.myAllGun", (player, msg) => new JsonObject { ["status"] = 0, ["data"] = player.AllGuns() });
        }

        /// <summary>The holder's age from an 18-character resident ID (17 digits, then a check digit or X over them,
        /// the birth date at 6..13); 0 when it is not one.</summary>
        static int IdCardAge(string id)
        {
            int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            if (id.Length != 18)
                return 0;
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                if (id[i] < '0' || id[i] > '9')
                    return 0;
                sum += (id[i] - '0') * weights[i];
            }
            System.DateTime birth;
            if (char.ToUpperInvariant(id[17]) != "10X98765432"[sum % 11]
                || !System.DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birth)
                || birth > System.DateTime.Today)
                return 0;
            int age = System.DateTime.Today.Year - birth.Year;
            return birth.AddYears(age) > System.DateTime.Today ? age - 1 : age;
        }

        /// <summary>Checks the signed, encrypted tokenInfo {uid, token, times} against the token of the last HTTP login
        /// and binds the session to the player; a token that is not the last one gives staleToken.</summary>
        int Enter(Session session, JsonObject msg, int staleToken)
        {
            JsonObject tokenInfo = msg["tokenInfo"] as JsonObject;
            string text = Crypto.Open(Json.Str(tokenInfo, "time"), Json.Str(tokenInfo, "sign"), Json.Str(tokenInfo, "data"));
            if (text == null)
                return Failure;
            JsonObject token = Json.Parse(text);
            Account account = m_store.FindByUid(Json.Int(token, "uid"));
            if (account == null)
                return NoAccount;
            if (account.Token.Length == 0 || account.Token != Json.Str(token, "token"))
                return staleToken;
            m_store.Bind(session, account.Uid);
            return Success;
        }
    }
}
