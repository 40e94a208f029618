// Stands in for the game's servers: the requests the hall's first screen sends (UIMainScene).
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        void AddHall()
        {
            Bound("plaza.plazaHandler.requestFishKingTime", (player, msg) => new JsonObject { ["howLong"] = -1, ["fishType"] = new JsonArray() });
        }
    }
}
