// Stands in for the game's servers: the shop's requests (RechargeCommonApi, MonthCardMgr, ExchangeShop, UIRechargeView).
// Money charges go through the billing (RechargeWeb), which never takes a payment here: nothing is ever charged,
// so no goods have been bought with money and the first-charge offer stays. What is bought with diamonds,
// exchange points or items is paid and given here, from the goods and mall tables.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>Times each exchange-shop goods was bought by anyone (its maxServerLimit counts these).</summary>
        readonly Dictionary<int, int> m_exchangedByAll = new Dictionary<int, int>();

        void AddShop()
        {
            Bound("gameFrame.playerHandler.queryDailyChargeInfo", (player, msg) => new JsonObject { ["lastChargePrice"] = 0, ["totalPrice"] = 0 });
            Bound("gameFrame.playerHandler.getAllChargeStatus", (player, msg) => new JsonObject { ["result"] = new JsonObject() });
            Bound("gameFrame.playerHandler.gainGoodsByCost", GainGoodsByCost);
            Bound("gameFrame.playerHandler.getRookiePackageID", (player, msg) =>
                new JsonObject { ["id"] = Player.RookiePackage, ["activateTime"] = player.Created });
            Bound("gameFrame.frameHandler.getMonthCardInfo", (player, msg) =>
            {
                JsonObject cards = new JsonObject();
                foreach (KeyValuePair<string, MonthCard> card in player.MonthCards)
                    cards[card.Key] = new JsonObject { ["isGainAward"] = card.Value.CanGain, ["remainDays"] = card.Value.RemainDays };
                return cards;
            });
            Bound("gameFrame.frameHandler.getAward", MonthCardAward);
            Bound("gameFrame.playerHandler.getExchangeGoodsList", (player, msg) =>
            {
                JsonObject data = new JsonObject();
                foreach (KeyValuePair<string, JsonNode> row in Tables.Get("mall"))
                {
                    if (Json.Int(row.Value as JsonObject, "tabId", 0) == 1)
                        data[row.Key] = ExchangeCounts(player, int.Parse(row.Key));
                }
                return new JsonObject { ["result"] = 0, ["data"] = data };
            });
            Bound("gameFrame.playerHandler.buyGoodsFromShop", BuyGoodsFromShop);
            Bound("gameFrame.playerHandler.getExchangeGoodsRecord", (player, msg) =>
                new JsonObject { ["result"] = 0, ["data"] = player.ExchangeRecords.DeepClone() });
        }

        /// <summary>The client's bag and player fields after a change.</summary>
        static void Changed(Session session, Player player)
        {
            session.Push("onModifyBag", player.Bag());
            session.Push("onModifyPlayers", new JsonObject { ["entityScore"] = player.Count(Player.ExchangePointId), ["fatigue"] = player.Count(Player.FatigueId) });
        }

        /// <summary>Goods bought with diamonds (mallItemType 0): price in diamonds, realNums of its item.</summary>
        JsonObject GainGoodsByCost(Session session, Player player, JsonObject msg)
        {
            int id = Json.Int(msg, "goodsID");
            JsonObject goods = Tables.Row("goods", id);
            bool paid = goods != null && Json.Int(goods, "mallItemType") == 0 && player.Take(Player.DiamondId, Json.Int(goods, "price"));
            if (paid)
            {
                player.Add(Json.Int(goods, "itemId"), Json.Int(goods, "realNums"));
                Changed(session, player);
            }
            return new JsonObject { ["result"] = paid, ["goodsID"] = id };
        }

        /// <summary>A card's daily award (monthCard table by the card's goods id): status 1 and the awards, else 0.</summary>
        JsonObject MonthCardAward(Session session, Player player, JsonObject msg)
        {
            string type = Json.Str(msg, "cardType");
            MonthCard card;
            JsonObject row = Tables.Row("monthCard", Json.Int(msg, "cardType"));
            if (row == null || !player.MonthCards.TryGetValue(type, out card) || !card.CanGain || card.RemainDays <= 0)
                return new JsonObject { ["status"] = 0 };
            JsonObject award = row["award"].AsObject();
            card.CanGain = false;
            card.RemainDays--;
            player.Add(award);
            Changed(session, player);
            return new JsonObject { ["status"] = 1, ["awards"] = award.DeepClone() };
        }

        JsonObject ExchangeCounts(Player player, int id)
        {
            int times, all;
            player.Exchanged.TryGetValue(id, out times);
            m_exchangedByAll.TryGetValue(id, out all);
            int max = Json.Int(Tables.Row("mall", id), "maxServerLimit", 0);
            return new JsonObject { ["times"] = times, ["serverLimit"] = max > 0 ? max - all : -1 };
        }

        /// <summary>Exchange-shop goods (mall table): checks the shop is open, the limits, the VIP level and the cost.
        /// Items (type 1) go to the bag; phone credit (2) and real goods (3) are recorded with the form's info.</summary>
        JsonObject BuyGoodsFromShop(Session session, Player player, JsonObject msg)
        {
            int id = Json.Int(msg, "goodsId");
            JsonObject row = Tables.Row("mall", id);
            string refusal = null;
            if (row == null || Json.Str(row, "openExchange") != "true")
                refusal = "EXCHANGEHINT_001";
            else
            {
                JsonObject counts = ExchangeCounts(player, id);
                int limit = Json.Int(row, "limit", 0);
                if (Json.Int(row, "maxServerLimit", 0) > 0 && (int)counts["serverLimit"] <= 0)
                    refusal = "EXCHANGEHINT_007";
                else if (limit > 0 && (int)counts["times"] >= limit)
                    refusal = "EXCHANGEHINT_002";
                // no one has paid for a VIP level here
                else if (Json.Int(row, "vip", 0) > 0)
                    refusal = "贵族等级不足";
            }
            KeyValuePair<string, JsonNode> cost = refusal == null ? First(row["cost"].AsObject()) : default;
            if (refusal == null && !player.Take(int.Parse(cost.Key), (long)cost.Value))
                refusal = "兑换所需的道具不足";
            if (refusal != null)
                return new JsonObject { ["result"] = false, ["message"] = refusal };

            int type = Json.Int(row, "type", 1);
            if (type == 1)
                player.Add(row["goods"].AsObject());
            player.Exchanged[id] = (player.Exchanged.TryGetValue(id, out int times) ? times : 0) + 1;
            m_exchangedByAll[id] = (m_exchangedByAll.TryGetValue(id, out int all) ? all : 0) + 1;
            string info = Json.Str(msg, "info");
            player.ExchangeRecords.Add(new JsonObject
            {
                ["id"] = id,
                ["time"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                ["info"] = info.Length > 0 ? Json.Parse(info) : new JsonObject(),
            });
            Changed(session, player);
            return new JsonObject { ["result"] = true, ["message"] = new JsonObject { [id.ToString()] = ExchangeCounts(player, id) } };
        }

        static KeyValuePair<string, JsonNode> First(JsonObject table)
        {
            foreach (KeyValuePair<string, JsonNode> pair in table)
                return pair;
            return default;
        }
    }
}
