// Stands in for the game's servers: the daily rewards' requests (UIDailyCardItem, UIActivityBoxItem, UITurnTable,
// UITommorrowMgr/UITomorrowAward, LuckyPaketMgr, LotteryMgr/UILottery, NetMgr's invite calls), from the signAward,
// active, lunpan, luckyPacket, lottery and recomAward tables. Gold, diamonds and items go to the bag and are
// pushed to the client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>The tomorrow gift's awards (the servers' own setting: no table holds them).</summary>
        static readonly JsonObject TomorrowGift = new JsonObject { ["1001"] = 20000, ["4011"] = 2, ["8201"] = 5 };

        readonly Random m_random = new Random();
        /// <summary>The wheel's top prizes won, newest last (the winners' ticker).</summary>
        readonly JsonArray m_bigPrizes = new JsonArray();

        void AddRewards()
        {
            Bound("gameFrame.getRewardHandler.gainDailyReward", (session, player, msg) =>
            {
                JsonObject card = Tables.Row("signAward", player.LoginDays);
                if (player.OnWheel || player.DailyRewardTaken || card == null)
                    return new JsonObject { ["result"] = 1 };
                player.Add(card["award"].AsObject());
                player.Add(card["active"].AsObject());
                player.SignIns++;
                player.LastDailyReward = DateTime.Today;
                session.Push("onModifyBag", player.Bag());
                session.Push("onModifyPlayers", new JsonObject { ["isGetReward"] = 1 });
                return new JsonObject { ["result"] = 0 };
            });
            Bound("gameFrame.getRewardHandler.gainBoxReward", (session, player, msg) =>
            {
                JsonObject box = Tables.Row("active", player.BoxRewardId);
                long demand = (long)First(box["activeDemand"].AsObject()).Value;
                if (player.BoxesDone || !player.Take(Player.ActivityId, demand))
                    return new JsonObject { ["status"] = 1 };
                // each item of the box: an amount from its least to its most
                JsonObject award = new JsonObject();
                foreach (KeyValuePair<string, JsonNode> least in box["minAward"].AsObject())
                {
                    long most = Math.Max((long)least.Value, (long)(box["maxAward"][least.Key] ?? least.Value));
                    award[least.Key] = m_random.NextInt64((long)least.Value, most + 1);
                }
                player.Add(award);
                int opened = player.BoxRewardId, next = Json.Int(box, "next");
                if (next > 0)
                    player.BoxRewardId = next;
                else
                    player.BoxesDone = true;
                session.Push("onModifyBag", player.Bag());
                session.Push("onModifyPlayers", new JsonObject { ["boxRewardId"] = player.BoxRewardId });
                return new JsonObject { ["status"] = 0, ["boxRewardId"] = opened, ["data"] = award };
            });

            // the wait is the client's own countdown (UIBoxView); the stages are paid in order, once each, doubled for VIPs
            Bound("gameFrame.getRewardHandler.gainOnLineReward", (session, player, msg) =>
            {
                JsonObject stage = Tables.Row("onLine", player.OnlineRewardId);
                if (stage == null || Json.Int(msg, "onLineRewardID") != player.OnlineRewardId)
                    return new JsonObject { ["result"] = 1 };
                foreach (KeyValuePair<string, JsonNode> item in stage["award"].AsObject())
                    player.Add(int.Parse(item.Key), (long)item.Value * (player.Vip > 0 ? 2 : 1));
                player.OnlineRewardId++;
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = 0 };
            });

            Bound("gameFrame.getRewardHandler.gainPanReward", (session, player, msg) =>
            {
                if (!player.OnWheel || player.DailyRewardTaken)
                    return new JsonObject { ["code"] = 2 };
                JsonArray plant = Tables.Row("lunpan", player.Day)["plant"].AsArray();
                int index = m_random.Next(plant.Count);
                JsonObject award = plant[index]["award"].AsObject();
                player.Add(award);
                player.LastDailyReward = DateTime.Today;
                if (Json.Str(plant[index].AsObject(), "isTopPrize") == "true")
                {
                    KeyValuePair<string, JsonNode> prize = First(award);
                    m_bigPrizes.Add(new JsonObject { ["name"] = player.NickName, ["item"] = int.Parse(prize.Key), ["count"] = (long)prize.Value });
                }
                session.Push("onModifyBag", player.Bag());
                session.Push("onModifyPlayers", new JsonObject { ["newUserPanTimes"] = player.PanTimes, ["isGetReward"] = 1 });
                return new JsonObject { ["code"] = 0, ["index"] = index };
            });
            Bound("gameFrame.getRewardHandler.panRewardBigHistory", (player, msg) => new JsonObject { ["history"] = m_bigPrizes.DeepClone() });

            // the first two days; it can be taken from the second (awardStatus 1), before that it is to come (0)
            Bound("gameFrame.frameHandler.getTomorrowGiftInfo", (player, msg) =>
                player.TomorrowGiftTaken || player.Day > 2 ? new JsonObject { ["isShow"] = false }
                : new JsonObject { ["isShow"] = true, ["awardList"] = TomorrowGift.DeepClone(), ["awardStatus"] = player.Day == 2 ? 1 : 0 });
            Bound("gameFrame.frameHandler.getTomorrowGiftAward", (session, player, msg) =>
            {
                if (player.TomorrowGiftTaken || player.Day != 2)
                    return new JsonObject { ["result"] = 1 };
                player.TomorrowGiftTaken = true;
                player.Add(TomorrowGift);
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = 0 };
            });

            Bound("plaza.plazaHandler.getLuckyInfo", (player, msg) => LuckyInfo(player));
            Bound("plaza.plazaHandler.openLuckyAward", (session, player, msg) =>
            {
                DateTime start;
                int id = CurrentRound(out start);
                if (Json.Int(msg, "luckyID") != id || !player.LuckyPacketsOpened.Add(start))
                    return new JsonObject { ["result"] = false, ["code"] = 1 };
                // a big packet (type 1) holds diamonds, the others gold
                JsonObject award = Json.Int(Tables.Row("luckyPacket", id), "type", 0) == 1
                    ? new JsonObject { [Player.DiamondId.ToString()] = m_random.Next(5, 21) }
                    : new JsonObject { [Player.GoldId.ToString()] = m_random.Next(2, 9) * 1000 };
                player.Add(award);
                session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = true, ["award"] = award };
            });

            // the lottery opens (result 1) while the fish cards pay for its cheapest table; a draw pays one award of the table
            Bound("plaza.plazaHandler.dealLuckyDraw", (player, msg) =>
                new JsonObject { ["result"] = player.Count(Player.ExchangePointId) >= LotteryCost(0) ? 1 : 0 });
            Bound("plaza.plazaHandler.rotatingDisk", (session, player, msg) =>
            {
                JsonObject table = Tables.Row("lottery", Json.Int(msg, "id"));
                if (table == null || !player.Take(Player.ExchangePointId, LotteryCost(Json.Int(msg, "id"))))
                    return new JsonObject();
                JsonObject awards = table["award"].AsObject();
                KeyValuePair<string, JsonNode> prize = awards.ElementAt(m_random.Next(awards.Count));
                JsonObject award = new JsonObject { [prize.Key] = (long)prize.Value };
                player.Add(award);
                session.Push("onModifyBag", player.Bag());
                session.Push("onModifyPlayers", new JsonObject { ["entityScore"] = player.Count(Player.ExchangePointId) });
                return new JsonObject { ["award"] = award };
            });

            Bound("gameFrame.playerHandler.recommendHomePage", (player, msg) => new JsonObject
            {
                ["inviteCode"] = player.Uid.ToString(),
                ["recommendNum"] = player.Recommends,
                ["isGainRecommedAward"] = player.Recommended ? 1 : 0,
                ["awardJson"] = new JsonObject(),
            });
            Bound("gameFrame.playerHandler.beRecommend", (session, player, msg) => Recommend(session, player, msg));
            Bound("gameFrame.playerHandler.recommendToFriends", (session, player, msg) => Recommend(session, player, msg));
        }

        /// <summary>The fish cards a lottery table costs.</summary>
        static long LotteryCost(int id)
        {
            return (long)Tables.Row("lottery", id)["cost"][Player.ExchangePointId.ToString()];
        }

        /// <summary>The lucky-packet round now: each opens at its start time and lasts until the next round's
        /// start (the day's last until the first of the next day). Its id, and the time it started.</summary>
        static int CurrentRound(out DateTime start)
        {
            int id = 0;
            start = DateTime.MinValue;
            DateTime now = DateTime.Now;
            foreach (KeyValuePair<string, JsonNode> round in Tables.Get("luckyPacket"))
            {
                DateTime at = DateTime.Today + TimeSpan.Parse(Json.Str(round.Value.AsObject(), "startTime"));
                if (at > now)
                    at = at.AddDays(-1);
                if (at > start)
                {
                    start = at;
                    id = int.Parse(round.Key);
                }
            }
            return id;
        }

        /// <summary>Each round's packet: 0 to open, -1 opened, -2 not yet open today, -3 missed; and the time (ms)
        /// until the current round closes.</summary>
        static JsonObject LuckyInfo(Player player)
        {
            DateTime start;
            int current = CurrentRound(out start);
            DateTime close = DateTime.MaxValue;
            JsonObject info = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> round in Tables.Get("luckyPacket"))
            {
                DateTime at = DateTime.Today + TimeSpan.Parse(Json.Str(round.Value.AsObject(), "startTime"));
                DateTime next = at > start ? at : at.AddDays(1);
                if (next < close)
                    close = next;
                int id = int.Parse(round.Key);
                if (id == current)
                    at = start;
                info[round.Key] = player.LuckyPacketsOpened.Contains(at) ? -1 : id == current ? 0 : at > DateTime.Now ? -2 : -3;
            }
            return new JsonObject { ["info"] = info, ["nextCloseTime"] = (long)(close - DateTime.Now).TotalMilliseconds, ["nextOpenTime"] = (long)(close - DateTime.Now).TotalMilliseconds };
        }

        /// <summary>Another player's invite (or promotion) code, taken once: the recommend award.</summary>
        JsonObject Recommend(Session session, Player player, JsonObject msg)
        {
            int uid;
            Player inviter = int.TryParse(Json.Str(msg, "inviteCode"), out uid) ? m_store.GetPlayer(uid) : null;
            if (inviter == null || inviter == player)
                return new JsonObject { ["result"] = false, ["message"] = "邀请码无效" };
            if (player.Recommended)
                return new JsonObject { ["result"] = false, ["message"] = "您已领取过邀请奖励" };
            player.Recommended = true;
            inviter.Recommends++;
            player.Add(Tables.Row("recomAward", 0)["award"].AsObject());
            session.Push("onModifyBag", player.Bag());
            return new JsonObject { ["result"] = true, ["message"] = "兑换成功，奖励已放入背包" };
        }
    }
}
