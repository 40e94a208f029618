// Stands in for the game's servers: chat. A horn (item 3101) used through usePropOnTable carries a world chat
// line, which goes to every player online as a marquee message (onLoopMsg {worldChat}); a table's quick chat or
// emoji (sendChatMsgNew) goes to the others at the player's table (onSendChatMsgNew {chairID, chatInfo}).
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int HornId = 3101;

        void AddChat()
        {
            Bound("gameFrame.playerHandler.usePropOnTable", (player, msg) =>
            {
                int item = Json.Int(msg, "itemID");
                if (player.Count(item) < 1)
                    return new JsonObject { ["result"] = 1 };
                player.Add(item, -1);
                m_store.PushBag(player);
                if (item == HornId)
                    m_store.PushAll("onLoopMsg", new JsonObject { ["worldChat"] = Json.Str(msg["data"] as JsonObject, "chatMsg") });
                return new JsonObject { ["result"] = 0 };
            });
            Bound("gameFrame.frameHandler.sendChatMsgNew", (player, msg) =>
            {
                if (player.Table == null)
                    return new JsonObject { ["result"] = -1 };
                JsonObject chat = new JsonObject { ["chairID"] = Json.Int(msg, "chairID"), ["chatInfo"] = Json.Str(msg, "chatInfo") };
                foreach (Seat seat in player.Table.Seats)
                {
                    if (seat != null && seat.Player != null && seat.Player != player)
                        m_store.Push(seat.Player.Uid, "onSendChatMsgNew", (JsonObject)chat.DeepClone());
                }
                return new JsonObject { ["result"] = 0 };
            });
        }
    }
}
