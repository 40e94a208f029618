// Stands in for the game's servers: the props used at a fishing table (usePropOnTable, useMultiProps -> onUseProps to
// the table), the kills' exp and level-ups (onDeleteFish, onModifyPlayers), and the GM console's new fish.
using System;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int PropsShort = -10;
        /// <summary>The props used at a fishing table: double exp, lock, energy, freeze, full-screen bomb, torpedo, nuclear bomb.</summary>
        static readonly int[] s_tableProps = { 4001, 4011, 4012, 4013, 4014, 4020, 4021 };

        void AddProps()
        {
            // {itemID, num, data}: num 0 uses a table's prop; for the lock-fish prop, num 1 names its target (data.fishID).
            // Other items (the chat's horn) go on to the route as chat made it.
            Route other = Connector["gameFrame.playerHandler.usePropOnTable"];
            Connector["gameFrame.playerHandler.usePropOnTable"] = (session, msg) =>
                Array.IndexOf(s_tableProps, Json.Int(msg, "itemID")) < 0 ? other(session, msg)
                    : UseProps(session, Json.Int(msg, "itemID"), 1, Json.Int(msg, "num") == 1, msg["data"] as JsonObject);
            Connector["gameFrame.playerHandler.useMultiProps"] = (session, msg) =>
                UseProps(session, Json.Int(msg, "itemID"), Math.Max(1, Json.Int(msg, "num")), false, null);
            // the crab's roulette: type 1 deals it, type 2 pays where it stopped (the item times the multiplier)
            Bound("gameFrame.frameHandler.dealLateAction", (player, msg) =>
            {
                JsonObject wheel = player.Precious;
                if (Json.Int(msg, "actionId") != 1001 || wheel == null)
                    return new JsonObject { ["code"] = 1 };
                if (Json.Int(msg, "type") == 2)
                {
                    JsonObject item = wheel["items"][Json.Int(wheel, "itemIndex")].AsObject();
                    int rate = Json.Int(wheel["beilvs"][Json.Int(wheel, "beilvIndex")].AsObject(), "value");
                    foreach (System.Collections.Generic.KeyValuePair<string, JsonNode> won in item)
                        player.Add(int.Parse(won.Key), long.Parse(won.Value.ToString()) * rate);
                    player.Precious = null;
                    m_store.PushBag(player);
                }
                return new JsonObject { ["code"] = 0, ["actionId"] = 1001, ["info"] = wheel.DeepClone() };
            });
            Bound("gameFrame.gmHandler.callFishByType", (session, player, msg) =>
            {
                JsonObject fish = player.Table == null ? null : player.Table.Call(Json.Int(msg, "fishType"), DateTime.UtcNow);
                if (fish != null)
                    session.Push("onAddFish", fish, true);
                return new JsonObject { ["result"] = fish != null ? 0 : -1 };
            });
        }

        JsonObject UseProps(Session session, int itemId, int count, bool target, JsonObject data)
        {
            Player player = session.Player;
            Table table = player == null ? null : player.Table;
            if (table == null)
                return new JsonObject { ["result"] = -40 };
            JsonObject use = new JsonObject { ["chairID"] = 0, ["itemID"] = itemId, ["status"] = target ? 1 : 0, ["data"] = data == null ? new JsonObject() : data.DeepClone() };
            if (!target)
            {
                if (player.Count(itemId) < count)
                    return new JsonObject { ["result"] = PropsShort };
                player.Add(itemId, -count);
                m_store.PushBag(player);
            }
            DateTime now = DateTime.UtcNow;
            double effect = Json.Int(Tables.Row("item", itemId) ?? new JsonObject(), "effectTime", 0);
            if (itemId == 4013)
                table.Freeze(effect, now);
            else if (itemId == 4001)
                player.DoubleExpUntil = now.AddSeconds(effect);
            else if (itemId == 4014 || itemId == 4020 || itemId == 4021)
            {
                Seat seat = table.Seats[0];
                long won = table.Bomb(seat, itemId, count, new JsonArray());
                use["gold"] = player.Gold;
                use["data"] = new JsonObject { ["gold"] = won, ["exp"] = Gained(session, player, won, now), ["bet"] = seat.Bet };
            }
            session.Push("onUseProps", use);
            return new JsonObject { ["result"] = 0 };
        }

        /// <summary>The exp of the gold a kill won, for the session's own player: pushes the new level when it went up.
        /// Answers the exp gained.</summary>
        long Gained(Session session, Player player, long won, DateTime now)
        {
            long before = player.Exp;
            int level = player.Level;
            if (player.Earn(won, now))
                session.Push("onModifyPlayers", player.Info());
            return player.Level == level ? player.Exp - before : 0;
        }

        /// <summary>A hit's kills, to the client: the session's own player earns their exp.</summary>
        void Killed(Session session, Seat seat, JsonObject kill)
        {
            if (seat.Player != null)
            {
                long won = 0;
                foreach (JsonNode fish in kill["FishList"].AsArray())
                    won += Json.Int(fish.AsObject(), "award");
                Gained(session, seat.Player, won, DateTime.UtcNow);
                kill["exp"] = seat.Player.Exp;
                kill[seat.PlaysChips ? "token" : "gold"] = seat.Gold;
            }
            session.Push("onDeleteFish", kill, true);
        }
    }
}
