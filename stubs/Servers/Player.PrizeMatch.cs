// Stands in for the game's servers: the prize matches (kind 1002) and free matches (kind 1004), and a player's place in
// each. A whole-day room is open all day: registering (with its fee) gives the first challenge, each challenge brings its
// chips (the room's token), and a challenge again pays the fee once more while challenges are left. A room that opens by
// people starts when its seats are full: two others have signed up, and the last seat is taken a few seconds after the
// player's registration, which may be cancelled (the fee comes back) until then. Seated, the player plays a round of
// Store.MatchSeconds with the challenge's chips: a kill pays chips, and what the kills paid is the round's score, ranked
// against the other players' scores; when the round is over its rank brings the award of its rank range.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    internal sealed partial class Store
    {
        /// <summary>How long a round of a prize or free match lasts, in seconds (GameServers.MatchSeconds).</summary>
        public int MatchSeconds = 60;
    }

    internal sealed class PrizeMatchRoom
    {
        public const int PrizeKind = 1002, FreeKind = 1004;
        /// <summary>The client's PrizeMatchType.</summary>
        public const int WholeDay = 1, ByPeople = 3;
        static readonly string[] s_rivals = { "渔夫阿强", "渔夫小美", "渔夫老王" };

        public static readonly PrizeMatchRoom[] Rooms =
        {
            new PrizeMatchRoom { Id = 3101, Kind = FreeKind, Tab = 0, Type = WholeDay, Name = "免费赛", Chips = 500, Challenges = 3,
                Rivals = new[] { 600, 300, 100 }, Awards = "{\"1-1\":{\"1001\":5000},\"2-3\":{\"1001\":2000},\"4-10\":{\"1001\":500}}" },
            new PrizeMatchRoom { Id = 3201, Kind = PrizeKind, Tab = 1, Type = ByPeople, Name = "千元争霸赛", MaxPlayers = 4, Level = 6, Gold = 500,
                Chips = 1000, Challenges = 1, Rivals = new[] { 900, 500, 200 },
                Awards = "{\"1-1\":{\"1001\":20000,\"4011\":2},\"2-3\":{\"1001\":5000},\"4-4\":{\"1001\":1000}}" },
            new PrizeMatchRoom { Id = 3301, Kind = PrizeKind, Tab = 3, Type = WholeDay, Name = "钻石大奖赛", Level = 6, Diamonds = 10,
                Chips = 2000, Challenges = 2, Rivals = new[] { 1500, 800, 300 },
                Awards = "{\"1-1\":{\"2001\":50},\"2-3\":{\"2001\":20},\"4-10\":{\"4011\":1}}" },
        };

        public int Id, Kind, Tab, Type, MaxPlayers, Level, Gold, Diamonds, Chips, Challenges;
        public string Name;
        /// <summary>The other players' scores.</summary>
        public int[] Rivals;
        /// <summary>The award of each rank range "first-last": {itemId: count}.</summary>
        public string Awards;

        public static PrizeMatchRoom Find(int id)
        {
            return Array.Find(Rooms, room => room.Id == id);
        }

        /// <summary>The entry conditions and fee as the client reads them: 1001 level, 2001 gold, 2002 diamonds (those asked for).</summary>
        public JsonObject Limit()
        {
            JsonObject limit = new JsonObject();
            int[] values = { Level, Gold, Diamonds };
            string[] keys = { "1001", "2001", "2002" };
            for (int i = 0; i < keys.Length; i++)
            {
                if (values[i] > 0)
                    limit[keys[i]] = values[i];
            }
            return limit;
        }

        /// <summary>The rank of a score among the other players' (1 the first), and the first's name and score.</summary>
        public int Rank(long score, string name, out string champion, out long championScore)
        {
            int rank = 1;
            champion = name;
            championScore = score;
            for (int i = 0; i < Rivals.Length; i++)
            {
                if (Rivals[i] > score)
                    rank++;
                if (Rivals[i] > championScore)
                {
                    champion = s_rivals[i];
                    championScore = Rivals[i];
                }
            }
            return rank;
        }

        /// <summary>The award of a rank: that of the range holding it, else none.</summary>
        public JsonObject Award(int rank)
        {
            foreach (KeyValuePair<string, JsonNode> range in Json.Parse(Awards))
            {
                string[] ends = range.Key.Split('-');
                if (rank >= int.Parse(ends[0]) && rank <= int.Parse(ends[1]))
                    return Json.Parse(range.Value.ToJsonString());
            }
            return new JsonObject();
        }
    }

    /// <summary>A player's place in a prize or free match room.</summary>
    internal sealed class MatchEntry
    {
        public bool Registered;
        /// <summary>The chips left of the challenge under way (0: none).</summary>
        public long Token;
        /// <summary>Challenges left after the one under way.</summary>
        public int Challenges;
        public int BestRank;
        public long BestScore;
        /// <summary>A room that opens by people: the others signed up, and whether it started.</summary>
        public int Others = 2;
        public bool Started;
        /// <summary>Takes the last seat of a room that opens by people.</summary>
        public Timer Filling;
    }

    internal sealed partial class Player
    {
        readonly Dictionary<int, MatchEntry> m_matches = new Dictionary<int, MatchEntry>();

        public MatchEntry Match(PrizeMatchRoom room)
        {
            MatchEntry entry;
            if (!m_matches.TryGetValue(room.Id, out entry))
                m_matches[room.Id] = entry = new MatchEntry { Challenges = room.Challenges };
            return entry;
        }
    }

    internal sealed partial class Table
    {
        /// <summary>The round of a match room's table; null at other tables.</summary>
        public MatchRound Round;
    }

    internal sealed class MatchRound
    {
        public PrizeMatchRoom Room;
        public MatchEntry Entry;
        public DateTime EndsAt;
        /// <summary>When the time left is next sent.</summary>
        public DateTime SyncAt;
        public long Score;
        public bool Over;
    }
}
