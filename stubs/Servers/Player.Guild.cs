// Stands in for the game's servers: the guilds and each player's part in one (post, contribution, weekly tasks and
// boxes, red-packet pieces poured), the guild's message feed and its puzzle-piece deals, in the shapes the client
// reads (GuildInfo, GuildMember, GuildMessage, GuildExchangeRecord).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    /// <summary>GuildPost values: a guild has one president and at most one admin.</summary>
    internal enum Post { Member = 0, President = 1, Admin = 2 }

    internal sealed class Guild
    {
        public int Id;
        public string Name;
        public int Badge;
        public int Level = 1;
        public long Exp;
        public long Active;
        public string Notice = string.Empty;
        public int EntryLevel, EntryVip;
        public int President, Admin;
        public readonly List<int> Members = new List<int>();
        public readonly List<int> Applies = new List<int>();
        public readonly List<JsonObject> Messages = new List<JsonObject>();
        public readonly List<Deal> Deals = new List<Deal>();
        /// <summary>The red-packet pool of this round (pieces), and the last round's winner.</summary>
        public long PacketTotal;
        public JsonObject PreviousPacket = new JsonObject { ["total"] = 0, ["nickName"] = string.Empty, ["award"] = 0 };

        public Post PostOf(int uid)
        {
            return uid == President ? Post.President : uid == Admin ? Post.Admin : Post.Member;
        }

        public int MemberTopLimit
        {
            get { return (int)Tables.Get("guildLevel")[Level.ToString()]["memberTopLimit"]; }
        }
    }

    /// <summary>A puzzle-piece deal: the offerer gave Consume (held here) and wants Income; Customer took it.</summary>
    internal sealed class Deal
    {
        public int Id, Uid, Customer;
        public JsonObject Consume, Income;
        public DateTime Date = DateTime.Now;
        public bool Done;
    }

    internal sealed partial class Player
    {
        public int GuildId;
        /// <summary>All this player has given the guild, this week's task contribution, red-packet pieces poured.</summary>
        public long Devote, WeekExp, PacketScore;
        public long LastSeen = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        /// <summary>The day of the last guild sign-in (the first visit to the guild that day).</summary>
        public DateTime SignDay;
        /// <summary>Guild task progress and the tasks and boxes claimed, by template id.</summary>
        public readonly Dictionary<int, int> TaskProgress = new Dictionary<int, int>();
        public readonly HashSet<int> TasksClaimed = new HashSet<int>();
        public readonly HashSet<int> BoxesClaimed = new HashSet<int>();

        /// <summary>Leaves the guild: its weekly tasks, boxes and red-packet score stay behind.</summary>
        public void LeaveGuild()
        {
            GuildId = 0;
            SignDay = DateTime.MinValue;
            Devote = WeekExp = PacketScore = 0;
            TaskProgress.Clear();
            TasksClaimed.Clear();
            BoxesClaimed.Clear();
        }

        /// <summary>The guild tasks {id: {status, progress}}: 1 under way, 2 done and not claimed, 3 claimed.</summary>
        public JsonObject Tasks()
        {
            JsonObject tasks = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> task in Tables.Get("task"))
            {
                int id = int.Parse(task.Key);
                int progress;
                TaskProgress.TryGetValue(id, out progress);
                int target = (int)task.Value["progress"];
                int status = TasksClaimed.Contains(id) ? 3 : progress >= target ? 2 : 1;
                tasks[task.Key] = new JsonObject { ["status"] = status, ["progress"] = Math.Min(progress, target) };
            }
            return tasks;
        }

        /// <summary>Counts a guild task event (1 sign in, 2 catch fish, 3 donate) for the tasks that wait on it.</summary>
        public void TaskEvent(int ev, int times = 1)
        {
            foreach (KeyValuePair<string, JsonNode> task in Tables.Get("task"))
            {
                if ((int)task.Value["event"] != ev)
                    continue;
                int id = int.Parse(task.Key), progress;
                TaskProgress.TryGetValue(id, out progress);
                TaskProgress[id] = progress + times;
            }
        }

        public JsonObject Member(Guild guild)
        {
            return new JsonObject
            {
                ["uid"] = Uid,
                ["nickName"] = NickName,
                ["faceID"] = FaceId,
                ["level"] = Level,
                ["vip_level"] = 0,
                ["position"] = guild == null ? 0 : (int)guild.PostOf(Uid),
                ["devote"] = Devote,
                ["exp"] = WeekExp,
                ["score"] = PacketScore,
                ["lastEntryTime"] = LastSeen,
            };
        }
    }

    internal sealed partial class Store
    {
        readonly Dictionary<int, Guild> m_guilds = new Dictionary<int, Guild>();
        int m_nextGid = 100001, m_nextDeal = 1;

        public IEnumerable<Guild> Guilds
        {
            get { return m_guilds.Values; }
        }

        public Guild FindGuild(int gid)
        {
            Guild guild;
            return m_guilds.TryGetValue(gid, out guild) ? guild : null;
        }

        public Guild CreateGuild(Player president, string name)
        {
            Guild guild = new Guild { Id = m_nextGid++, Name = name, President = president.Uid };
            m_guilds[guild.Id] = guild;
            Join(guild, president);
            return guild;
        }

        /// <summary>Puts the player in the guild and withdraws the player's applications to others.</summary>
        public void Join(Guild guild, Player player)
        {
            player.LeaveGuild();
            player.GuildId = guild.Id;
            guild.Members.Add(player.Uid);
            foreach (Guild other in m_guilds.Values)
                other.Applies.Remove(player.Uid);
            SystemMessage(guild, player.NickName + "加入了公会", 1);
        }

        /// <summary>Takes the player out; a president's post goes to the admin or the top giver, and a guild left empty ends.</summary>
        public void Leave(Guild guild, Player player, string text, int kind)
        {
            guild.Members.Remove(player.Uid);
            player.LeaveGuild();
            if (guild.Admin == player.Uid)
                guild.Admin = 0;
            if (guild.President == player.Uid)
            {
                if (guild.Members.Count == 0)
                {
                    m_guilds.Remove(guild.Id);
                    return;
                }
                guild.President = guild.Admin != 0 ? guild.Admin : guild.Members.OrderByDescending(uid => GetPlayer(uid).Devote).First();
                guild.Admin = 0;
            }
            SystemMessage(guild, player.NickName + text, kind);
        }

        public JsonObject GuildInfo(Guild guild)
        {
            Player president = GetPlayer(guild.President);
            return new JsonObject
            {
                ["id"] = guild.Id,
                ["name"] = guild.Name,
                ["badge"] = guild.Badge,
                ["exp"] = guild.Exp,
                ["level"] = guild.Level,
                ["notice"] = guild.Notice,
                ["entryCriteria"] = new JsonObject { ["level"] = guild.EntryLevel, ["vip_level"] = guild.EntryVip },
                ["president"] = guild.President,
                ["presidentInfo"] = new JsonObject { ["faceID"] = president.FaceId, ["nickName"] = president.NickName, ["vip_level"] = 0 },
                ["member"] = guild.Members.Count,
                ["active"] = guild.Active,
            };
        }

        public JsonArray Members(Guild guild, IEnumerable<int> uids)
        {
            JsonArray list = new JsonArray();
            foreach (int uid in uids)
            {
                JsonObject member = GetPlayer(uid).Member(guild);
                member["isOnLine"] = Online(uid);
                list.Add(member);
            }
            return list;
        }

        /// <summary>Keeps a message in the guild's feed (the last 30) and pushes it to the members online.</summary>
        public void GuildMessage(Guild guild, int type, string text, JsonObject param)
        {
            param["date"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            JsonObject message = new JsonObject { ["type"] = type, ["text"] = text, ["param"] = param };
            guild.Messages.Add(message);
            if (guild.Messages.Count > 30)
                guild.Messages.RemoveAt(0);
            foreach (int uid in guild.Members)
                Push(uid, "onGuildMessage", (JsonObject)message.DeepClone());
        }

        void SystemMessage(Guild guild, string text, int kind)
        {
            GuildMessage(guild, 1, text, new JsonObject { ["kind"] = kind });
        }

        public Deal NewDeal(Player offerer, JsonObject consume, JsonObject income)
        {
            return new Deal { Id = m_nextDeal++, Uid = offerer.Uid, Consume = consume, Income = income };
        }

        public void PushBag(Player player)
        {
            Push(player.Uid, "onModifyBag", player.Bag());
        }
    }
}
