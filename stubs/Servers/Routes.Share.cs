// Stands in for the game's servers: the web pages' permission (UIWebView): getPagePermission answers a fresh token
// for the exchange (pageID 0) and activity (1) pages, which the client puts into the page's address; another page
// gets none. No share succeeds here (no share service), so the share award's route is never asked.
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int ExchangePage = 0, ActivityPage = 1;

        void AddShare()
        {
            Bound("gameFrame.playerHandler.getPagePermission", (player, msg) =>
            {
                int page = Json.Int(msg, "pageID");
                return page == ExchangePage || page == ActivityPage ? new JsonObject { ["permission"] = m_store.NewToken() } : new JsonObject();
            });
        }
    }
}
