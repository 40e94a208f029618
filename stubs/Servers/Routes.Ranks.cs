// Stands in for the game's servers: the leaderboards (plaza.plazaHandler.requestRank {reqID}) with the board's
// list, the player's own rank, the prize pool and the round's remaining time, last round's champion and pool,
// and the player's shares of last round's pools; and the rank group the player is in (getGroundInfo).
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        void AddRanks()
        {
            // one rank group here: the beginners' ground
            Bound("plaza.plazaHandler.getGroundInfo", (player, msg) => new JsonObject { ["name"] = "新手渔场", ["id"] = "1" });
            Bound("plaza.plazaHandler.requestRank", (player, msg) =>
            {
                int board = Json.Int(msg, "reqID");
                if (!Store.Boards.ContainsKey(board))
                    return new JsonObject { ["result"] = false };
                int remain = m_store.RemainSeconds();
                var ranked = m_store.Ranked(board);
                JsonArray shares = new JsonArray(player.LastRankAwards.Select(a => a.DeepClone()).ToArray());
                return new JsonObject
                {
                    ["result"] = true,
                    ["message"] = new JsonObject
                    {
                        ["rankList"] = new JsonArray(ranked.Take(50).Select(p => (JsonNode)m_store.RankEntry(p, board)).ToArray()),
                        ["selfRank"] = new JsonObject { ["rank"] = ranked.Contains(player) ? ranked.IndexOf(player) + 1 : -1, ["value"] = m_store.RankValue(player, board) },
                        ["remainTime"] = remain,
                        ["awardPoolValue"] = m_store.Pool(board),
                        ["lastWeekPoolValue"] = m_store.LastPool(board),
                        ["lastWeekDetails"] = new JsonObject { ["1"] = m_store.Champion(board) },
                        ["lastWeekRank"] = m_store.Champion(board),
                        ["getAwardStatus"] = shares.Count > 0 ? 0 : 1,
                        ["selfLastWeekRank"] = shares,
                    },
                };
            });
        }
    }
}
