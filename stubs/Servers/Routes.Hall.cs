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
        };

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
                        list.Add(new JsonObject { ["id"] = id, ["gameKind"] = kind });
                }
                return new JsonObject { ["infoArray"] = list };
            });
            Bound("gameFrame.frameHandler.leaveServer", (player, msg) => new JsonObject { ["result"] = 0 });
        }
    }
}
