// Stands in for the game's servers: the props used at a fishing table (usePropOnTable, useMultiProps -> onUseProps to
// the table), the kills' exp and level-ups (onDeleteFish, onModifyPlayers), and the GM console's new fish.
using System;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int PropsShort = -10, SkillKills = 20, RagePerShot = 2, RageHold = 3;
        const double RageChance = 0.1;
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
            // the gun skill: bought (its price from the Skill table), fired (releaseGunSkill), its bullet's hit paid (skillCal)
            Bound("gameFrame.frameHandler.buyGunSkill", (player, msg) =>
            {
                Seat seat = player.Table == null ? null : player.Table.Seats[0];
                JsonObject skill = Tables.Row("Skill", Json.Int(msg, "skillID"));
                if (seat == null || skill == null)
                    return new JsonObject { ["result"] = -1 };
                if (seat.Skill != 0)
                    return new JsonObject { ["result"] = -9, ["info"] = new JsonObject { ["skillID"] = seat.Skill, ["isRelease"] = false } };
                if (!Pay(player, skill["price"] as JsonObject ?? new JsonObject()))
                    return new JsonObject { ["result"] = -8 };
                seat.Skill = Json.Int(msg, "skillID");
                return new JsonObject { ["result"] = 0 };
            });
            Connector["gameFrame.frameHandler.releaseGunSkill"] = (session, msg) => null;
            Connector["gameFrame.frameHandler.skillCal"] = (session, msg) =>
            {
                Seat seat = PlayedSeat(session, msg);
                JsonObject dead = seat == null ? null : session.Player.Table.SkillHit(seat, msg["fishes"] as JsonObject);
                if (dead != null)
                    Killed(session, seat, dead);
                return null;
            };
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
            // the rage skill: the player's shots fill it, its bullets' hits may kill what they touched (and slow or
            // freeze it: onRageSkillFish); the table's own routes answer first
            Route shoot = Connector["gameFrame.frameHandler.gunShoot"], hurt = Connector["gameFrame.frameHandler.hurtFish"];
            Connector["gameFrame.frameHandler.gunShoot"] = (session, msg) =>
            {
                JsonObject answer = shoot(session, msg);
                Rage(session, PlayedSeat(session, msg));
                return answer;
            };
            Connector["gameFrame.frameHandler.hurtFish"] = (session, msg) =>
            {
                Seat hit = PlayedSeat(session, msg);
                if (hit != null)
                    session.Player.Table.HitKing(hit, msg["fishes"] as JsonObject, Json.Int(msg, "gunValue"));
                JsonObject answer = hurt(session, msg);
                RageHit(session, PlayedSeat(session, msg), msg);
                return answer;
            };
            // the fish king: when it comes next (at a table; the hall's answer elsewhere), its room info, its pool claimed
            Route kingTime = Connector["plaza.plazaHandler.requestFishKingTime"];
            Connector["plaza.plazaHandler.requestFishKingTime"] = (session, msg) =>
            {
                Table table = session.Player == null ? null : session.Player.Table;
                if (table == null)
                    return kingTime(session, msg);
                int seconds = table.KingId != 0 ? -1 : (int)Math.Ceiling((table.KingAt - DateTime.UtcNow).TotalSeconds);
                return new JsonObject { ["howLong"] = seconds, ["fishType"] = new JsonArray(table.KingType) };
            };
            Bound("plaza.plazaHandler.requestFishKingRoomInfo", (player, msg) =>
                player.Table == null ? new JsonObject { ["remainTime"] = -1 } : player.Table.KingInfo(Json.Int(msg, "fishType"), DateTime.UtcNow));
            Bound("gameFrame.getRewardHandler.getBonusAward", (session, player, msg) =>
            {
                if (player.Table != null)
                    player.Table.Settle(DateTime.UtcNow);
                if (player.KingAward <= 0)
                    return new JsonObject { ["code"] = 2 };
                JsonObject award = new JsonObject { ["award"] = new JsonObject { [Player.GoldId.ToString()] = player.KingAward } };
                if (Json.Str(msg, "isGetReward") != "true")
                    return new JsonObject { ["code"] = 1, ["data"] = award };
                player.Add(Player.GoldId, player.KingAward);
                player.KingAward = 0;
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["code"] = 0, ["data"] = award };
            });
            // the GM console's new fish king: it comes at once
            Bound("gameFrame.gmHandler.startFishKingSystem", (player, msg) =>
            {
                if (player.Table != null)
                {
                    player.Table.KingAt = DateTime.UtcNow;
                    player.Table.KingStay = m_store.KingSeconds;
                }
                return new JsonObject { ["result"] = player.Table != null ? 0 : -1 };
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
            if (!target)
                Count(session, player, mission => mission.Used(itemId, count));
            return new JsonObject { ["result"] = 0 };
        }

        /// <summary>A shot of the session's player raises its rage energy; full, the rage skill starts: both pushed
        /// (onNotifyRageSkill: skillTime the ms it lasts, -1 while it fills).</summary>
        void Rage(Session session, Seat seat)
        {
            Player player = seat == null ? null : seat.Player;
            JsonObject row = player == null ? null : player.RageRow();
            DateTime now = DateTime.UtcNow;
            if (row == null || now < player.RageUntil)
                return;
            player.RageEnergy += RagePerShot;
            int time = -1;
            if (player.RageEnergy >= Json.Int(row, "energy"))
            {
                player.RageEnergy = 0;
                time = Json.Int(row, "skillLastTime") * 1000;
                player.RageUntil = now.AddMilliseconds(time);
            }
            session.Push("onNotifyRageSkill", new JsonObject
            {
                ["chairID"] = seat.Chair,
                ["skillID"] = player.RageSkill * 1000 + player.RageLevels[player.RageSkill],
                ["skillTime"] = time,
                ["skillValue"] = player.RageEnergy,
            }, true);
        }

        /// <summary>A rage bullet's hit while the player's rage lasts: the fish it touched (rageFishes) die at the skill's
        /// chance; a slowing or freezing skill holds the others for a while (onRageSkillFish).</summary>
        void RageHit(Session session, Seat seat, JsonObject msg)
        {
            Player player = seat == null ? null : seat.Player;
            JsonObject row = player == null ? null : player.RageRow();
            JsonObject fishes = msg["rageFishes"] as JsonObject;
            if (row == null || Json.Int(msg, "rageSkillId") <= 0 || DateTime.UtcNow >= player.RageUntil || fishes == null)
                return;
            string chance = Json.Str(row, "Probabilty");
            JsonObject dead = session.Player.Table.RageHit(seat, fishes, chance.Length > 0 ? double.Parse(chance) : RageChance);
            if (dead != null)
                Killed(session, seat, dead);
            if (player.RageSkill != 201 && fishes.Count > 1)
            {
                JsonObject held = new JsonObject();
                foreach (System.Collections.Generic.KeyValuePair<string, JsonNode> fish in fishes)
                    held[fish.Key] = RageHold;
                session.Push("onRageSkillFish", new JsonObject { ["fishIDs"] = held, ["skillType"] = player.RageSkill * 1000, ["skillID"] = Json.Int(msg, "rageSkillId"), ["fishID"] = int.Parse(System.Linq.Enumerable.First(fishes).Key) });
            }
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

        /// <summary>A hit's kills, to the client: the session's own player earns their exp, and a level-up follows the kill
        /// that brought it (the client adds a kill's award to its own seat, which paid the shots still on their way).</summary>
        void Killed(Session session, Seat seat, JsonObject kill)
        {
            JsonObject levelUp = null;
            if (seat.Player != null)
            {
                // every 20th kill activates the player's gun skill, when it holds none
                int skill = seat.Player.Guns[seat.Player.EquippedGun].SkillId;
                if (!kill.ContainsKey("skillGold") && ++seat.Kills >= SkillKills && seat.Skill == 0 && Tables.Row("Skill", skill) != null)
                {
                    seat.Kills = 0;
                    seat.Skill = skill;
                    kill["skillID"] = skill;
                    kill["skillValue"] = Json.Int(Tables.Row("Skill", skill), "skillBet");
                }
                long won = 0;
                foreach (JsonNode fish in kill["FishList"].AsArray())
                    won += Json.Int(fish.AsObject(), "award");
                levelUp = seat.Player.Earn(won, DateTime.UtcNow) ? seat.Player.Info() : null;
                kill["exp"] = seat.Player.Exp;
                kill[seat.PlaysChips ? "token" : "gold"] = seat.Gold;
            }
            session.Push("onDeleteFish", kill, true);
            // a seat playing chips is told no gold: the client would take the bag's gold for its chips
            if (levelUp != null && seat.PlaysChips)
                levelUp.Remove("gold");
            if (levelUp != null)
                session.Push("onModifyPlayers", levelUp);
        }
    }
}
