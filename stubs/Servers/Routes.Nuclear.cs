// Stands in for the game's servers: the nuclear weapons (NuclearWarMgr, MatchRoomMgr.NuclearCompose). The nuclear war
// room (1070) is a fishing table whose player fires nuclear energy and whose kills pay it (the other seats play gold);
// converting a nuclear bomb to energy and back (hSwitchNuclear), composing bombs from fragments (hComposeNuclear) and
// the limited-time exchange of full-screen bombs for a nuclear bomb (propChanger). Energy goes to the client as onModifyPlayers, items as onModifyBag.
using System;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        public const int NuclearWarRoom = 1070;
        const int ConvertToEnergy = 1, ConvertToBomb = 2;
        const int ExchangeLacking = -1;

        void AddNuclear()
        {
            // at the nuclear war room the player's own seat pays its shots and takes its kills in energy, at the
            // nuclear match in bullets and score
            Route shoot = Connector["gameFrame.frameHandler.gunShoot"];
            Connector["gameFrame.frameHandler.gunShoot"] = (session, msg) =>
            {
                Seat seat = NuclearSeat(session, msg);
                if (seat == null)
                    return shoot(session, msg);
                if (session.Player.Table.RoomId == NuclearMatchRoom)
                {
                    RaceShot(seat, msg);
                    return null;
                }
                long bet = Json.Int(msg, "gunValue", 0);
                if (bet > 0 && seat.Player.Nuclear >= bet)
                {
                    seat.Player.Nuclear -= bet;
                    seat.Bullets[Json.Int(msg, "gunID")] = (int)bet;
                }
                return null;
            };
            Route hurt = Connector["gameFrame.frameHandler.hurtFish"];
            Connector["gameFrame.frameHandler.hurtFish"] = (session, msg) =>
            {
                Seat seat = NuclearSeat(session, msg);
                if (seat == null)
                    return hurt(session, msg);
                long gold = seat.Gold;
                JsonObject dead = session.Player.Table.Hit(seat, Json.Int(msg, "gunID"), msg["fishes"] as JsonObject);
                if (dead != null)
                {
                    Player player = seat.Player;
                    dead.Remove("gold");
                    if (player.Table.RoomId == NuclearMatchRoom)
                    {
                        player.RaceScore += seat.Gold - gold;
                        dead["score"] = player.RaceScore;
                        dead["token"] = player.RaceBullets;
                    }
                    else
                    {
                        player.Nuclear += seat.Gold - gold;
                        dead["nuclear"] = player.Nuclear;
                    }
                    seat.Gold = gold;
                    session.Push("onDeleteFish", dead, true);
                    Caught(session, session.Player, dead["FishList"].AsArray());
                }
                return null;
            };

            // {type: 1 a bomb to energy, 2 energy to a bomb, amount}
            Bound("gameFrame.playerHandler.hSwitchNuclear", (session, player, msg) =>
            {
                int amount = Math.Max(1, Json.Int(msg, "amount", 1));
                int type = Json.Int(msg, "type");
                if (type == ConvertToEnergy && player.Count(Player.NuclearBombId) >= amount)
                {
                    player.Add(Player.NuclearBombId, -amount);
                    player.Nuclear += amount * Player.EnergyPerBomb;
                }
                else if (type == ConvertToBomb && player.Nuclear >= amount * Player.EnergyPerBomb)
                {
                    player.Nuclear -= amount * Player.EnergyPerBomb;
                    player.Add(Player.NuclearBombId, amount);
                }
                else
                    return new JsonObject { ["result"] = 1 };
                m_store.PushBag(player);
                session.Push("onModifyPlayers", new JsonObject { ["nuclear"] = player.Nuclear });
                return new JsonObject { ["result"] = 0 };
            });

            // {amount}: ten fragments a bomb
            Bound("gameFrame.playerHandler.hComposeNuclear", (player, msg) =>
            {
                int amount = Json.Int(msg, "amount", 0);
                JsonObject cost = new JsonObject { [Player.NuclearChipId.ToString()] = amount * Player.ChipsPerBomb };
                if (amount <= 0 || !Pay(player, cost))
                    return new JsonObject { ["result"] = 1 };
                player.Add(Player.NuclearBombId, amount);
                m_store.PushBag(player);
                return new JsonObject { ["result"] = 0 };
            });

            // {} the exchange and the player's counts; {method: 1} exchanges once
            Bound("plaza.plazaHandler.propChanger", (player, msg) =>
            {
                if (Json.Int(msg, "method", 0) != 1)
                {
                    JsonObject data = ExchangeCounts(player);
                    data["rawItem"] = new JsonObject { [Player.FullScreenBombId.ToString()] = Player.BombsPerExchange };
                    data["outItem"] = new JsonObject { [Player.NuclearBombId.ToString()] = 1 };
                    data["otherItem"] = new JsonObject { [Player.NuclearChipId.ToString()] = Player.ChipsPerBomb };
                    data["beginTime"] = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd HH:mm:ss");
                    data["endTime"] = DateTime.Today.AddDays(4).ToString("yyyy-MM-dd HH:mm:ss");
                    return new JsonObject { ["code"] = 0, ["data"] = data };
                }
                if (!Pay(player, new JsonObject { [Player.FullScreenBombId.ToString()] = Player.BombsPerExchange }))
                    return new JsonObject { ["code"] = ExchangeLacking };
                JsonObject award = new JsonObject { [Player.NuclearBombId.ToString()] = 1 };
                player.Add(award);
                m_store.PushBag(player);
                JsonObject result = ExchangeCounts(player);
                result["award"] = award;
                return new JsonObject { ["code"] = 0, ["data"] = result };
            });
        }

        /// <summary>The player's own seat at the nuclear war room or match, for a shot or hit of it; else null.</summary>
        static Seat NuclearSeat(Session session, JsonObject msg)
        {
            Table table = session.Player == null ? null : session.Player.Table;
            Seat seat = table == null || (table.RoomId != NuclearWarRoom && table.RoomId != NuclearMatchRoom) ? null : table.Seat(Json.Int(msg, "chairID"));
            return seat != null && seat.Player == session.Player ? seat : null;
        }

        static JsonObject ExchangeCounts(Player player)
        {
            return new JsonObject
            {
                ["currentRawItem"] = new JsonObject { ["itemId"] = Player.FullScreenBombId, ["num"] = player.Count(Player.FullScreenBombId) },
                ["currentOutItem"] = new JsonObject { ["itemId"] = Player.NuclearBombId, ["num"] = player.Count(Player.NuclearBombId) },
            };
        }
    }
}
