// Stands in for the game's servers: the web pages' permission (UIWebView): getPagePermission answers a fresh token
// for the exchange (pageID 0) and activity (1) pages, which the client puts into the page's address; another page
// gets none. A share's award (share): the share table's card of the platform pays its shareAward into the bag, at
// most count times a device within time seconds (-2 past that); a platform with no card is refused (-1).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int ExchangePage = 0, ActivityPage = 1;
        const int Shared = 0, NoShareCard = -1, DeviceShared = -2;

        /// <summary>When each device's shares of each card were paid (device and card id -> times).</summary>
        readonly Dictionary<string, List<DateTime>> m_shares = new Dictionary<string, List<DateTime>>();

        void AddShare()
        {
            Bound("gameFrame.playerHandler.getPagePermission", (player, msg) =>
            {
                int page = Json.Int(msg, "pageID");
                return page == ExchangePage || page == ActivityPage ? new JsonObject { ["permission"] = m_store.NewToken() } : new JsonObject();
            });
            Bound("gameFrame.missionHandler.share", Share);
        }

        JsonObject Share(Session session, Player player, JsonObject msg)
        {
            foreach (KeyValuePair<string, JsonNode> card in Tables.Get("share"))
            {
                JsonObject row = card.Value.AsObject();
                if (Json.Int(row, "platformType") != Json.Int(msg, "platformType"))
                    continue;
                List<DateTime> times;
                string key = Json.Str(msg, "deviceID") + "/" + card.Key;
                if (!m_shares.TryGetValue(key, out times))
                    m_shares[key] = times = new List<DateTime>();
                times.RemoveAll(t => t <= DateTime.Now.AddSeconds(-Json.Int(row, "time")));
                if (times.Count >= Json.Int(row, "count"))
                    return new JsonObject { ["result"] = DeviceShared };
                times.Add(DateTime.Now);
                player.Add(row["shareAward"].AsObject());
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = Shared };
            }
            return new JsonObject { ["result"] = NoShareCard };
        }
    }
}
