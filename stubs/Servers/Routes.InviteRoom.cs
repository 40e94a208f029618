// Stands in for the game's servers: the invite rooms (InviteRoomMgr): the player's own table (findInviteTableByUid),
// creating one with a voucher (createInviteTable), finding one by its code (verifyInviteCode), sitting at it through
// the regular routes (entryRoom, then requestSitDown with its tableID: sitDownSuccess to the one who sits,
// onNewPlayerCome to the others), its shots and kills seen by everyone at it (otherGunShoot, onDeleteFish with the
// table's fish score), leaving (onUserLeaveRoom), the players' ranking (requestInviteRankData), the owner putting a
// player out (kickPlayer: onQuitGame type 2 to that player) and inviting the guild (hInviteMessage, a guild message).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int InviteCreated = 0, InviteNoVoucher = 1, InviteWrongCode = -40, InviteFull = 40;
        const int KickedByOwner = 2;

        void AddInviteRoom()
        {
            Bound("plaza.plazaHandler.findInviteTableByUid", (player, msg) =>
            {
                InviteTable invite = m_store.InviteTableOf(player);
                JsonArray tables = new JsonArray();
                if (invite != null)
                    tables.Add(new JsonObject { ["code"] = invite.Code, ["rtime"] = MillisecondsLeft(invite) });
                return new JsonObject { ["result"] = 0, ["tables"] = tables };
            });
            Bound("plaza.plazaHandler.createInviteTable", (player, msg) =>
            {
                if (m_store.InviteTableOf(player) != null || !player.Take(InviteTable.VoucherId, 1))
                    return new JsonObject { ["result"] = InviteNoVoucher };
                InviteTable invite = m_store.NewInviteTable(player);
                return new JsonObject { ["result"] = InviteCreated, ["code"] = invite.Code, ["expire"] = MillisecondsLeft(invite), ["props"] = player.Bag() };
            });
            Bound("plaza.plazaHandler.verifyInviteCode", (player, msg) =>
            {
                InviteTable invite = m_store.FindInviteTable(Json.Str(msg, "code"));
                if (invite == null)
                    return new JsonObject { ["result"] = InviteWrongCode };
                if (invite.FreeChair(player) < 0)
                    return new JsonObject { ["result"] = InviteFull };
                return new JsonObject
                {
                    ["result"] = 0,
                    ["data"] = new JsonObject { ["tableID"] = invite.Table.TableId, ["name"] = invite.Owner.NickName, ["rtime"] = MillisecondsLeft(invite) },
                };
            });

            Route sitDown = Connector["gameFrame.frameHandler.requestSitDown"];
            Connector["gameFrame.frameHandler.requestSitDown"] = (session, msg) =>
            {
                if (session.Player == null)
                    return sitDown(session, msg);
                LeaveInvite(session.Player);
                if (Json.Int(msg, "roomID") != InviteTable.RoomId)
                    return sitDown(session, msg);
                InviteTable invite = m_store.FindInviteTable(Json.Int(msg, "tableID"));
                int chair = invite == null ? -1 : invite.FreeChair(session.Player);
                if (chair < 0 || invite.Sessions[chair] != null)
                    return new JsonObject { ["result"] = InviteFull };
                Leave(session.Player);
                SitInvite(session, invite, chair);
                return new JsonObject { ["result"] = 0 };
            };
            Route leave = Connector["gameFrame.frameHandler.leaveRoom"];
            Connector["gameFrame.frameHandler.leaveRoom"] = (session, msg) =>
            {
                if (session.Player != null)
                    LeaveInvite(session.Player);
                return leave(session, msg);
            };

            // shots and kills at an invite table: everyone there sees them
            Route shoot = Connector["gameFrame.frameHandler.gunShoot"];
            Connector["gameFrame.frameHandler.gunShoot"] = (session, msg) =>
            {
                InviteTable invite = InviteOf(session);
                Seat seat = invite == null ? null : PlayedSeat(session, msg);
                if (seat == null)
                    return shoot(session, msg);
                if (invite.Table.Shoot(seat, Json.Int(msg, "gunID"), Json.Int(msg, "gunValue")))
                {
                    msg["gold"] = seat.Gold;
                    PushInvite(invite, "otherGunShoot", msg, session);
                }
                return null;
            };
            Route hurt = Connector["gameFrame.frameHandler.hurtFish"];
            Connector["gameFrame.frameHandler.hurtFish"] = (session, msg) =>
            {
                InviteTable invite = InviteOf(session);
                Seat seat = invite == null ? null : PlayedSeat(session, msg);
                if (seat == null)
                    return hurt(session, msg);
                JsonObject dead = invite.Table.Hit(seat, Json.Int(msg, "gunID"), msg["fishes"] as JsonObject);
                if (dead != null)
                {
                    long won;
                    invite.Scores.TryGetValue(seat.Player.Uid, out won);
                    invite.Scores[seat.Player.Uid] = won + dead["FishList"].AsArray().Sum(f => (long)Json.Int(f.AsObject(), "award", 0));
                    dead["totalFishScore"] = invite.TotalFishScore;
                    PushInvite(invite, "onDeleteFish", dead, null);
                    Caught(session, session.Player, dead["FishList"].AsArray());
                }
                return null;
            };

            // the players who won from fish here, best first
            Bound("gameFrame.frameHandler.requestInviteRankData", (player, msg) =>
            {
                InviteTable invite = m_store.FindInviteTable(Json.Int(msg, "tableID"));
                if (invite == null)
                    return new JsonObject { ["result"] = 1 };
                JsonArray data = new JsonArray();
                foreach (KeyValuePair<int, long> score in invite.Scores.OrderByDescending(s => s.Value))
                    data.Add(new JsonObject { ["uid"] = score.Key, ["nickName"] = m_store.GetPlayer(score.Key).NickName, ["score"] = score.Value });
                return new JsonObject { ["result"] = 0, ["data"] = data };
            });

            // {roomID, tableID, chairID}: only the owner at chair 0 puts a guest out
            Bound("gameFrame.playerHandler.kickPlayer", (session, player, msg) =>
            {
                InviteTable invite = InviteOf(session);
                int chair = Json.Int(msg, "chairID");
                if (invite == null || invite.Owner != player || invite.Sessions[0] != session || chair <= 0 || chair >= invite.Sessions.Length || invite.Sessions[chair] == null)
                    return new JsonObject { ["result"] = 1 };
                Session kicked = invite.Sessions[chair];
                LeaveInvite(kicked.Player);
                kicked.Push("onQuitGame", new JsonObject { ["type"] = KickedByOwner });
                return new JsonObject { ["result"] = 0 };
            });

            // {gid, token}: the invite goes to the guild's feed, which its members tap to join
            InGuildRoute("hInviteMessage", (player, guild, msg) =>
            {
                JsonObject param = player.Member(guild);
                param["achievementID"] = player.Title;
                param["token"] = Json.Str(msg, "token");
                m_store.GuildMessage(guild, 2, "我开了贵宾房，快来一起捕鱼吧！", param);
                return Result(0);
            });
        }

        static long MillisecondsLeft(InviteTable invite)
        {
            return (long)(invite.Expires - DateTime.Now).TotalMilliseconds;
        }

        /// <summary>The invite table the session's player sits at, or null.</summary>
        InviteTable InviteOf(Session session)
        {
            Table table = session.Player == null ? null : session.Player.Table;
            return table == null || table.RoomId != InviteTable.RoomId ? null : m_store.FindInviteTable(table.TableId);
        }

        void PushInvite(InviteTable invite, string route, JsonObject msg, Session except)
        {
            foreach (Session other in invite.Sessions)
            {
                if (other != null && other != except && !other.Closed)
                    other.Push(route, (JsonObject)msg.DeepClone(), true);
            }
        }

        void SitInvite(Session session, InviteTable invite, int chair)
        {
            Player player = session.Player;
            invite.Table.Seats[chair] = new Seat { Chair = chair, Player = player };
            invite.Sessions[chair] = session;
            player.Table = invite.Table;
            session.Push("sitDownSuccess", new JsonObject
            {
                ["roomID"] = InviteTable.RoomId, ["tableID"] = invite.Table.TableId, ["chairID"] = chair, ["sceneID"] = 0,
                ["list"] = invite.Table.SeatList(), ["ownerUid"] = invite.Owner.Uid, ["totalFishScore"] = invite.TotalFishScore,
            });
            PushInvite(invite, "onNewPlayerCome", invite.Table.Seats[chair].Info(), session);
            if (invite.Timer == null)
                invite.Timer = new Timer(state => InviteTick(invite), null, 250, 250);
        }

        /// <summary>Takes the player from the invite table it sits at, if any.</summary>
        void LeaveInvite(Player player)
        {
            InviteTable invite = player.Table == null || player.Table.RoomId != InviteTable.RoomId ? null : m_store.FindInviteTable(player.Table.TableId);
            if (invite == null)
                return;
            player.Table = null;
            Unseat(invite, Array.FindIndex(invite.Table.Seats, s => s != null && s.Player == player));
        }

        /// <summary>Empties a chair: the others see it empty; with no one left the table's fish stop.</summary>
        void Unseat(InviteTable invite, int chair)
        {
            if (chair < 0)
                return;
            invite.Table.Seats[chair] = null;
            invite.Sessions[chair] = null;
            PushInvite(invite, "onUserLeaveRoom", new JsonObject { ["chairID"] = chair }, null);
            if (invite.Sessions.All(s => s == null))
            {
                invite.Timer.Dispose();
                invite.Timer = null;
            }
        }

        /// <summary>A fish comes in for everyone at the table; a player whose connection is gone leaves it.</summary>
        void InviteTick(InviteTable invite)
        {
            lock (m_store.Lock)
            {
                for (int chair = 0; chair < invite.Sessions.Length && invite.Timer != null; chair++)
                {
                    Session session = invite.Sessions[chair];
                    if (session != null && (session.Closed || session.Player.Table != invite.Table))
                        Unseat(invite, chair);
                }
                JsonObject fish = invite.Timer == null ? null : invite.Table.Spawn(DateTime.UtcNow);
                if (fish != null)
                    PushInvite(invite, "onAddFish", fish, null);
            }
        }
    }
}
