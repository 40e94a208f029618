// Stands in for the game's servers: the regular fishing rooms (NetMgr): entering a room of the hall's room list and sitting
// down (answered, then pushed: sitDownSuccess, onAdminRobot; after a reconnect, entryRoom -1 and back at the table the
// player sits at), shots (gunShoot -> otherGunShoot for seats the client
// does not play itself), hits (hurtFish -> onDeleteFish) and leaving. Once a player sits, the table's timer ticks
// four times a second: it lets a fish in (onAddFish) while the sea has room, and every two seconds fires the other
// player's shot; at a regular room's table it brings the tide when its time comes (onClearFish; the GM console's
// -setfishgroup N, clearScreen, brings formation N at once).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>The regular rooms' game kind (s_rooms), whose tables have tides.</summary>
        const int RegularKind = 1003;

        void AddFishing()
        {
            Bound("gameFrame.frameHandler.entryRoom", (player, msg) =>
            {
                int roomId = Json.Int(msg, "roomID");
                // a reconnect asks for the room the player sits in (-1): back to its table
                Table table = roomId == -1 ? player.Table : null;
                if (table != null)
                    roomId = table.RoomId;
                JsonObject entered = EnterMatch(player, roomId);
                foreach (KeyValuePair<int, int[]> kind in s_rooms)
                {
                    if (entered == null && Array.IndexOf(kind.Value, roomId) >= 0)
                        entered = new JsonObject { ["result"] = 0, ["kindID"] = kind.Key, ["roomID"] = roomId, ["chairID"] = 0 };
                }
                if (entered != null && table != null)
                    entered["tableID"] = table.TableId;
                return entered ?? new JsonObject { ["result"] = -7 };
            });
            Connector["gameFrame.frameHandler.requestSitDown"] = (session, msg) =>
            {
                if (session.Player == null)
                    return new JsonObject { ["code"] = 500 };
                // the table the player sits at, as it stands, when asked for by its id (a reconnect); else a new one
                Table table = session.Player.Table;
                if (table != null && table.TableId == Json.Int(msg, "tableID"))
                    table.Timer.Dispose();
                else
                {
                    Leave(session.Player);
                    table = new Table(Json.Int(msg, "roomID"), session.Player);
                    session.Player.Table = table;
                    StartMatch(session, table);
                }
                session.Push("sitDownSuccess", new JsonObject
                {
                    ["roomID"] = table.RoomId,
                    ["tableID"] = table.TableId,
                    ["chairID"] = 0,
                    ["sceneID"] = 0,
                    ["list"] = table.SeatList(),
                });
                session.Push("onAdminRobot", new JsonObject { ["robotChairIDs"] = new JsonArray(1) });
                table.Timer = new Timer(state => Tick(session, table), null, 250, 250);
                return new JsonObject { ["result"] = 0 };
            };
            Connector["gameFrame.frameHandler.gunShoot"] = (session, msg) =>
            {
                Seat seat = PlayedSeat(session, msg);
                if (seat != null && session.Player.Table.Shoot(seat, Json.Int(msg, "gunID"), Json.Int(msg, "gunValue")) && seat.Player == null)
                {
                    msg["gold"] = seat.Gold;
                    session.Push("otherGunShoot", msg, true);
                }
                return null;
            };
            Connector["gameFrame.frameHandler.hurtFish"] = (session, msg) =>
            {
                Seat seat = PlayedSeat(session, msg);
                if (seat != null && HitBoss(session, seat, msg))
                    return null;
                JsonObject dead = seat == null ? null : session.Player.Table.Hit(seat, Json.Int(msg, "gunID"), msg["fishes"] as JsonObject, msg["bombFishes"] as JsonObject);
                if (dead != null)
                    Killed(session, seat, MatchKill(session, seat, dead));
                if (dead != null && seat.Player == session.Player)
                    Caught(session, session.Player, dead["FishList"].AsArray());
                return null;
            };
            Bound("gameFrame.gmHandler.clearScreen", (player, msg) =>
            {
                if (player.Table != null)
                {
                    player.Table.TideAt = DateTime.UtcNow;
                    player.Table.TideFormation = Json.Int(msg, "fishArrayID", 0);
                }
                return new JsonObject { ["result"] = player.Table != null ? 0 : -1 };
            });
            Bound("gameFrame.frameHandler.leaveRoom", (player, msg) =>
            {
                Leave(player);
                return new JsonObject { ["result"] = 0 };
            });
        }

        /// <summary>The seat a shot or hit is for, when the session plays it: its own, or a robot's.</summary>
        static Seat PlayedSeat(Session session, JsonObject msg)
        {
            Table table = session.Player == null ? null : session.Player.Table;
            Seat seat = table == null ? null : table.Seat(Json.Int(msg, "chairID"));
            return seat != null && (seat.Player == session.Player || seat.Robot) ? seat : null;
        }

        static void Leave(Player player)
        {
            if (player.Table != null)
            {
                player.Table.Timer.Dispose();
                KeepChips(player);
                player.Table = null;
            }
        }

        void Tick(Session session, Table table)
        {
            lock (m_store.Lock)
            {
                if (session.Closed || session.Player == null || session.Player.Table != table)
                {
                    table.Timer.Dispose();
                    return;
                }
                JsonObject tide = Array.IndexOf(s_rooms[RegularKind], table.RoomId) >= 0 ? table.Tide(DateTime.UtcNow) : null;
                if (tide != null)
                    session.Push("onClearFish", tide);
                JsonObject fish = table.Spawn(DateTime.UtcNow);
                if (fish != null)
                    session.Push("onAddFish", fish, true);
                JsonObject shot = ++table.Ticks % 8 == 0 ? table.OtherShot() : null;
                if (shot != null)
                    session.Push("otherGunShoot", shot, true);
                TickBoss(session, table);
                TickMatch(session, table);
                TickRace(session, table);
            }
        }
    }
}
