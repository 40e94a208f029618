// Stands in for the game's servers: the requests of the hall (UIMainScene, the room kinds and room lists).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>The rooms the stand-in runs, by game kind, in the order the client lists them (ids of its room table).</summary>
        static readonly Dictionary<int, int[]> s_rooms = new Dictionary<int, int[]>
        {
            [1003] = new[] { 1010, 1020, 1030 },
            [1006] = new[] { 1080 },
            [1007] = new[] { 1090 },
            [1013] = new[] { 1050 },
            [1014] = new[] { 1060 },
            [1015] = new[] { 1070 },
            [BossFight.BossKind] = new[] { 2001, 2002 },
        };

        /// <summary>The gift codes the stand-in hands out (code -> gold), each once a player; packageCode's results.</summary>
        static readonly Dictionary<string, long> s_giftCodes = new Dictionary<string, long> { ["FISH2024"] = 5000 };
        const int CodeRedeemed = 0, NoSuchCode = 1, CodeUsed = 2;

        void AddHall()
        {
            Bound("plaza.plazaHandler.requestFishKingTime", (player, msg) => new JsonObject { ["howLong"] = -1, ["fishType"] = new JsonArray() });
            Bound("gameFrame.frameHandler.getRoomList", (player, msg) =>
            {
                int kind = Json.Int(msg, "kindID");
                JsonArray list = new JsonArray();
                int[] rooms;
                if (s_rooms.TryGetValue(kind, out rooms))
                {
                    foreach (int id in rooms)
                    {
                        JsonObject room = new JsonObject { ["id"] = id, ["gameKind"] = kind };
                        if (kind == BossFight.BossKind)
                            room["specialPro"] = BossRoomStatus(player, id);
                        list.Add(room);
                    }
                }
                MatchRooms(player, kind, list);
                return new JsonObject { ["infoArray"] = list };
            });
            Bound("gameFrame.frameHandler.leaveServer", (player, msg) => new JsonObject { ["result"] = 0 });
            Connector["gameFrame.playerHandler.packageCode"] = (session, msg) =>
            {
                Player player = session.Player;
                string code = Json.Str(msg, "code").Trim().ToUpperInvariant();
                long gold;
                if (player == null || !s_giftCodes.TryGetValue(code, out gold))
                    return new JsonObject { ["result"] = NoSuchCode };
                if (!player.RedeemedCodes.Add(code))
                    return new JsonObject { ["result"] = CodeUsed };
                player.Gold += gold;
                session.Push("onChangeGold", new JsonObject { ["gold"] = player.Gold });
                return new JsonObject { ["result"] = CodeRedeemed };
            };
            // feedback goes to the stand-in's log
            Bound("gameFrame.playerHandler.commitBug", (player, msg) =>
            {
                System.Console.WriteLine("feedback from " + player.Uid + ": " + Json.Str(msg, "content"));
                return new JsonObject { ["result"] = 0 };
            });
        }
    }
}
