// Stands in for the game's servers: the pop (elimination) mini-game (PopGameMgr): its room in the mini-game list
// (entered as the fishing rooms are), sitting down there (sitDownSuccess carries the highest level open), starting
// a level (its fatigue is taken; the answer carries the level's board, refills and goals from the game's tables and
// the level's rank), props dropped off the board, and finishing a level (the best score kept, the next level
// opened, the level's award given). A tool used in a level goes through usePropOnTable as chat's horn does.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int PopKind = 1007, PopRoom = 7001;
        const int PopStarted = 0, PopRefused = 1;
        /// <summary>The rows of a level's rank list.</summary>
        const int PopRankSize = 10;
        /// <summary>What a prop dropped off the board gives: one of the level tools.</summary>
        static readonly int[] s_popDrops = { 4015, 4016, 4017, 4019 };

        readonly List<Player> m_popPlayers = new List<Player>();
        readonly System.Random m_popRandom = new System.Random();

        void AddPop()
        {
            s_rooms[PopKind] = new[] { PopRoom };
            PopRoomRoute("gameFrame.frameHandler.requestSitDown", (session, player, msg) =>
            {
                session.Push("sitDownSuccess", new JsonObject
                {
                    ["roomID"] = PopRoom,
                    ["tableID"] = Json.Int(msg, "tableID"),
                    ["chairID"] = 0,
                    ["sceneID"] = 0,
                    ["upperCheckpointID"] = player.PopMaxLevel,
                });
                return new JsonObject { ["result"] = 0 };
            });
            Bound("gameFrame.eliminationHandler.eliminationStartLevel", StartPopLevel);
            Bound("gameFrame.eliminationHandler.eliminationFinishLevel", FinishPopLevel);
            Bound("gameFrame.eliminationHandler.eliminationDropProps", (session, player, msg) =>
            {
                if (player.PopLevel == 0)
                    return new JsonObject { ["result"] = PopRefused, ["error"] = "TEXT_ENTERROOM_ERROR" };
                int item = s_popDrops[m_popRandom.Next(s_popDrops.Length)];
                player.Add(item, 1);
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = 0, ["items"] = new JsonObject { [item.ToString()] = 1 } };
            });
        }

        /// <summary>Answers a route for the pop room here, and hands any other room on to the route as it was.</summary>
        void PopRoomRoute(string route, System.Func<Session, Player, JsonObject, JsonObject> handler)
        {
            Route other;
            Connector.TryGetValue(route, out other);
            Connector[route] = (session, msg) => session.Player != null && Json.Int(msg, "roomID") == PopRoom ? handler(session, session.Player, msg)
                : other != null ? other(session, msg) : new JsonObject { ["code"] = 500 };
        }

        /// <summary>A level open to the player, paid in fatigue (its Cost in PopGameData): the board as the client's
        /// PopGameDataTemplate.AddInfoToTemplate reads it.</summary>
        JsonObject StartPopLevel(Session session, Player player, JsonObject msg)
        {
            int level = Json.Int(msg, "levelID");
            JsonObject row = Tables.Row("PopGameData", level);
            if (row == null || level > player.PopMaxLevel || !player.Take(Player.FatigueId, Json.Int(row["Cost"].AsObject(), Player.FatigueId.ToString(), 0)))
                return new JsonObject { ["result"] = PopRefused };
            player.PopLevel = level;
            session.Push("onModifyBag", player.Bag());
            session.Push("onModifyPlayers", new JsonObject { ["fatigue"] = player.Count(Player.FatigueId) });

            List<Player> ranked = m_popPlayers.FindAll(p => p.PopBest.ContainsKey(level));
            ranked.Sort((a, b) => b.PopBest[level].CompareTo(a.PopBest[level]));
            JsonArray list = new JsonArray();
            for (int i = 0; i < ranked.Count && i < PopRankSize; i++)
                list.Add(new JsonObject { ["nickName"] = ranked[i].NickName, ["score"] = ranked[i].PopBest[level] });
            int best;
            player.PopBest.TryGetValue(level, out best);
            return new JsonObject
            {
                ["result"] = PopStarted,
                ["checkpointSet"] = Tables.Row("PopGameSetting", Json.Int(row, "checkpointSet")).DeepClone(),
                ["target"] = Tables.Row("PopGameGoal", Json.Int(row, "target")).DeepClone(),
                ["map"] = row["map"].DeepClone(),
                ["colorGroup"] = row["colorGroup"].DeepClone(),
                ["selfRank"] = new JsonObject { ["rank"] = ranked.IndexOf(player) + 1, ["score"] = best },
                ["listRank"] = list,
            };
        }

        /// <summary>The level started, won with a score: the best score kept, the next level opened, the level's
        /// award (PopGameAward by the level's reward) given.</summary>
        JsonObject FinishPopLevel(Session session, Player player, JsonObject msg)
        {
            int level = Json.Int(msg, "levelID");
            if (level != player.PopLevel)
                return new JsonObject { ["result"] = PopRefused };
            player.PopLevel = 0;
            int score = Json.Int(msg, "score", 0), best;
            if (!player.PopBest.TryGetValue(level, out best) || score > best)
                player.PopBest[level] = score;
            if (!m_popPlayers.Contains(player))
                m_popPlayers.Add(player);
            if (level == player.PopMaxLevel && Tables.Row("PopGameData", level + 1) != null)
                player.PopMaxLevel++;

            JsonArray props = new JsonArray();
            JsonObject award = Tables.Get("PopGameAward")[Json.Str(Tables.Row("PopGameData", level), "reward")] as JsonObject;
            for (int i = 0; award != null && i < award["props"].AsArray().Count; i++)
            {
                int id = (int)award["props"][i], num = (int)award["num"][i];
                player.Add(id, num);
                props.Add(new JsonObject { [id.ToString()] = num });
            }
            session.Push("onModifyBag", player.Bag());
            return new JsonObject { ["result"] = 0, ["award"] = new JsonObject { ["propsArray"] = props } };
        }
    }
}
