// Stands in for the game's servers: the GM console's requests that change the player (UIGM, debug builds):
// -additem gives items, -setmoney and -setdiamond set the counts; the bag goes back to the client as onModifyBag.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        void AddStart()
        {
            // {award: {itemId: count}}
            Bound("gameFrame.gmHandler.gainAward", (session, player, msg) =>
            {
                JsonObject award = msg["award"] as JsonObject ?? new JsonObject();
                player.Add(award);
                session.Push("onModifyBag", player.Bag());
                // the one way to get fish cards here, which a rookie mission counts
                foreach (KeyValuePair<string, JsonNode> item in award)
                    Count(session, player, mission => mission.Got(int.Parse(item.Key), long.Parse(item.Value.ToString())));
                return new JsonObject { ["result"] = 0 };
            });
            // {userParam: {money | diamond: count}}; what this stand-in doesn't hold (nuclear, vip_exp) stays as it is
            Bound("gameFrame.gmHandler.setPlayerInfo", (session, player, msg) =>
            {
                JsonObject param = msg["userParam"] as JsonObject ?? new JsonObject();
                if (param.ContainsKey("money"))
                    player.Add(Player.GoldId, long.Parse(Json.Str(param, "money")) - player.Gold);
                if (param.ContainsKey("diamond"))
                    player.Add(Player.DiamondId, long.Parse(Json.Str(param, "diamond")) - player.Diamond);
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = 0 };
            });
        }
    }
}
