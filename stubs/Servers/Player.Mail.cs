// Stands in for the game's servers: the player's mailbox (what gameFrame.mailHandler.addPush lists).
// A new player finds a welcome mail and a rank award with attachments, and two notices without one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class Mail
    {
        /// <summary>Mail template ids of the client's "Mail" table.</summary>
        public const int SystemType = 1, RankType = 2, GiftType = 3;

        public int TypeId;
        public long SendTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public int EffectiveDays = 7;
        public int Rank;
        public string Desc = string.Empty;
        /// <summary>A gift's giver, the item's name and count (the template's nickName, propName, propNumber).</summary>
        public string NickName = string.Empty, PropName = string.Empty, PropNums = string.Empty;
        /// <summary>Item id -> count; empty once claimed (or for a mail that never had any).</summary>
        public JsonObject Goods = new JsonObject();
    }

    internal sealed partial class Player
    {
        public readonly SortedDictionary<int, Mail> Mails = new SortedDictionary<int, Mail>
        {
            [1] = new Mail { TypeId = Mail.SystemType, Goods = new JsonObject { ["1001"] = 5000, ["2001"] = 20, ["3101"] = 2, ["8201"] = 10 } },
            [2] = new Mail { TypeId = Mail.RankType, Rank = 3, Goods = new JsonObject { ["5003"] = 10 } },
            [3] = new Mail { TypeId = Mail.SystemType, Desc = "欢迎来到捕鱼世界" },
            [4] = new Mail { TypeId = Mail.SystemType, Desc = "新版本已上线" },
        };

        /// <summary>The mailbox as the client's EmailMgr.Refresh reads it.</summary>
        public JsonObject MailList()
        {
            JsonObject mails = new JsonObject();
            foreach (KeyValuePair<int, Mail> mail in Mails)
            {
                mails[mail.Key.ToString()] = new JsonObject
                {
                    ["haveGoods"] = mail.Value.Goods.Count > 0 ? 1 : 0,
                    ["typeId"] = mail.Value.TypeId,
                    ["sendTime"] = mail.Value.SendTime,
                    ["effectiveDays"] = mail.Value.EffectiveDays,
                    ["rank"] = mail.Value.Rank,
                    ["desc"] = mail.Value.Desc,
                    ["nickName"] = mail.Value.NickName,
                    ["propName"] = mail.Value.PropName,
                    ["propNums"] = mail.Value.PropNums,
                    ["goods"] = mail.Value.Goods.DeepClone(),
                };
            }
            return new JsonObject { ["result"] = 0, ["mails"] = mails };
        }

        /// <summary>Puts a new mail in the mailbox, under the next id.</summary>
        public void Receive(Mail mail)
        {
            Mails[Mails.Count == 0 ? 1 : Mails.Keys.Last() + 1] = mail;
        }

        /// <summary>Moves a mail's attachment into the bag; false when there is no such mail or nothing to claim.</summary>
        public bool ClaimMail(int id)
        {
            Mail mail;
            if (!Mails.TryGetValue(id, out mail) || mail.Goods.Count == 0)
                return false;
            Add(mail.Goods);
            Mails.Remove(id);
            return true;
        }
    }
}
