// Stands in for the game's servers: the nuclear match (room 1060) and its rankings. A player's first challenge of a race
// day is free, each further one costs JoinCost diamonds; a challenge gives Bullets bullets, one a shot, and a kill
// scores its multiplier times the bet. Once the bullets are out the round is settled: its score, raised by the VIP
// bonus (1% a level) and the repeat bonus (5% a challenge after the first, at most 20%), is the player's day and week
// score when it beats them. A race day is a calendar day unless the program says otherwise, a race week seven of them;
// when one ends, its ranked players get the award of their rank (nuclearMatchDailyRank, nuclearMatchWeeklyRank) to claim.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class RaceAward
    {
        public const int Daily = 1, Weekly = 2;
        public int Id, Type, Rank;
        public string Date;
        public bool Gained;
        public JsonObject Award;
    }

    internal sealed partial class Player
    {
        public const int RaceBulletsPerChallenge = 30, RaceJoinCost = 20;
        /// <summary>The race day of RaceTimes, the challenges of that day.</summary>
        public int RaceDay = -1, RaceTimes;
        /// <summary>The round's bullets left and score; the round is settled at RaceSettleAt (its last bullets land).</summary>
        public int RaceBullets;
        public long RaceScore;
        public DateTime RaceSettleAt = DateTime.MaxValue;
        public readonly List<RaceAward> RaceAwards = new List<RaceAward>();
    }

    internal sealed partial class Store
    {
        TimeSpan m_raceDay = TimeSpan.Zero;
        DateTime m_raceStart = DateTime.Today;
        int m_raceClosed = -1, m_nextRaceAward = 1;
        readonly Dictionary<int, Dictionary<int, long>> m_raceDays = new Dictionary<int, Dictionary<int, long>>();
        readonly Dictionary<int, Dictionary<int, long>> m_raceWeeks = new Dictionary<int, Dictionary<int, long>>();

        /// <summary>The length of a race day (zero: a calendar day); setting it ends the day going on that long from now.</summary>
        public TimeSpan RaceDayLength
        {
            set
            {
                int day = RaceDayNow();
                m_raceDay = value;
                m_raceStart = value == TimeSpan.Zero ? DateTime.Today : DateTime.Now - TimeSpan.FromTicks(value.Ticks * day);
            }
        }

        public int RaceDayNow()
        {
            TimeSpan length = m_raceDay == TimeSpan.Zero ? TimeSpan.FromDays(1) : m_raceDay;
            return (int)((DateTime.Now - m_raceStart).Ticks / length.Ticks);
        }

        public string RaceDate(int day)
        {
            return (m_raceDay == TimeSpan.Zero ? m_raceStart.AddDays(day) : m_raceStart + TimeSpan.FromTicks(m_raceDay.Ticks * day)).ToString("yyyy-MM-dd");
        }

        static Dictionary<int, long> Board(Dictionary<int, Dictionary<int, long>> boards, int period)
        {
            Dictionary<int, long> board;
            if (!boards.TryGetValue(period, out board))
                boards[period] = board = new Dictionary<int, long>();
            return board;
        }

        /// <summary>The players of the current day's (or week's) board, best first.</summary>
        public List<KeyValuePair<Player, long>> RaceRanking(bool weekly)
        {
            int day = RaceDayNow();
            return Board(weekly ? m_raceWeeks : m_raceDays, weekly ? day / 7 : day)
                .OrderByDescending(e => e.Value).ThenBy(e => e.Key).Select(e => new KeyValuePair<Player, long>(GetPlayer(e.Key), e.Value)).ToList();
        }

        /// <summary>A settled round's score: the day's and the week's best if it beats them.</summary>
        public void RaceScore(Player player, long score)
        {
            int day = RaceDayNow();
            foreach (Dictionary<int, long> board in new[] { Board(m_raceDays, day), Board(m_raceWeeks, day / 7) })
            {
                long best;
                if (!board.TryGetValue(player.Uid, out best) || score > best)
                    board[player.Uid] = score;
            }
        }

        /// <summary>The award of a rank on the daily (or weekly) table, or null.</summary>
        public static JsonObject RaceAwardOf(bool weekly, int rank)
        {
            foreach (KeyValuePair<string, JsonNode> row in Tables.Get(weekly ? "nuclearMatchWeeklyRank" : "nuclearMatchDailyRank"))
            {
                string[] show = weekly ? new[] { row.Key } : Json.Str(row.Value.AsObject(), "show").Split('-');
                if (rank >= int.Parse(show[0]) && rank <= int.Parse(show[show.Length - 1]))
                    return (weekly ? row.Value : row.Value["award"]).DeepClone().AsObject();
            }
            return null;
        }

        /// <summary>Ends the race days (and weeks) that are over: their ranked players get their awards.</summary>
        public void CloseRaceDays()
        {
            int now = RaceDayNow();
            if (m_raceClosed < 0)
                m_raceClosed = now;
            for (; m_raceClosed < now; m_raceClosed++)
            {
                AwardRace(Board(m_raceDays, m_raceClosed), RaceAward.Daily, RaceDate(m_raceClosed));
                if ((m_raceClosed + 1) % 7 == 0)
                    AwardRace(Board(m_raceWeeks, m_raceClosed / 7), RaceAward.Weekly, RaceDate(m_raceClosed));
            }
        }

        void AwardRace(Dictionary<int, long> board, int type, string date)
        {
            int rank = 0;
            foreach (KeyValuePair<int, long> entry in board.OrderByDescending(e => e.Value).ThenBy(e => e.Key))
            {
                JsonObject award = RaceAwardOf(type == RaceAward.Weekly, ++rank);
                if (award != null)
                    GetPlayer(entry.Key).RaceAwards.Add(new RaceAward { Id = m_nextRaceAward++, Type = type, Rank = rank, Date = date, Award = award });
            }
        }
    }
}
