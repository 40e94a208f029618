// Stands in for the game's servers: the mailbox (EmailMgr): the list, and claiming or deleting one mail or all.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>quitPush types: claim one, delete one, claim all, delete all (those without attachment).</summary>
        const int ClaimOne = 0, DeleteOne = 1, ClaimAll = 2, DeleteAll = 3;

        void AddMail()
        {
            Bound("gameFrame.mailHandler.addPush", (player, msg) => player.MailList());
            Bound("gameFrame.mailHandler.quitPush", (session, player, msg) =>
            {
                int id = Json.Int(msg, "id"), type = Json.Int(msg, "type");
                bool done;
                switch (type)
                {
                    case ClaimOne:
                        done = player.ClaimMail(id);
                        break;
                    case DeleteOne:
                        done = player.Mails.Remove(id);
                        break;
                    case ClaimAll:
                        done = player.Mails.Keys.ToList().Count(player.ClaimMail) > 0;
                        break;
                    case DeleteAll:
                        List<int> read = player.Mails.Where(mail => mail.Value.Goods.Count == 0).Select(mail => mail.Key).ToList();
                        read.ForEach(key => player.Mails.Remove(key));
                        done = read.Count > 0;
                        break;
                    default:
                        done = false;
                        break;
                }
                if (done && (type == ClaimOne || type == ClaimAll))
                    session.Push("onModifyBag", player.Bag());
                return new JsonObject { ["result"] = done ? 0 : -1 };
            });
        }
    }
}
