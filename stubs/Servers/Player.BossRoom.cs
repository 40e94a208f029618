// Stands in for the game's servers: the boss fight of a boss room's table and the rules the stand-in plays it by.
// The boss of the room (its id is the room's, a row of Resources/Json/Boss.json) comes out a little after the player
// sits and stays for Store.BossSeconds unless it is caught first. Each hit on the boss takes the shot's bet off its life
// and pays twice the bet, which counts as much to the seat's score; every PartLife taken it sheds one of its shedNum
// parts, which flies off and is caught at its first hit (ten bets); once all are shed, another PartLife catches it
// (fifty bets).
// When it is caught or gets away, the seats are ranked by score and the player gets its rank's gold; a caught boss
// pays twice that, and a lock (item 4011) besides.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Store
    {
        /// <summary>The level new players start at (GameServers.PlayerLevel).</summary>
        public int NewPlayerLevel = 1;
        /// <summary>How long a boss stays, in seconds (GameServers.BossSeconds).</summary>
        public int BossSeconds = 90;
    }

    internal sealed partial class Player
    {
        /// <summary>The bosses the player's table caught: their rooms are done.</summary>
        public readonly HashSet<int> BossesCaught = new HashSet<int>();
    }

    internal sealed partial class Table
    {
        /// <summary>The fight of a boss room's table; null at other tables.</summary>
        public BossFight Boss;
    }

    internal sealed class BossFight
    {
        public const int BossKind = 1001;
        /// <summary>The client's FishType of a hit on the boss and on one of its parts.</summary>
        public const int BossType = 19, PartType = 20;
        public const int PartLife = 200;
        /// <summary>The gold of each rank's award, from the first; a caught boss pays twice as much.</summary>
        static readonly int[] s_rankGold = { 5000, 3000, 2000, 1000 };

        public readonly int BossId;
        public readonly int Parts;
        public readonly DateTime OutAt;
        public readonly DateTime EndsAt;
        /// <summary>When the boss next fires its skill: five seconds after it comes out, then every twenty, at the seats in turn.</summary>
        public DateTime SkillAt;
        public int Skills;
        public readonly HashSet<int> PartsOut = new HashSet<int>();
        public readonly Dictionary<int, long> Scores = new Dictionary<int, long>();
        public bool Out;
        /// <summary>Caught or gone: the fight is over.</summary>
        public bool Over;
        public bool Caught;
        public int Shed;
        int m_damage;

        public BossFight(int bossId, int seconds, DateTime now)
        {
            BossId = bossId;
            Parts = Json.Int(Tables.Row("Boss", bossId), "shedNum");
            OutAt = now.AddSeconds(2);
            EndsAt = OutAt.AddSeconds(seconds);
            SkillAt = OutAt.AddSeconds(5);
        }

        /// <summary>The onOutBoss of the boss coming out.</summary>
        public JsonObject OutBoss(DateTime now)
        {
            Out = true;
            return new JsonObject { ["bossID"] = BossId, ["restTime"] = (long)(EndsAt - now).TotalMilliseconds, ["partNum"] = Parts };
        }

        public long Score(Seat seat)
        {
            long score;
            return Scores.TryGetValue(seat.Chair, out score) ? score : 0;
        }

        /// <summary>Pays a seat for a hit: its gold and score, as the boss pushes carry them.</summary>
        public JsonObject Pay(Seat seat, long award)
        {
            seat.Gold += award;
            Scores[seat.Chair] = Score(seat) + award;
            return new JsonObject { ["chairID"] = seat.Chair, ["gold"] = seat.Gold, ["score"] = Score(seat), ["exp"] = 0, ["award"] = award };
        }

        /// <summary>A hit of that bet on the boss: true when it sheds a part (Shed is its id), or is caught (Caught).</summary>
        public bool HitBoss(int bet)
        {
            m_damage += bet;
            if (m_damage < (Shed + 1) * PartLife)
                return false;
            if (Shed < Parts)
            {
                PartsOut.Add(++Shed);
                return true;
            }
            return Over = Caught = true;
        }

        /// <summary>The player's rank among the seats by score (1 the first), and its award.</summary>
        public JsonObject Award(Seat player, Seat[] seats)
        {
            int rank = 1;
            foreach (Seat seat in seats)
            {
                if (seat != null && seat != player && Score(seat) > Score(player))
                    rank++;
            }
            JsonObject award = new JsonObject { [Player.GoldId.ToString()] = s_rankGold[rank - 1] * (Caught ? 2 : 1) };
            if (Caught)
                award[Player.LockId.ToString()] = 1;
            return new JsonObject { ["rank"] = rank, ["score"] = Score(player), ["Award"] = award };
        }
    }
}
