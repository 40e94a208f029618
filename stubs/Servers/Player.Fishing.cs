// Stands in for the game's servers: a fishing table of a regular room and the rules the stand-in plays it by.
// The player of the session sits at chair 0; the stand-in fills chair 1 with a robot (the client fires for it,
// onAdminRobot) and chair 2 with another player it fires for itself. Fish swim in from a small sea, each shot
// costs its bet, and a fish dies at its multiplier-th hit (its n-th hit for a fish worth n times the bet), paying
// multiplier x bet to the seat whose bullet hit it. Now and then a tide comes (onClearFish): the sea is cleared and the
// client's formation swims some seventy seconds (the roll, the pause and its slowest fish), its fish numbered from
// 1000 (the sea's own stay below), each hit on one taken as a fish of the type the hit names.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    internal sealed partial class Player
    {
        /// <summary>The table the player sits at; null outside a room.</summary>
        public Table Table;
    }

    /// <summary>A seat at a table: the session's player, or a seat the stand-in plays (Player is null).</summary>
    internal sealed partial class Seat
    {
        public int Chair;
        public int Uid;
        public string NickName;
        public bool Robot;
        public Player Player;
        /// <summary>At a prize or free match the seat plays with the match's chips (its token) instead of gold.</summary>
        public bool PlaysChips;
        long m_gold;

        /// <summary>The seat's gold (or chips): the player's own gold, for the session's player.</summary>
        public long Gold
        {
            get { return Player != null && !PlaysChips ? Player.Gold : m_gold; }
            set
            {
                if (Player != null && !PlaysChips)
                    Player.Gold = value;
                else
                    m_gold = value;
            }
        }

        /// <summary>The bet of each bullet in flight, by its id (gunID).</summary>
        public readonly Dictionary<int, int> Bullets = new Dictionary<int, int>();

        /// <summary>The seat's player as the sit-down list carries it (Player.SetPlayerData).</summary>
        public JsonObject Info()
        {
            JsonObject info = Player != null ? Player.Info() : new JsonObject
            {
                ["uid"] = Uid,
                ["nickName"] = NickName,
                ["gold"] = Gold,
                ["equipment"] = new JsonObject { [Player.FirstGun.ToString()] = 1 },
            };
            info["chairID"] = Chair;
            // a seat playing chips sits down with its player's score in the round: none as it starts (MatchKill sends it as it grows)
            if (PlaysChips)
            {
                info["token"] = m_gold;
                info["score"] = Player != null ? Player.Table.Round.Score : 0;
            }
            return info;
        }
    }

    internal sealed class SwimmingFish
    {
        public int Id;
        public int Type;
        public int Hits;
        public DateTime Gone;
    }

    internal sealed partial class Table
    {
        /// <summary>How many fish paths the client has (the children of Path in Resources/PrefabsUI/FishPool/FishPool.prefab).</summary>
        public const int PathCount = 4;
        public const int MaxFish = 8;

        /// <summary>The fish of the sea: type -> multiplier (expMin in Resources/Json/fishtemplate.json), and seconds on a path.</summary>
        static readonly int[][] s_sea = { new[] { 3, 5, 12 }, new[] { 4, 8, 12 }, new[] { 5, 10, 14 }, new[] { 6, 20, 14 }, new[] { 10, 40, 18 } };
        static int s_nextTableId = 1;

        public readonly int RoomId;
        public readonly int TableId = s_nextTableId++;
        public readonly Seat[] Seats = new Seat[4];
        public readonly Dictionary<int, SwimmingFish> Fish = new Dictionary<int, SwimmingFish>();
        public Timer Timer;
        public int Ticks;
        readonly Random m_random = new Random();
        int m_nextFishId = 1;
        int m_nextBulletId;

        /// <summary>The tide: when it comes next (four minutes after the player sits, then every five), the formation it
        /// brings (0: one at random, of the client's FISH_FORMATION 1-11) and until when it swims, no fish coming in.</summary>
        public static readonly TimeSpan TideFirst = TimeSpan.FromMinutes(4), TideEvery = TimeSpan.FromMinutes(5), TideLength = TimeSpan.FromSeconds(70);
        public const int FormationFishId = 1000;
        public DateTime TideAt = DateTime.UtcNow + TideFirst;
        public DateTime TideUntil;
        public int TideFormation;

        public Table(int roomId, Player player)
        {
            RoomId = roomId;
            Seats[0] = new Seat { Chair = 0, Player = player };
            Seats[1] = new Seat { Chair = 1, Uid = 900001, NickName = "渔夫阿强", Gold = 5000, Robot = true };
            Seats[2] = new Seat { Chair = 2, Uid = 900002, NickName = "渔夫小美", Gold = 5000 };
        }

        public Seat Seat(int chair)
        {
            return chair >= 0 && chair < Seats.Length ? Seats[chair] : null;
        }

        public JsonArray SeatList()
        {
            JsonArray list = new JsonArray();
            foreach (Seat seat in Seats)
            {
                if (seat != null)
                    list.Add(seat.Info());
            }
            return list;
        }

        static int[] Kind(int type)
        {
            return Array.Find(s_sea, k => k[0] == type) ?? SpecialKind(type);
        }

        /// <summary>Lets out the fish whose path has ended and, below MaxFish, lets in a new one: its onAddFish, else null.</summary>
        public JsonObject Spawn(DateTime now)
        {
            List<int> gone = new List<int>();
            foreach (SwimmingFish fish in Fish.Values)
            {
                if (fish.Gone <= now)
                    gone.Add(fish.Id);
            }
            gone.ForEach(id => Fish.Remove(id));
            if (Fish.Count >= MaxFish || now < TideUntil)
                return null;
            JsonObject king = King(now);
            if (king != null)
                return king;
            if (now < FrozenUntil)
                return null;
            int[] kind = Special() ?? s_sea[m_random.Next(s_sea.Length)];
            SwimmingFish born = new SwimmingFish { Id = NextFishId(), Type = kind[0], Gone = now.AddSeconds(kind[2] + 2) };
            Fish[born.Id] = born;
            return new JsonObject
            {
                ["fishType"] = born.Type,
                ["fishIDs"] = new JsonArray(born.Id),
                ["fishPath"] = m_random.Next(PathCount),
                ["runTime"] = kind[2],
            };
        }

        /// <summary>The sea's own fish ids, 1 to 999 and round again, below the formation's.</summary>
        int NextFishId()
        {
            int id = m_nextFishId;
            m_nextFishId = id % (FormationFishId - 1) + 1;
            return id;
        }

        /// <summary>The tide once its time has come: the sea cleared (a king in it leaves), its onClearFish; else null.</summary>
        public JsonObject Tide(DateTime now)
        {
            if (now < TideAt)
                return null;
            Fish.Clear();
            Settle(now);
            TideUntil = now + TideLength;
            TideAt = now + TideEvery;
            int formation = TideFormation != 0 ? TideFormation : m_random.Next(1, 12);
            TideFormation = 0;
            return new JsonObject { ["sceneID"] = m_random.Next(3), ["fishArrayID"] = formation };
        }

        /// <summary>A fish of the formation hit while the tide swims: in the sea from now, of the type the hit names; else null.</summary>
        SwimmingFish TideFish(int id, JsonNode type)
        {
            int kind;
            if (id < FormationFishId || DateTime.UtcNow >= TideUntil || !int.TryParse(Convert.ToString(type), out kind) || Kind(kind) == null)
                return null;
            return Fish[id] = new SwimmingFish { Id = id, Type = kind, Gone = TideUntil };
        }

        /// <summary>A shot of a seat: false when its gold can't pay the bet. The bullet is kept until it hits.</summary>
        public bool Shoot(Seat seat, int bulletId, int bet)
        {
            if (bet <= 0 || seat.Gold < bet)
                return false;
            seat.Gold -= bet;
            seat.Bet = bet;
            seat.Bullets[bulletId] = bet;
            return true;
        }

        /// <summary>The other player's shot, as otherGunShoot carries it; null when its gold is out or its seat is empty.</summary>
        public JsonObject OtherShot()
        {
            Seat seat = Seats[2];
            int bulletId = m_nextBulletId++ % 127;
            if (seat == null || !Shoot(seat, bulletId, 1))
                return null;
            seat.Bullets.Remove(bulletId);
            return new JsonObject
            {
                ["chairID"] = seat.Chair,
                ["gunID"] = bulletId,
                ["gunAngleValue"] = m_random.Next(-60, 61),
                ["gunTypeValue"] = Player.FirstGun,
                ["gunValue"] = 1,
                ["gold"] = seat.Gold,
            };
        }

        /// <summary>A bullet of a seat hit these fish ({fishID: fishType}): the onDeleteFish of those it killed, or null
        /// when the bullet was never shot or killed none.</summary>
        public JsonObject Hit(Seat seat, int bulletId, JsonObject fishes, JsonObject bombFishes = null)
        {
            int bet;
            if (!seat.Bullets.TryGetValue(bulletId, out bet))
                return null;
            seat.Bullets.Remove(bulletId);
            JsonArray dead = new JsonArray();
            foreach (KeyValuePair<string, JsonNode> hit in fishes ?? new JsonObject())
            {
                SwimmingFish fish;
                int id;
                if (!int.TryParse(hit.Key, out id) || (!Fish.TryGetValue(id, out fish) && (fish = TideFish(id, hit.Value)) == null))
                    continue;
                int multiplier = Kind(fish.Type)[1];
                if (++fish.Hits < multiplier)
                    continue;
                Fish.Remove(id);
                seat.Gold += (long)multiplier * bet;
                if (seat.Player != null)
                    seat.Player.Goal += (long)multiplier * bet;
                dead.Add(new JsonObject { ["fishID"] = id, ["fishType"] = fish.Type, ["award"] = multiplier * bet });
            }
            if (dead.Count == 0)
                return null;
            JsonObject kill = new JsonObject { ["FishList"] = dead };
            Burst(seat, bet, kill, bombFishes);
            kill["chairID"] = seat.Chair;
            kill["gold"] = seat.Gold;
            return kill;
        }
    }
}
