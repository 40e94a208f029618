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
                    ["maintainTime"] = 0,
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
            Bound("gameFrame.skillHandler.getSkillInfo", (player, msg) => new JsonObject { ["code"] = 0, ["data"] = new JsonObject() });
            Bound("gameFrame.frameHandler.getTomorrowGiftInfo", (player, msg) => new JsonObject { ["isShow"] = false });
            Bound("plaza.plazaHandler.dealLuckyDraw", (player, msg) => new JsonObject { ["result"] = 0 });
            // the real-name check is sent only with the SDK's data (there is no SDK here): nobody has passed it
            Bound("gameFrame.playerHandler.queryPreventAddictionInfo", (player, msg) => new JsonObject { ["status"] = -1 });
            Bound("gameFrame.playerHandler.myAllGun", (player, msg) => new JsonObject { ["status"] = 0, ["data"] = player.AllGuns() });
            Bound("gameFrame.playerHandler.getRookiePackageID", (player, msg) => new JsonObject { ["id"] = -1 });
            Bound("gameFrame.frameHandler.getMonthCardInfo", (player, msg) => new JsonObject());
            Bound("gameFrame.playerHandler.getAllChargeStatus", (player, msg) => new JsonObject { ["result"] = new JsonObject() });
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
