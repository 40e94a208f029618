// Stands in for the game's servers: the guild handler (guild.guildHandler.*): create, find, apply and approve,
// members and posts, settings, upgrade, promotion, the red-packet pool, weekly tasks and boxes, the message feed
// and puzzle-piece deals. Answers {result} (0 success, else the code the client shows as POPS_GUILD_MESSAGE_<code>).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>Result codes: name taken, already in a guild, no such guild, below the entry limits, guild full,
        /// not allowed, application gone, not enough items, level cap or too little experience, not a member,
        /// task or box not claimable, no admin, own deal, wanted piece missing, deal gone.</summary>
        const int NameTaken = 1, InGuild = 2, NoGuild = 3, BelowLimit = 4, Full = 5, NotAllowed = 7, NoApply = 8,
            NoItems = 9, CannotUpgrade = 10, NotMember = 11, NotClaimable = 12, NoAdmin = 15,
            OwnDeal = 20, NoPiece = 21, DealGone = 22;

        static JsonObject Result(int result)
        {
            return new JsonObject { ["result"] = result };
        }

        static JsonObject Data(JsonNode data)
        {
            return new JsonObject { ["result"] = 0, ["data"] = data };
        }

        /// <summary>Adds a guild route for a player in a guild; outside one it answers NotMember.</summary>
        void InGuildRoute(string route, Func<Player, Guild, JsonObject, JsonObject> handler)
        {
            Bound("guild.guildHandler." + route, (player, msg) =>
            {
                player.LastSeen = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                Guild guild = m_store.FindGuild(player.GuildId);
                return guild == null ? Result(NotMember) : handler(player, guild, msg);
            });
        }

        /// <summary>Counts a guild task event and pushes the player's tasks (onGuildTask).</summary>
        void TaskEvent(Player player, int ev)
        {
            player.TaskEvent(ev);
            m_store.Push(player.Uid, "onGuildTask", player.Tasks());
        }

        bool NameUsed(string name)
        {
            return m_store.Guilds.Any(g => g.Name == name);
        }

        /// <summary>Takes the cost from the bag and pushes the bag; false when it is not there.</summary>
        bool Pay(Player player, JsonObject cost)
        {
            foreach (KeyValuePair<string, JsonNode> item in cost)
            {
                if (player.Count(int.Parse(item.Key)) < long.Parse(item.Value.ToString()))
                    return false;
            }
            foreach (KeyValuePair<string, JsonNode> item in cost)
                player.Add(int.Parse(item.Key), -long.Parse(item.Value.ToString()));
            m_store.PushBag(player);
            return true;
        }

        void AddGuild()
        {
            Bound("guild.guildHandler.hGetSelfGuild", (player, msg) =>
            {
                Guild guild = m_store.FindGuild(player.GuildId);
                if (guild == null)
                    return Result(NotMember);
                // coming to the guild each day is its sign-in task
                if (player.SignDay != DateTime.Today)
                {
                    player.SignDay = DateTime.Today;
                    TaskEvent(player, 1);
                }
                player.LastSeen = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                return Data(new JsonObject { ["member"] = player.Member(guild), ["guild"] = m_store.GuildInfo(guild) });
            });
            Bound("guild.guildHandler.hCreateGuild", (player, msg) =>
            {
                JsonObject config = Tables.Get("guildconfig");
                string name = Json.Str(msg, "name");
                if (m_store.FindGuild(player.GuildId) != null)
                    return Result(InGuild);
                if (name.Length == 0 || NameUsed(name))
                    return Result(NameTaken);
                if (!Pay(player, config["create_cost"].AsObject()))
                    return Result(NoItems);
                Guild guild = m_store.CreateGuild(player, name);
                JsonObject entry = msg["entryCriteria"] as JsonObject;
                guild.Badge = Json.Int(msg, "badge", 1);
                guild.EntryLevel = Json.Int(entry, "level", 0);
                guild.EntryVip = Json.Int(entry, "vip_level", 0);
                return Result(0);
            });
            Bound("guild.guildHandler.hGuildRecommend", (player, msg) =>
            {
                int limit = Json.Int(msg, "limit", 5), page = Json.Int(msg, "page", 0);
                IEnumerable<Guild> open = m_store.Guilds.Where(g => g.Members.Count < g.MemberTopLimit).OrderBy(g => g.Id);
                return Data(new JsonArray(open.Skip(page * limit).Take(limit).Select(g => (JsonNode)m_store.GuildInfo(g)).ToArray()));
            });
            Bound("guild.guildHandler.hSearchGuild", (player, msg) =>
            {
                Guild guild = m_store.FindGuild(Json.Int(msg, "gid"));
                return guild == null ? Result(NoGuild) : Data(m_store.GuildInfo(guild));
            });
            Bound("guild.guildHandler.hGuildJoinApply", (player, msg) =>
            {
                if (m_store.FindGuild(player.GuildId) != null)
                    return Result(InGuild);
                int result = NoGuild;
                foreach (JsonNode gid in msg["gids"] as JsonArray ?? new JsonArray())
                {
                    Guild guild = m_store.FindGuild((int)gid);
                    result = guild == null ? NoGuild
                        : player.Level < guild.EntryLevel ? BelowLimit
                        : guild.Members.Count >= guild.MemberTopLimit ? Full : 0;
                    if (result == 0 && !guild.Applies.Contains(player.Uid))
                        guild.Applies.Add(player.Uid);
                }
                return Result(result);
            });
            Bound("guild.guildHandler.hFetchGuildMessage", (player, msg) =>
            {
                Guild guild = m_store.FindGuild(player.GuildId);
                return guild == null ? Result(NotMember) : Data(new JsonArray(guild.Messages.Select(m => m.DeepClone()).ToArray()));
            });
            AddGuildManagement();
            AddGuildTasks();
            AddGuildDeals();
        }

        void AddGuildManagement()
        {
            InGuildRoute("hGetJoinApplyByGuild", (player, guild, msg) =>
            {
                if (guild.PostOf(player.Uid) == Post.Member)
                    return Result(NotAllowed);
                return Data(new JsonArray(guild.Applies.Select(uid => (JsonNode)new JsonObject { ["player"] = m_store.GetPlayer(uid).Member(null) }).ToArray()));
            });
            InGuildRoute("hGuildApplyHandle", (player, guild, msg) =>
            {
                int uid = Json.Int(msg, "uid");
                Player applicant = m_store.GetPlayer(uid);
                if (guild.PostOf(player.Uid) == Post.Member)
                    return Result(NotAllowed);
                if (!guild.Applies.Remove(uid) || applicant == null || m_store.FindGuild(applicant.GuildId) != null)
                    return Result(NoApply);
                if (Json.Str(msg, "result") != "true")
                    return Result(0);
                if (guild.Members.Count >= guild.MemberTopLimit)
                    return Result(Full);
                m_store.Join(guild, applicant);
                return Result(0);
            });
            InGuildRoute("hGetMembersByGuild", (player, guild, msg) => Data(m_store.Members(guild, guild.Members)));
            InGuildRoute("hQuitGuild", (player, guild, msg) =>
            {
                m_store.Leave(guild, player, "离开了公会", 2);
                return Result(0);
            });
            // the president hands the post to the admin, or names or removes the one admin
            InGuildRoute("hResetPresident", (player, guild, msg) =>
            {
                if (guild.PostOf(player.Uid) != Post.President)
                    return Result(NotAllowed);
                if (guild.Admin == 0)
                    return Result(NoAdmin);
                guild.President = guild.Admin;
                guild.Admin = 0;
                return Result(0);
            });
            InGuildRoute("hResetGuildAdmin", (player, guild, msg) =>
            {
                int uid = Json.Int(msg, "uid");
                if (guild.PostOf(player.Uid) != Post.President || uid == player.Uid || !guild.Members.Contains(uid))
                    return Result(NotAllowed);
                guild.Admin = uid;
                return Result(0);
            });
            InGuildRoute("hRemoveGuildAdmin", (player, guild, msg) =>
            {
                if (guild.PostOf(player.Uid) != Post.President)
                    return Result(NotAllowed);
                if (guild.Admin == 0)
                    return Result(NoAdmin);
                guild.Admin = 0;
                return Result(0);
            });
            InGuildRoute("hKickGuilder", (player, guild, msg) =>
            {
                int uid = Json.Int(msg, "uid");
                if (guild.PostOf(player.Uid) == Post.Member || guild.PostOf(uid) != Post.Member || !guild.Members.Contains(uid))
                    return Result(NotAllowed);
                m_store.Leave(guild, m_store.GetPlayer(uid), "被移出了公会", 5);
                return Result(0);
            });
            InGuildRoute("hUpdateGuild", (player, guild, msg) =>
            {
                if (guild.PostOf(player.Uid) != Post.President)
                    return Result(NotAllowed);
                string name = Json.Str(msg, "name");
                if (name.Length > 0)
                {
                    if (NameUsed(name))
                        return Result(NameTaken);
                    if (!Pay(player, Tables.Get("guildconfig")["update_cost"].AsObject()))
                        return Result(NoItems);
                    guild.Name = name;
                }
                JsonObject entry = msg["entryCriteria"] as JsonObject;
                guild.Badge = Json.Int(msg, "badge", guild.Badge);
                guild.EntryLevel = Json.Int(entry, "level", guild.EntryLevel);
                guild.EntryVip = Json.Int(entry, "vip_level", guild.EntryVip);
                if (msg["notice"] != null)
                    guild.Notice = Json.Str(msg, "notice");
                return Result(0);
            });
            InGuildRoute("hUpgradeGuild", (player, guild, msg) =>
            {
                JsonNode next = Tables.Get("guildLevel")[(guild.Level + 1).ToString()];
                if (guild.PostOf(player.Uid) != Post.President)
                    return Result(NotAllowed);
                if (next == null || guild.Exp < (long)next["experience"])
                    return Result(CannotUpgrade);
                if (!Pay(player, next["cost"].AsObject()))
                    return Result(NoItems);
                guild.Level++;
                m_store.GuildMessage(guild, 1, "公会升到了" + guild.Level + "级", new JsonObject { ["kind"] = 3 });
                return Result(0);
            });
            // promotion: items given for the guild's active value, ranked over all guilds
            Bound("guild.guildHandler.hGuildExtend", (player, msg) =>
                Data(new JsonArray(m_store.Guilds.OrderByDescending(g => g.Active).ThenBy(g => g.Id).Select(g => (JsonNode)m_store.GuildInfo(g)).ToArray())));
            InGuildRoute("hGuildPromoteActive", (player, guild, msg) =>
            {
                JsonNode promote = Tables.Get("guildconfig")["promote_active"][Json.Str(msg, "id")];
                if (promote == null || !Pay(player, promote["cost"].AsObject()))
                    return Result(NoItems);
                guild.Active += (long)promote["active"];
                player.Devote += (long)promote["active"];
                TaskEvent(player, 3);
                return Result(0);
            });
        }

        void AddGuildTasks()
        {
            // the red-packet pool: pieces poured until the level's cap; then the top pourer wins it (×1000 gold)
            InGuildRoute("hCurrentPacketInformation", (player, guild, msg) =>
            {
                List<int> ranking = guild.Members.Where(uid => m_store.GetPlayer(uid).PacketScore > 0)
                    .OrderByDescending(uid => m_store.GetPlayer(uid).PacketScore).ToList();
                return Data(new JsonObject
                {
                    ["current"] = new JsonObject { ["total"] = guild.PacketTotal, ["score"] = player.PacketScore, ["rank"] = ranking.IndexOf(player.Uid) + 1 },
                    ["previous"] = guild.PreviousPacket.DeepClone(),
                });
            });
            InGuildRoute("hGuildPacketRankList", (player, guild, msg) =>
                Data(m_store.Members(guild, guild.Members.Where(uid => m_store.GetPlayer(uid).PacketScore > 0)
                    .OrderByDescending(uid => m_store.GetPlayer(uid).PacketScore))));
            InGuildRoute("hPourGuildPacket", (player, guild, msg) =>
            {
                int pieces = Json.Int(msg, "packet", 0);
                if (pieces <= 0 || !Pay(player, new JsonObject { ["4701"] = pieces }))
                    return Result(NoItems);
                player.PacketScore += pieces;
                player.Devote += pieces;
                guild.PacketTotal += pieces;
                TaskEvent(player, 3);
                long cap = (long)Tables.Get("guildLevel")[guild.Level.ToString()]["redPacketTopLimit"];
                if (guild.PacketTotal >= cap)
                {
                    Player winner = guild.Members.Select(m_store.GetPlayer).OrderByDescending(p => p.PacketScore).First();
                    long award = guild.PacketTotal * 1000;
                    winner.Gold += award;
                    m_store.PushBag(winner);
                    guild.PreviousPacket = new JsonObject { ["total"] = guild.PacketTotal, ["nickName"] = winner.NickName, ["award"] = award };
                    guild.PacketTotal = 0;
                    foreach (int uid in guild.Members)
                        m_store.GetPlayer(uid).PacketScore = 0;
                }
                return Result(0);
            });
            Bound("guild.guildHandler.hGuildTaskList", (player, msg) =>
            {
                JsonArray boxes = new JsonArray();
                for (int id = 0; id < Tables.Get("taskBox").Count; id++)
                    boxes.Add(player.BoxesClaimed.Contains(id) ? 1 : 0);
                return Data(new JsonObject { ["tasks"] = player.Tasks(), ["boxes"] = boxes });
            });
            InGuildRoute("hGuildTaskAward", (player, guild, msg) =>
            {
                string id = Json.Str(msg, "taskId");
                JsonNode task = Tables.Get("task")[id];
                if (task == null || (int)player.Tasks()[id]["status"] != 2)
                    return Result(NotClaimable);
                player.TasksClaimed.Add(int.Parse(id));
                player.Add(task["award"].AsObject());
                m_store.PushBag(player);
                long exp = (long)task["guildexp"];
                player.WeekExp += exp;
                player.Devote += exp;
                guild.Exp += exp;
                return Result(0);
            });
            InGuildRoute("hGuildTaskBox", (player, guild, msg) =>
            {
                int id = Json.Int(msg, "boxId");
                JsonNode box = Tables.Get("taskBox")[id.ToString()];
                if (box == null || player.BoxesClaimed.Contains(id) || player.WeekExp < (long)box["exp"])
                    return Result(NotClaimable);
                player.BoxesClaimed.Add(id);
                player.Add(box["award"].AsObject());
                m_store.PushBag(player);
                return Result(0);
            });
        }

        /// <summary>Puzzle-piece deals: the offered piece is held from the offer until a guildmate takes the deal.</summary>
        void AddGuildDeals()
        {
            InGuildRoute("hProposeDeal", (player, guild, msg) =>
            {
                JsonObject consume = msg["consume"] as JsonObject, income = msg["income"] as JsonObject;
                if (consume == null || income == null || !Pay(player, consume))
                    return Result(NoItems);
                Deal deal = m_store.NewDeal(player, (JsonObject)consume.DeepClone(), (JsonObject)income.DeepClone());
                guild.Deals.Add(deal);
                JsonObject param = player.Member(guild);
                param["dealID"] = deal.Id;
                param["consume"] = consume.DeepClone();
                param["income"] = income.DeepClone();
                m_store.GuildMessage(guild, 5, string.Empty, param);
                return Result(0);
            });
            InGuildRoute("hDealStatus", (player, guild, msg) =>
            {
                Deal deal = guild.Deals.Find(d => d.Id == Json.Int(msg, "dealID"));
                return deal == null ? Result(DealGone) : Data(new JsonObject { ["status"] = deal.Done ? 1 : 0 });
            });
            InGuildRoute("hReceiveDeal", (player, guild, msg) =>
            {
                Deal deal = guild.Deals.Find(d => d.Id == Json.Int(msg, "dealID"));
                if (deal == null || deal.Done)
                    return Result(DealGone);
                if (deal.Uid == player.Uid)
                    return Result(OwnDeal);
                if (!Pay(player, deal.Income))
                    return Result(NoPiece);
                Player offerer = m_store.GetPlayer(deal.Uid);
                player.Add(deal.Consume);
                offerer.Add(deal.Income);
                m_store.PushBag(player);
                m_store.PushBag(offerer);
                deal.Done = true;
                deal.Customer = player.Uid;
                deal.Date = DateTime.Now;
                return Result(0);
            });
            InGuildRoute("hFetchPlayerDeal", (player, guild, msg) =>
            {
                JsonArray deals = new JsonArray();
                JsonObject players = new JsonObject();
                foreach (Deal deal in guild.Deals.Where(d => d.Done && (d.Uid == player.Uid || d.Customer == player.Uid)))
                {
                    deals.Add(new JsonObject
                    {
                        ["id"] = deal.Id, ["uid"] = deal.Uid, ["gid"] = guild.Id, ["status"] = 1, ["customer"] = deal.Customer,
                        ["date"] = deal.Date.ToString("yyyy-MM-dd HH:mm:ss"),
                        // the record is the taker's side (what he gave, what he got), as its cell names the taker first
                        ["consume"] = deal.Income.DeepClone(), ["income"] = deal.Consume.DeepClone(),
                    });
                    foreach (int uid in new[] { deal.Uid, deal.Customer })
                        players[uid.ToString()] = new JsonObject { ["nickName"] = m_store.GetPlayer(uid).NickName };
                }
                return Data(new JsonObject { ["deals"] = deals, ["playerList"] = players });
            });
        }
    }
}
