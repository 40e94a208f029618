// Stands in for the game's servers: the prize and free matches (NetMgr, RoomMgr): their rooms in the room list, registering
// and cancelling (onSysRegistrationNum; a room that opens by people then fills: onChangePrizeRoomStatus and the
// "about to open" onNewGameStart), a room's award table (getRoomDetail), entering (through entryRoom, which refuses a
// player not signed up or out of chips, and asks for a challenge again while challenges are left) and entering again
// (enterPrizeRoomAgain). At a match room's table the seats play with chips: the round's time and challenges left, at
// the start and now and then (onSysMatchTime), the live rank after each kill (onPrizeRoomRankPlayers) and, when the round is over, its rank and
// award (onPrizeRoomLastRank), which goes into the bag (onModifyBag).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    internal sealed partial class Routes
    {
        // the client's REGISTER_RES and EnterRoomResult for a player short of level, gold or diamonds
        static readonly int[] s_registerShort = { -1, -2, -3 }, s_enterShort = { -3, -2, -5 };
        const int NoSuchRoom = -100, TimesLimit = -7, StatusLimit = -8;
        const int NotOpen = -7, NotRegistered = -10, OutOfChallenge = -11, ChallengeAgain = -12;
        /// <summary>Those signed up for a whole-day room besides the player.</summary>
        const int WholeDayOthers = 12;

        void AddPrizeMatch()
        {
            Connector["gameFrame.frameHandler.registration"] = (session, msg) =>
            {
                Player player = session.Player;
                PrizeMatchRoom room = PrizeMatchRoom.Find(Json.Int(msg, "roomID"));
                if (player == null || room == null)
                    return new JsonObject { ["result"] = NoSuchRoom };
                MatchEntry entry = player.Match(room);
                if (entry.Registered)
                    return new JsonObject { ["result"] = 0 };
                if (entry.Started)
                    return new JsonObject { ["result"] = StatusLimit };
                if (entry.Challenges <= 0)
                    return new JsonObject { ["result"] = TimesLimit };
                int shortOf = PayEntry(session, room);
                if (shortOf >= 0)
                    return new JsonObject { ["result"] = s_registerShort[shortOf] };
                entry.Registered = true;
                entry.Token = room.Chips;
                entry.Challenges--;
                if (room.Type == PrizeMatchRoom.ByPeople)
                {
                    session.Push("onSysRegistrationNum", new JsonObject { ["roomID"] = room.Id, ["regNum"] = entry.Others + 1 });
                    entry.Filling = new Timer(state => Fill(session, room, entry), null, 5000, Timeout.Infinite);
                }
                return new JsonObject { ["result"] = 0 };
            };
            Connector["gameFrame.frameHandler.cancelRegistration"] = (session, msg) =>
            {
                PrizeMatchRoom room = PrizeMatchRoom.Find(Json.Int(msg, "roomID"));
                MatchEntry entry = session.Player == null || room == null ? null : session.Player.Match(room);
                if (entry == null || !entry.Registered || entry.Started || entry.Token < room.Chips)
                    return new JsonObject { ["result"] = false };
                entry.Registered = false;
                entry.Token = 0;
                entry.Challenges++;
                if (entry.Filling != null)
                    entry.Filling.Dispose();
                session.Player.Add(Player.GoldId, room.Gold);
                session.Player.Add(Player.DiamondId, room.Diamonds);
                session.Push("onModifyBag", session.Player.Bag());
                if (room.Type == PrizeMatchRoom.ByPeople)
                    session.Push("onSysRegistrationNum", new JsonObject { ["roomID"] = room.Id, ["regNum"] = entry.Others });
                return new JsonObject { ["result"] = true };
            };
            Bound("gameFrame.frameHandler.getRoomDetail", (player, msg) =>
            {
                PrizeMatchRoom room = PrizeMatchRoom.Find(Json.Int(msg, "roomID"));
                if (room == null)
                    return new JsonObject { ["result"] = NoSuchRoom };
                return new JsonObject { ["result"] = new JsonObject { ["token"] = room.Chips, ["awardList"] = Json.Parse(room.Awards) } };
            });
            // another challenge: its fee again, and a fresh token
            Connector["gameFrame.frameHandler.enterPrizeRoomAgain"] = (session, msg) =>
            {
                PrizeMatchRoom room = PrizeMatchRoom.Find(Json.Int(msg, "roomID"));
                if (session.Player == null || room == null)
                    return new JsonObject { ["result"] = NotOpen };
                MatchEntry entry = session.Player.Match(room);
                JsonObject refused = entry.Registered ? null : new JsonObject { ["result"] = NotRegistered };
                if (refused == null && room.Type == PrizeMatchRoom.ByPeople && !entry.Started)
                    refused = new JsonObject { ["result"] = NotOpen };
                if (refused == null && entry.Challenges <= 0)
                    refused = new JsonObject { ["result"] = OutOfChallenge };
                int shortOf = refused == null ? PayEntry(session, room) : -1;
                if (refused != null || shortOf >= 0)
                    return refused ?? new JsonObject { ["result"] = s_enterShort[shortOf] };
                entry.Challenges--;
                entry.Token = room.Chips;
                return Entered(room, entry);
            };
        }

        /// <summary>What the player is short of for the room (0 level, 1 gold, 2 diamonds), or -1 once its fee is paid.</summary>
        static int PayEntry(Session session, PrizeMatchRoom room)
        {
            Player player = session.Player;
            int shortOf = player.Level < room.Level ? 0 : player.Gold < room.Gold ? 1 : player.Diamond < room.Diamonds ? 2 : -1;
            if (shortOf < 0 && room.Gold + room.Diamonds > 0)
            {
                player.Add(Player.GoldId, -room.Gold);
                player.Add(Player.DiamondId, -room.Diamonds);
                session.Push("onModifyBag", player.Bag());
            }
            return shortOf;
        }

        /// <summary>The last seat of a room that opens by people is taken: the match starts.</summary>
        void Fill(Session session, PrizeMatchRoom room, MatchEntry entry)
        {
            lock (m_store.Lock)
            {
                if (session.Closed || !entry.Registered || entry.Started)
                    return;
                entry.Started = true;
                session.Push("onSysRegistrationNum", new JsonObject { ["roomID"] = room.Id, ["regNum"] = room.MaxPlayers });
                session.Push("onChangePrizeRoomStatus", new JsonObject { ["roomID"] = room.Id, ["status"] = 2 });
                session.Push("onNewGameStart", new JsonObject { ["roomID"] = room.Id, ["gameName"] = room.Name });
            }
        }

        static JsonObject Entered(PrizeMatchRoom room, MatchEntry entry)
        {
            return new JsonObject
            {
                ["result"] = 0, ["kindID"] = room.Kind, ["roomID"] = room.Id, ["chairID"] = 0,
                ["lastRank"] = entry.BestRank, ["mostScore"] = entry.BestScore,
            };
        }

        /// <summary>The room list's match rooms of a kind, each with its specialInfo for the player.</summary>
        void MatchRooms(Player player, int kind, JsonArray list)
        {
            foreach (PrizeMatchRoom room in PrizeMatchRoom.Rooms)
            {
                if (room.Kind != kind)
                    continue;
                MatchEntry entry = player.Match(room);
                bool byPeople = room.Type == PrizeMatchRoom.ByPeople;
                int signedUp = (byPeople ? entry.Others : WholeDayOthers) + (entry.Registered ? 1 : 0);
                list.Add(new JsonObject
                {
                    ["id"] = room.Id, ["gameKind"] = kind, ["classification"] = room.Tab, ["chairCount"] = 4,
                    ["minGunType"] = 10, ["maxGunType"] = 100, ["defaultGunType"] = 10, ["changeGunRange"] = 10,
                    ["specialInfo"] = new JsonObject
                    {
                        ["name"] = room.Name, ["type"] = room.Type, ["status"] = entry.Started ? 2 : 1, ["rankValue"] = room.Id,
                        // a whole-day room runs to midnight; one that opens by people lasts a round once started
                        ["remainTime"] = byPeople ? (entry.Started ? m_store.MatchSeconds : -1) : (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds,
                        ["openTime"] = "", ["matchTime"] = m_store.MatchSeconds, ["isRegistration"] = entry.Registered ? 1 : 0,
                        ["registrationNum"] = entry.Started ? room.MaxPlayers : signedUp, ["maxPlayer"] = room.MaxPlayers,
                        ["maxRank"] = entry.BestRank, ["maxScore"] = entry.BestScore, ["token"] = entry.Token, ["iconID"] = "",
                        ["challengeTimes"] = entry.Challenges, ["roomLimit"] = room.Limit(),
                    },
                });
            }
        }

        /// <summary>entryRoom of a match room: null for other rooms.</summary>
        static JsonObject EnterMatch(Player player, int roomId)
        {
            PrizeMatchRoom room = PrizeMatchRoom.Find(roomId);
            if (room == null)
                return null;
            MatchEntry entry = player.Match(room);
            int result = !entry.Registered ? NotRegistered : room.Type == PrizeMatchRoom.ByPeople && !entry.Started ? NotOpen
                : entry.Token <= 0 ? (entry.Challenges > 0 ? ChallengeAgain : OutOfChallenge) : 0;
            if (result != 0)
                return new JsonObject { ["result"] = result, ["kindID"] = room.Kind, ["roomID"] = roomId };
            JsonObject entered = Entered(room, entry);
            // back at the table of its round under way (a reconnect): the round's rank and score
            MatchRound round = player.Table != null ? player.Table.Round : null;
            if (round != null && round.Room == room && !round.Over)
            {
                entered["lastRank"] = room.Rank(round.Score, player.NickName, out _, out _);
                entered["mostScore"] = round.Score;
            }
            return entered;
        }

        /// <summary>At a match room's table every seat plays with chips, the player's the challenge's: the round starts.</summary>
        void StartMatch(Session session, Table table)
        {
            PrizeMatchRoom room = PrizeMatchRoom.Find(table.RoomId);
            if (room == null)
                return;
            MatchEntry entry = session.Player.Match(room);
            foreach (Seat seat in table.Seats)
            {
                if (seat != null)
                    seat.PlaysChips = true;
            }
            table.Seats[0].Gold = entry.Token;
            DateTime now = DateTime.UtcNow;
            table.Round = new MatchRound { Room = room, Entry = entry, EndsAt = now.AddSeconds(m_store.MatchSeconds), SyncAt = now.AddSeconds(2) };
            SyncMatch(session, table.Round, now);
        }

        static void SyncMatch(Session session, MatchRound round, DateTime now)
        {
            session.Push("onSysMatchTime", new JsonObject
            {
                ["remainTime"] = (int)Math.Ceiling((round.EndsAt - now).TotalSeconds), ["remainChallengeTimes"] = round.Entry.Challenges,
            });
        }

        /// <summary>A kill at a match room's table pays chips (token); the player's adds to the round's score and rank.</summary>
        static JsonObject MatchKill(Session session, Seat seat, JsonObject dead)
        {
            MatchRound round = session.Player.Table.Round;
            if (round == null)
                return dead;
            dead["token"] = seat.Gold;
            dead.Remove("gold");
            if (seat.Player == null || round.Over)
                return dead;
            foreach (JsonNode fish in (JsonArray)dead["FishList"])
                round.Score += long.Parse(fish["award"].ToString());
            dead["score"] = round.Score;
            string champion;
            long championScore;
            int rank = round.Room.Rank(round.Score, session.Player.NickName, out champion, out championScore);
            session.Push("onPrizeRoomRankPlayers", new JsonObject
            {
                ["account"] = champion, ["score"] = championScore, ["selfRank"] = rank, ["selfScore"] = round.Score, ["roomID"] = round.Room.Id,
            });
            return dead;
        }

        /// <summary>The round's time left again two seconds after it starts (the room's scene stops the clocks as it loads),
        /// then every ten seconds. When it is up: its rank and award, and the challenge is over (a room that opens by people
        /// opens for signing up again).</summary>
        static void TickMatch(Session session, Table table)
        {
            MatchRound round = table.Round;
            DateTime now = DateTime.UtcNow;
            if (round == null || round.Over)
                return;
            if (now >= round.SyncAt && now < round.EndsAt)
            {
                round.SyncAt = now.AddSeconds(10);
                SyncMatch(session, round, now);
            }
            if (now < round.EndsAt)
                return;
            round.Over = true;
            MatchEntry entry = round.Entry;
            string champion;
            long championScore;
            int rank = round.Room.Rank(round.Score, session.Player.NickName, out champion, out championScore);
            entry.BestRank = entry.BestRank == 0 ? rank : Math.Min(entry.BestRank, rank);
            entry.BestScore = Math.Max(entry.BestScore, round.Score);
            entry.Token = 0;
            JsonObject award = round.Room.Award(rank);
            session.Player.Add(award);
            session.Push("onPrizeRoomLastRank", new JsonObject { ["selfRank"] = rank, ["selfScore"] = round.Score, ["roomID"] = round.Room.Id, ["award"] = award });
            session.Push("onModifyBag", session.Player.Bag());
            if (round.Room.Type == PrizeMatchRoom.ByPeople)
            {
                entry.Registered = entry.Started = false;
                session.Push("onChangePrizeRoomStatus", new JsonObject { ["roomID"] = round.Room.Id, ["status"] = 1 });
            }
        }

        /// <summary>Leaving a match room's table keeps the chips left for the challenge.</summary>
        static void KeepChips(Player player)
        {
            if (player.Table.Round != null && !player.Table.Round.Over)
                player.Table.Round.Entry.Token = player.Table.Seats[0].Gold;
        }
    }
}
