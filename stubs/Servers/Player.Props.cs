// Stands in for the game's servers: what props, skills and special fish do at a fishing table. A player earns exp
// as it earns gold from kills (twice that under the double-exp prop) and levels up by the level table, its award
// paid. The sea now and then lets in a special fish of the fish table: bombs (a local bomb takes the fish the client
// found around it, a full-screen bomb every fish but the kings, a freeze bomb stops the sea), similar bombs (every
// fish of their kind), combination fish, the poker fish (its card hand sets its rate) and the crab (its roulette is
// dealt after). The installed rage skill fills with the player's shots (2 a shot), then lasts its time, while its
// bullets kill the fish they touch at its chance. A fish king visits the table now and then (its pool to the seat
// that bet most on it). The bomb props kill as the client rules: the torpedo fish worth up to 20, the full-screen bomb all
// but bosses and kings, the nuclear bomb all but kings and super bosses.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
        public long Exp;
        /// <summary>Until when the double-exp prop doubles the exp of kills.</summary>
        public DateTime DoubleExpUntil;
        /// <summary>The installed rage skill's energy, which each shot raises; and until when the skill, once full, lasts.</summary>
        public int RageEnergy;
        public DateTime RageUntil;

        /// <summary>The installed rage skill's row (pubSkill), or null.</summary>
        public JsonObject RageRow()
        {
            return RageSkill == 0 ? null : Tables.Row("pubSkill", RageSkill * 1000 + RageLevels[RageSkill]);
        }

        /// <summary>The crab's roulette the player won, while not yet drawn: its wheels and where they stop; else null.</summary>
        public JsonObject Precious;
        /// <summary>The gold of fish kings' pools the player won and has not claimed yet.</summary>
        public long KingAward;

        /// <summary>The crab's roulette for a kill at that bet: ten items (gold by the bet, diamonds, props) and six
        /// multipliers, and where the two wheels stop.</summary>
        public void WinPrecious(int bet, Random random)
        {
            int[][] items = { new[] { GoldId, 50 * bet }, new[] { DiamondId, 5 }, new[] { 4011, 1 }, new[] { GoldId, 100 * bet }, new[] { 4013, 1 },
                new[] { GoldId, 200 * bet }, new[] { DiamondId, 20 }, new[] { 4012, 1 }, new[] { GoldId, 500 * bet }, new[] { 4014, 1 } };
            JsonArray wheel = new JsonArray(), rates = new JsonArray();
            foreach (int[] item in items)
                wheel.Add(new JsonObject { [item[0].ToString()] = item[1] });
            foreach (int rate in new[] { 1, 2, 3, 5, 10, 2 })
                rates.Add(new JsonObject { ["value"] = rate });
            Precious = new JsonObject { ["items"] = wheel, ["beilvs"] = rates, ["itemIndex"] = random.Next(10), ["beilvIndex"] = random.Next(6) };
        }

        /// <summary>Adds the exp of a kill; true when the player went up a level (each level's award is paid).</summary>
        public bool Earn(long exp, DateTime now)
        {
            Exp += now < DoubleExpUntil ? exp * 2 : exp;
            bool up = false;
            JsonObject row;
            while ((row = Tables.Row("level", Level)) != null && Tables.Row("level", Level + 1) != null && Exp >= Json.Int(row, "exp"))
            {
                Exp -= Json.Int(row, "exp");
                Level++;
                Add(Tables.Row("level", Level)["award"].AsObject());
                up = true;
            }
            return up;
        }
    }

    internal sealed partial class Store
    {
        /// <summary>How long a fish king called by the GM console stays, in seconds (0: its table's time).</summary>
        public int KingSeconds;
    }

    internal sealed partial class Seat
    {
        /// <summary>The bet of the seat's last shot: what its props and special fish pay by.</summary>
        public int Bet = 1;
        /// <summary>The gun skill the seat holds (bought, or activated by its kills) until its bullet's hit is paid; 0: none.</summary>
        public int Skill;
        /// <summary>The seat's kills since its skill was last activated by them.</summary>
        public int Kills;
    }

    internal sealed partial class Table
    {
        public const int LocalBomb = 49, FreezeBomb = 50, FullScreenBomb = 51, Crab = 63, Poker = 73;
        /// <summary>The special fish the sea lets in now and then (one spawn in SpecialOdds).</summary>
        static readonly int[] s_specials = { 27, 28, 29, 30, 34, 35, 36, 37, 40, LocalBomb, FreezeBomb, FullScreenBomb, Crab, Poker };
        const int SpecialOdds = 8, SpecialSeconds = 14;
        /// <summary>The poker fish's rate by hand (1 high card ... 10 three aces), as the client names the hands.</summary>
        static readonly int[] s_pokerRates = { 0, 20, 30, 40, 50, 80, 100, 120, 150, 200, 300 };

        public DateTime FrozenUntil;
        /// <summary>A bomb prop's warning (1.5 s) and fall (1 s) in the game, and some time for a slow frame.</summary>
        static readonly TimeSpan BombFall = TimeSpan.FromSeconds(4);

        /// <summary>The fish king of the room (the fishKing table's king of its room name): when it comes next (a minute
        /// after the player sits, then every three), its fish while it swims, until when, its gold pool (grown by
        /// the hits on it) and each seat's score (its bets on it).</summary>
        public const int KingPool = 5000;
        public static readonly TimeSpan KingFirst = TimeSpan.FromMinutes(1), KingEvery = TimeSpan.FromMinutes(3);
        public DateTime KingAt = DateTime.UtcNow + KingFirst;
        public int KingId;
        public DateTime KingUntil;
        /// <summary>How long the king stays, in seconds (0: its appearTime in the fishKing table).</summary>
        public int KingStay;
        public long Pool;
        public readonly long[] Scores = new long[4];

        public int KingType
        {
            get { return RoomId == 1030 ? 70 : RoomId == 1020 ? 69 : 68; }
        }

        /// <summary>The king comes in when its time has come (its onAddFish, on a king's path); once caught or gone, the
        /// seat that scored most on it wins the pool (the player's waits to be claimed).</summary>
        JsonObject King(DateTime now)
        {
            Settle(now);
            if (KingId != 0 || now < KingAt)
                return null;
            int seconds = Json.Int(Tables.Row("fishKing", KingType), "appearTime");
            SwimmingFish king = new SwimmingFish { Id = NextFishId(), Type = KingType, Gone = now.AddSeconds(seconds + 2) };
            Fish[king.Id] = king;
            KingId = king.Id;
            KingUntil = now.AddSeconds(KingStay > 0 ? KingStay : seconds);
            Pool = KingPool;
            Array.Clear(Scores, 0, Scores.Length);
            return new JsonObject { ["fishType"] = KingType, ["fishIDs"] = new JsonArray(king.Id), ["fishPath"] = m_random.Next(4), ["runTime"] = seconds };
        }

        /// <summary>A king whose time is up (or that was caught) leaves: its pool goes to the seat that bet most on it.</summary>
        public void Settle(DateTime now)
        {
            if (KingId == 0 || (now < KingUntil && Fish.ContainsKey(KingId)))
                return;
            int best = Array.IndexOf(Scores, Math.Max(Math.Max(Scores[0], Scores[1]), Math.Max(Scores[2], Scores[3])));
            if (Scores[best] > 0 && Seats[best] != null && Seats[best].Player != null)
            {
                Seats[best].Player.KingAward += Pool;
                Seats[best].Player.KingWon[KingType] = Seats[best].Player.KingWon.GetValueOrDefault(KingType) + Pool;
            }
            Fish.Remove(KingId);
            KingId = 0;
            KingAt = now + KingEvery;
        }

        /// <summary>A seat's bet on the fish it hit: on the king, it scores and grows the pool.</summary>
        public void HitKing(Seat seat, JsonObject fishes, int bet)
        {
            if (KingId != 0 && fishes != null && fishes.ContainsKey(KingId.ToString()))
            {
                Scores[seat.Chair] += bet;
                Pool += bet;
            }
        }

        /// <summary>requestFishKingRoomInfo: the king's time left, pool, the top scores and the player's rank and score.</summary>
        public JsonObject KingInfo(int type, DateTime now)
        {
            if (KingId == 0 || type != KingType)
                return new JsonObject { ["remainTime"] = -1 };
            List<long> ranks = new List<long>(Scores);
            ranks.Sort((a, b) => b.CompareTo(a));
            JsonArray top = new JsonArray();
            foreach (long score in ranks)
                if (score > 0) top.Add(score);
            return new JsonObject
            {
                ["remainTime"] = (int)Math.Ceiling((KingUntil - now).TotalSeconds),
                ["awardPool"] = Pool,
                ["selfRank"] = new JsonObject { ["rank"] = Scores[0] > 0 ? ranks.IndexOf(Scores[0]) + 1 : -1, ["score"] = Scores[0] },
                ["rankList"] = top,
            };
        }

        static bool King(int type)
        {
            return type >= 68 && type <= 71;
        }

        /// <summary>A special fish's kind (type, multiplier: its expMin, seconds on a path), or null for another type.</summary>
        static int[] SpecialKind(int type)
        {
            JsonObject row = Tables.Row("fishtemplate", type);
            return row == null ? null : new[] { type, Json.Int(row, "expMin"), SpecialSeconds };
        }

        int[] Special()
        {
            return m_random.Next(SpecialOdds) == 0 ? SpecialKind(s_specials[m_random.Next(s_specials.Length)]) : null;
        }

        /// <summary>Lets in a fish of that type now (the GM console's new fish): its onAddFish, or null.</summary>
        public JsonObject Call(int type, DateTime now)
        {
            int[] kind = Kind(type);
            if (kind == null)
                return null;
            SwimmingFish born = new SwimmingFish { Id = NextFishId(), Type = type, Gone = now.AddSeconds(kind[2] + 2) };
            Fish[born.Id] = born;
            return new JsonObject { ["fishType"] = type, ["fishIDs"] = new JsonArray(born.Id), ["fishPath"] = m_random.Next(PathCount), ["runTime"] = kind[2] };
        }

        /// <summary>The sea stops that long: no fish leaves or comes in.</summary>
        public void Freeze(double seconds, DateTime now)
        {
            FrozenUntil = now.AddSeconds(seconds);
            foreach (SwimmingFish fish in Fish.Values)
                fish.Gone = fish.Gone.AddSeconds(seconds);
        }

        /// <summary>Kills those fish for a seat, each paying its multiplier x the bet x times, into the list.</summary>
        long KillAll(Seat seat, Predicate<SwimmingFish> which, int times, JsonArray list)
        {
            long total = 0;
            foreach (SwimmingFish fish in new List<SwimmingFish>(Fish.Values))
            {
                if (!which(fish))
                    continue;
                Fish.Remove(fish.Id);
                long award = (long)Kind(fish.Type)[1] * seat.Bet * times;
                total += award;
                list.Add(new JsonObject { ["fishID"] = fish.Id, ["fishType"] = fish.Type, ["award"] = award });
            }
            seat.Gold += total;
            return total;
        }

        /// <summary>What the special fish among a hit's kills do: bombs take other fish with them (into the kill's
        /// FishList), the freeze bomb stops the sea, the poker fish deals its hand, the crab asks for its roulette.</summary>
        void Burst(Seat seat, int bet, JsonObject kill, JsonObject bombFishes)
        {
            JsonArray dead = kill["FishList"].AsArray();
            foreach (JsonObject fish in new List<JsonNode>(dead))
            {
                int type = Json.Int(fish, "fishType");
                if (type == LocalBomb)
                    KillAll(seat, f => bombFishes != null && bombFishes.ContainsKey(f.Id.ToString()) && !King(f.Type), 1, dead);
                else if (type == FullScreenBomb)
                    KillAll(seat, f => !King(f.Type), 1, dead);
                else if (type >= 25 && type <= 34)
                    KillAll(seat, f => f.Type == type - 24, 1, dead);
                else if (type == FreezeBomb)
                    Freeze(Json.Int(Tables.Row("item", 4013), "effectTime"), DateTime.UtcNow);
                else if (type == Crab && seat.Player != null)
                {
                    seat.Player.WinPrecious(bet, m_random);
                    kill["actions"] = new JsonArray(1001);
                }
                else if (type == Poker)
                {
                    int hand = m_random.Next(1, s_pokerRates.Length);
                    fish["pokerType"] = hand;
                    fish["rate"] = s_pokerRates[hand];
                    long more = (long)(s_pokerRates[hand] - Kind(type)[1]) * bet;
                    seat.Gold += more;
                    fish["award"] = Json.Int(fish, "award") + more;
                }
            }
        }

        /// <summary>A skill bullet of a seat hit these fish: it kills them (kings aside), each paying its multiplier x the bet
        /// x the skill's bet; the onDeleteFish that says so (skillGold), or null when the seat holds no skill.</summary>
        public JsonObject SkillHit(Seat seat, JsonObject fishes)
        {
            JsonObject skill = Tables.Row("Skill", seat.Skill);
            int id = seat.Skill;
            if (skill == null)
                return null;
            seat.Skill = 0;
            JsonArray dead = new JsonArray();
            long won = KillAll(seat, f => fishes != null && fishes.ContainsKey(f.Id.ToString()) && !King(f.Type), Json.Int(skill, "skillBet"), dead);
            return new JsonObject { ["chairID"] = seat.Chair, ["FishList"] = dead, ["skillID"] = id, ["skillGold"] = won };
        }

        /// <summary>A rage bullet of a seat: each of the fish it touched dies at that chance (kings aside). The kill, or null.</summary>
        public JsonObject RageHit(Seat seat, JsonObject fishes, double chance)
        {
            JsonArray dead = new JsonArray();
            KillAll(seat, f => fishes != null && fishes.ContainsKey(f.Id.ToString()) && !King(f.Type) && m_random.NextDouble() < chance, 1, dead);
            return dead.Count == 0 ? null : new JsonObject { ["chairID"] = seat.Chair, ["FishList"] = dead };
        }

        /// <summary>A bomb prop of a seat (torpedo, full-screen bomb, nuclear bomb), times bombs at once: the gold it won.
        /// The game kills what is in its sea once the bomb has fallen (BombFall): no fish comes in till then.</summary>
        public long Bomb(Seat seat, int itemId, int times, JsonArray killed)
        {
            if (FrozenUntil < DateTime.UtcNow + BombFall)
                FrozenUntil = DateTime.UtcNow + BombFall;
            if (itemId == 4020)
                return KillAll(seat, f => Kind(f.Type)[1] <= 20, times, killed);
            if (itemId == 4014)
                return KillAll(seat, f => !King(f.Type) && !(f.Type >= 21 && f.Type <= 24) && f.Type != 72 && f.Type != 75, times, killed);
            return KillAll(seat, f => !King(f.Type) && f.Type != 72 && f.Type != 75, times, killed);
        }
    }
}
