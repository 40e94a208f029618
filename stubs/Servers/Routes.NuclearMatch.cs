// Stands in for the game's servers: the nuclear match (MatchRoomMgr): the room's status for the player (hRoomStatus),
// sitting down in room 1060 to start a challenge or go on with one (a table of the player's own, no other seat), the
// shots and hits there (bullets and score, through the fishing routes of Routes.Nuclear.cs), the settlement once the
// bullets are out (onRaceCalculate), the daily and weekly rankings and the rank awards to claim.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    internal sealed partial class Routes
    {
        public const int NuclearMatchRoom = 1060;
        const int RaceOpen = 1;
        /// <summary>How long after the last bullet the round is settled: the bullets still flying may land.</summary>
        static readonly TimeSpan RaceLastBullets = TimeSpan.FromSeconds(2);

        void AddNuclearMatch()
        {
            Bound("gameFrame.frameHandler.hRoomStatus", (player, msg) =>
            {
                RaceDay(player);
                JsonObject status = new JsonObject
                {
                    ["status"] = RaceOpen, ["allow"] = true, ["times"] = player.RaceTimes, ["token"] = player.RaceBullets, ["score"] = player.RaceScore,
                };
                if (player.RaceTimes > 0)
                    status["cost"] = new JsonObject { [Player.DiamondId.ToString()] = Player.RaceJoinCost };
                return status;
            });

            Route sitDown = Connector["gameFrame.frameHandler.requestSitDown"];
            Connector["gameFrame.frameHandler.requestSitDown"] = (session, msg) =>
            {
                Player player = session.Player;
                if (player == null || Json.Int(msg, "roomID") != NuclearMatchRoom)
                    return sitDown(session, msg);
                RaceDay(player);
                if (player.RaceBullets == 0)
                {
                    if (player.RaceTimes > 0 && !Pay(player, new JsonObject { [Player.DiamondId.ToString()] = Player.RaceJoinCost }))
                        return new JsonObject { ["result"] = 1 };
                    player.RaceTimes++;
                    player.RaceBullets = Player.RaceBulletsPerChallenge;
                    player.RaceScore = 0;
                }
                Leave(player);
                Table table = new Table(NuclearMatchRoom, player);
                table.Seats[1] = table.Seats[2] = null;
                player.Table = table;
                JsonObject self = table.Seats[0].Info();
                self["token"] = player.RaceBullets;
                self["score"] = player.RaceScore;
                session.Push("sitDownSuccess", new JsonObject
                {
                    ["roomID"] = NuclearMatchRoom, ["tableID"] = table.TableId, ["chairID"] = 0, ["sceneID"] = 0, ["list"] = new JsonArray(self),
                });
                table.Timer = new Timer(state => Tick(session, table), null, 250, 250);
                return new JsonObject { ["result"] = 0 };
            };

            Bound("plaza.plazaHandler.hDailyRaceRankList", (player, msg) =>
            {
                RaceDay(player);
                List<KeyValuePair<Player, long>> ranking = m_store.RaceRanking(false);
                JsonArray front = new JsonArray(), behind = new JsonArray();
                for (int rank = 1; rank <= Math.Min(5, ranking.Count); rank++)
                    front.Add(new JsonObject { ["nickName"] = ranking[rank - 1].Key.NickName, ["score"] = ranking[rank - 1].Value });
                // the rows below the first five: the score at the last rank of each
                foreach (KeyValuePair<string, JsonNode> row in Tables.Get("nuclearMatchDailyRank"))
                {
                    string[] show = Json.Str(row.Value.AsObject(), "show").Split('-');
                    int last = int.Parse(show[show.Length - 1]);
                    if (int.Parse(row.Key) > 5 && last <= ranking.Count)
                        behind.Add(new JsonObject { ["rank"] = last, ["score"] = ranking[last - 1].Value });
                }
                return new JsonObject
                {
                    ["frontList"] = front, ["behindList"] = behind, ["selfRank"] = SelfRank(player, ranking), ["date"] = m_store.RaceDate(m_store.RaceDayNow()),
                };
            });
            Bound("plaza.plazaHandler.hWeeklyRaceRankList", (player, msg) =>
            {
                RaceDay(player);
                List<KeyValuePair<Player, long>> ranking = m_store.RaceRanking(true);
                JsonArray front = new JsonArray();
                for (int rank = 1; rank <= Math.Min(Tables.Get("nuclearMatchWeeklyRank").Count, ranking.Count); rank++)
                    front.Add(new JsonObject { ["nickName"] = ranking[rank - 1].Key.NickName, ["score"] = ranking[rank - 1].Value });
                return new JsonObject { ["frontList"] = front, ["selfRank"] = SelfRank(player, ranking) };
            });

            Bound("plaza.plazaHandler.hRaceRankAwardList", (player, msg) =>
            {
                RaceDay(player);
                JsonArray list = new JsonArray();
                foreach (RaceAward award in player.RaceAwards)
                {
                    list.Add(new JsonObject
                    {
                        ["id"] = award.Id, ["type"] = award.Type, ["rank"] = award.Rank, ["date"] = award.Date,
                        ["status"] = award.Gained ? 2 : 1, ["award"] = award.Award.DeepClone(),
                    });
                }
                return new JsonObject { ["result"] = 0, ["list"] = list };
            });
            Bound("plaza.plazaHandler.hGainRaceRankAward", (player, msg) =>
            {
                RaceAward award = player.RaceAwards.Find(a => a.Id == Json.Int(msg, "id"));
                if (award == null || award.Gained)
                    return new JsonObject { ["result"] = 1 };
                award.Gained = true;
                player.Add(award.Award);
                m_store.PushBag(player);
                return new JsonObject { ["result"] = 0, ["award"] = award.Award.DeepClone() };
            });
        }

        /// <summary>The race days that ended are closed, a new day's challenges counted afresh, a round whose last
        /// bullets are in settled.</summary>
        void RaceDay(Player player)
        {
            if (player.RaceSettleAt <= DateTime.UtcNow)
                SettleRace(player);
            m_store.CloseRaceDays();
            int day = m_store.RaceDayNow();
            if (player.RaceDay != day)
            {
                player.RaceDay = day;
                player.RaceTimes = player.RaceBullets = 0;
                player.RaceScore = 0;
            }
        }

        JsonObject SelfRank(Player player, List<KeyValuePair<Player, long>> ranking)
        {
            int index = ranking.FindIndex(e => e.Key == player);
            return new JsonObject { ["rank"] = index + 1, ["score"] = index < 0 ? 0 : ranking[index].Value };
        }

        /// <summary>A shot at the match: one bullet; the last one starts the settlement's wait.</summary>
        void RaceShot(Seat seat, JsonObject msg)
        {
            Player player = seat.Player;
            if (player.RaceBullets <= 0)
                return;
            seat.Bullets[Json.Int(msg, "gunID")] = Math.Max(1, Json.Int(msg, "gunValue", 1));
            if (--player.RaceBullets == 0)
                player.RaceSettleAt = DateTime.UtcNow + RaceLastBullets;
        }

        /// <summary>The settlement: the round's score with its bonuses, counted for the rankings; its onRaceCalculate.</summary>
        JsonObject SettleRace(Player player)
        {
            player.RaceSettleAt = DateTime.MaxValue;
            // the round is over: a bullet still flying scores no more
            if (player.Table != null && player.Table.RoomId == NuclearMatchRoom)
                player.Table.Seats[0].Bullets.Clear();
            double vipAdd = player.Vip * 0.01, timesAdd = Math.Min(0.2, (player.RaceTimes - 1) * 0.05);
            long final = (long)(player.RaceScore * (1 + vipAdd + timesAdd));
            m_store.RaceScore(player, final);
            List<KeyValuePair<Player, long>> ranking = m_store.RaceRanking(false);
            JsonObject rank = SelfRank(player, ranking);
            JsonObject award = Store.RaceAwardOf(false, Json.Int(rank, "rank"));
            if (award != null)
                rank["award"] = award;
            return new JsonObject { ["finalScore"] = final, ["vip_add"] = vipAdd, ["times_add"] = timesAdd, ["dailyRank"] = rank };
        }

        /// <summary>A nuclear match table's tick: the round is settled once its time after the last bullet has come.</summary>
        void TickRace(Session session, Table table)
        {
            if (table.RoomId == NuclearMatchRoom && session.Player.RaceSettleAt <= DateTime.UtcNow)
                session.Push("onRaceCalculate", SettleRace(session.Player));
        }
    }
}
