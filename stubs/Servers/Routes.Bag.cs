// Stands in for the game's servers: gifting bag items to another player by nickname (UIDonateView). The gift
// leaves the giver's bag and reaches the other player as a mail whose attachment is the items.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>donateByNickName results as UIDonateView.ResponseDonate names them.</summary>
        const int DonateVipLimit = -1, DonateBelowMinimum = -2, DonateNotAllowed = -3, DonateLack = -4, DonateNoNickName = -5, DonateSelf = -6;

        void AddBag()
        {
            Bound("gameFrame.playerHandler.donateByNickName", (session, player, msg) =>
            {
                Player taker = m_store.FindByNickName(Json.Str(msg, "nickName"));
                JsonObject items = msg["itemList"] as JsonObject ?? new JsonObject();
                int result = Donate(player, taker, items);
                if (result == 0)
                {
                    session.Push("onModifyBag", player.Bag());
                    m_store.Push(taker.Uid, "onNotifyNewMail", new JsonObject());
                }
                return new JsonObject { ["result"] = result };
            });
        }

        /// <summary>Checks the giver's VIP, the other player and each item's minimum and count, then moves the items.</summary>
        static int Donate(Player giver, Player taker, JsonObject items)
        {
            if (Json.Int(Tables.Get("vip")[giver.Vip.ToString()] as JsonObject, "donate", 0) == 0)
                return DonateVipLimit;
            if (taker == null)
                return DonateNoNickName;
            if (taker == giver)
                return DonateSelf;
            foreach (KeyValuePair<string, JsonNode> item in items)
            {
                int id = int.Parse(item.Key), count = int.Parse(item.Value.ToString());
                int minimum = Json.Int(Tables.Get("item")[item.Key] as JsonObject, "minDonateNums", 0);
                if (minimum <= 0)
                    return DonateNotAllowed;
                if (count < minimum)
                    return DonateBelowMinimum;
                if (giver.Count(id) < count)
                    return DonateLack;
            }
            foreach (KeyValuePair<string, JsonNode> item in items)
            {
                giver.Add(int.Parse(item.Key), -int.Parse(item.Value.ToString()));
                taker.Receive(new Mail
                {
                    TypeId = Mail.GiftType,
                    NickName = giver.NickName,
                    PropName = Json.Str(Tables.Get("item")[item.Key] as JsonObject, "name"),
                    PropNums = item.Value.ToString(),
                    Goods = new JsonObject { [item.Key] = int.Parse(item.Value.ToString()) },
                });
            }
            return 0;
        }
    }
}
