// Stands in for the game's servers: the leaderboards of a round (a week unless the program says otherwise).
// Each board ranks players by one value: the gold won from fish this round (1001), the gold won this round from
// the pools of one kind of fish king (1009 gold, 1010 diamond, 1011 bomb, 1012 nuclear: the kings 68 to 71), medals
// held (1002), gold (1003), level (1004), skill score (1006: none is kept). A board with a prize pool
// (Resources/Json/rankAwardPool.json) grows it by its rate of the board's total; when the round ends the pool is
// shared out by the table's award rates, gold to the winners, and each board keeps its champion and pool as last
// week's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
        /// <summary>Gold won from fish this round.</summary>
        public long Goal;
        /// <summary>Gold won from fish kings' pools this round, by the king's fish type.</summary>
        public readonly Dictionary<int, long> KingWon = new Dictionary<int, long>();
        /// <summary>Last round's prize-pool shares {rankListId, rank, gainFromAwardPool}.</summary>
        public readonly List<JsonObject> LastRankAwards = new List<JsonObject>();
    }

    internal sealed partial class Store
    {
        /// <summary>The board ids the client asks for, with the name of the value each shows.</summary>
        public static readonly Dictionary<int, string> Boards = new Dictionary<int, string>
        {
            [1001] = "goal", [1002] = "medal", [1003] = "money", [1004] = "level", [1006] = "skillScore",
            [1009] = "goal", [1010] = "goal", [1011] = "goal", [1012] = "goal",
        };

        TimeSpan m_rankRound = TimeSpan.FromDays(7);
        DateTime m_roundEnd = DateTime.MinValue;

        /// <summary>The length of a round; setting it starts a new round now.</summary>
        public TimeSpan RankRound
        {
            set
            {
                m_rankRound = value;
                m_roundEnd = DateTime.Now + value;
            }
        }
        readonly Dictionary<int, JsonObject> m_champions = new Dictionary<int, JsonObject>();
        readonly Dictionary<int, long> m_lastPools = new Dictionary<int, long>();

        public long RankValue(Player player, int board)
        {
            switch (board)
            {
                case 1001: return player.Goal;
                case 1002: return player.Count(5002);
                case 1003: return player.Gold;
                case 1004: return player.Level;
                case 1009: case 1010: case 1011: case 1012: return player.KingWon.GetValueOrDefault(board - 1009 + 68);
                default: return 0;
            }
        }

        /// <summary>The players with a value on the board, best first.</summary>
        public List<Player> Ranked(int board)
        {
            return m_players.Values.Where(p => RankValue(p, board) > 0).OrderByDescending(p => RankValue(p, board)).ThenBy(p => p.Uid).ToList();
        }

        public long Pool(int board)
        {
            JsonNode pool = Tables.Get("rankAwardPool")[board.ToString()];
            return pool == null ? 0 : (long)(double.Parse(pool["rate"].ToString()) * Ranked(board).Sum(p => RankValue(p, board)));
        }

        public JsonObject RankEntry(Player player, int board)
        {
            return new JsonObject
            {
                ["uid"] = player.Uid, ["faceID"] = player.FaceId, ["nickName"] = player.NickName, ["vip_level"] = 0,
                [Boards[board]] = RankValue(player, board), ["currentHonor"] = player.Title,
            };
        }

        public JsonObject Champion(int board)
        {
            JsonObject champion;
            return m_champions.TryGetValue(board, out champion) ? (JsonObject)champion.DeepClone() : new JsonObject();
        }

        public long LastPool(int board)
        {
            long pool;
            return m_lastPools.TryGetValue(board, out pool) ? pool : 0;
        }

        public int RemainSeconds()
        {
            Roll();
            return (int)(m_roundEnd - DateTime.Now).TotalSeconds;
        }

        /// <summary>Ends the rounds that are over: champions and pools kept, pools paid out, the round's gold from fish and kings reset.</summary>
        public void Roll()
        {
            if (m_roundEnd == DateTime.MinValue)
                m_roundEnd = DateTime.Now + m_rankRound;
            while (DateTime.Now >= m_roundEnd)
            {
                foreach (Player player in m_players.Values)
                    player.LastRankAwards.Clear();
                foreach (int board in Boards.Keys)
                {
                    List<Player> ranked = Ranked(board);
                    long pool = Pool(board);
                    m_lastPools[board] = pool;
                    m_champions.Remove(board);
                    if (ranked.Count > 0)
                        m_champions[board] = RankEntry(ranked[0], board);
                    JsonNode rates = Tables.Get("rankAwardPool")[board.ToString()];
                    foreach (KeyValuePair<string, JsonNode> rate in rates == null ? new JsonObject() : rates["awardRate"].AsObject())
                    {
                        string[] range = rate.Key.Split('-');
                        for (int rank = int.Parse(range[0]); rank <= int.Parse(range[1]) && rank <= ranked.Count; rank++)
                        {
                            long gain = (long)(pool * double.Parse(rate.Value.ToString()));
                            ranked[rank - 1].Gold += gain;
                            ranked[rank - 1].LastRankAwards.Add(new JsonObject { ["rankListId"] = board, ["rank"] = rank, ["gainFromAwardPool"] = gain });
                        }
                    }
                }
                foreach (Player player in m_players.Values)
                {
                    player.Goal = 0;
                    player.KingWon.Clear();
                }
                m_roundEnd += m_rankRound;
            }
        }
    }
}
