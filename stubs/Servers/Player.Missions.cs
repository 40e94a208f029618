// Stands in for the game's servers: a player's missions (getAllMissions, getRookieMissionId, getMissionAward, the
// onMission pushes of catches, props used and fish cards got), read from the game's mission table, achievements (getAchievementList,
// changeAchievement) and the SBD activity's spear and shield titles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class Mission
    {
        /// <summary>MissionStatus values the client reads.</summary>
        public const int Valid = 1, Finished = 2, Gained = 3;
        /// <summary>The missions that count every fish caught (the others that count catches name a fishType).</summary>
        static readonly int[] AnyFish = { 21002, 22001, 22002 };
        /// <summary>The missions that count every prop used (the others that count a use name a useItemId).</summary>
        static readonly int[] AnyProp = { 21003 };
        /// <summary>The rookieMissionType of the missions that count the fish cards got (the client shows item 3001 for it).</summary>
        const int CardsKind = 5;

        public readonly int Id;
        /// <summary>Its row of the mission table: progress (the goal), award, next, fishType, time.</summary>
        public readonly JsonObject Row;
        public int Status = Valid;
        public int Progress;
        /// <summary>When a timed (real-time) mission runs out.</summary>
        public DateTime Deadline = DateTime.MaxValue;

        public Mission(int id)
        {
            Id = id;
            Row = Tables.Row("mission", id);
        }

        public int Goal
        {
            get { return Json.Int(Row, "progress"); }
        }

        /// <summary>Counts toward the goal; reaching it finishes the mission. True when the mission changed.</summary>
        public bool Add(int count)
        {
            if (Status != Valid || DateTime.UtcNow > Deadline)
                return false;
            Progress = Math.Min(Goal, Progress + count);
            if (Progress >= Goal)
                Status = Finished;
            return true;
        }

        /// <summary>A fish of this type was caught: counts when the mission asks for it (or for any fish).</summary>
        public bool Caught(int fishType)
        {
            return (Json.Int(Row, "fishType") == fishType || Array.IndexOf(AnyFish, Id) >= 0) && Add(1);
        }

        /// <summary>Props of this item were used: count when the mission asks for it (or for any prop).</summary>
        public bool Used(int itemId, int count)
        {
            return (Json.Int(Row, "useItemId") == itemId || Array.IndexOf(AnyProp, Id) >= 0) && Add(count);
        }

        /// <summary>Items were got: fish cards count for the missions that ask for them.</summary>
        public bool Got(int itemId, long count)
        {
            return itemId == Player.ExchangePointId && Json.Int(Row, "rookieMissionType") == CardsKind && Add((int)count);
        }

        public JsonObject Info()
        {
            return new JsonObject { ["id"] = Id, ["status"] = Status, ["progress"] = Progress };
        }
    }

    internal sealed class Achievement
    {
        public bool Tipped;
        public bool Equipped;
    }

    internal sealed partial class Store
    {
        /// <summary>The SBD activity's titles new players hold, by kind: 1 spear, 2 shield (GameServers.PlayerTitles).</summary>
        public int[] NewPlayerTitles = new int[0];
    }

    internal sealed partial class Player
    {
        /// <summary>The SBD activity's titles held, by kind (1 spear, 2 shield).</summary>
        public int[] ActivityTitles = new int[0];

        /// <summary>The daily login mission: finished by entering the game.</summary>
        public const int LoginMission = 21001;
        /// <summary>The first achievement (捕鱼新手): had by claiming a first mission award.</summary>
        public const int FirstAchievement = 1;

        /// <summary>The real-time mission a room gives at the player's first catch there.</summary>
        public const int RealTimeMission = 24001;

        /// <summary>Daily (21xxx) and achievement (22xxx) missions, in the order the client lists them.</summary>
        public readonly List<Mission> Missions = new[] { LoginMission, 21002, 21003, 22001, 22002 }.Select(id => new Mission(id)).ToList();

        /// <summary>The rookie missions, one after another; the first not yet claimed is the current one.</summary>
        public readonly List<Mission> RookieMissions = new[] { 23001, 23002, 23003 }.Select(id => new Mission(id)).ToList();

        /// <summary>The running real-time mission, and the table whose room gave it (one a sitting).</summary>
        public Mission RealTime;
        public Table RealTimeTable;

        /// <summary>achievement id -> state.</summary>
        public readonly Dictionary<int, Achievement> Achievements = new Dictionary<int, Achievement>();

        public Mission FindMission(int id)
        {
            foreach (Mission mission in Missions)
            {
                if (mission.Id == id)
                    return mission;
            }
            return RookieMission != null && RookieMission.Id == id ? RookieMission : null;
        }

        public Mission RookieMission
        {
            get { return RookieMissions.Find(m => m.Status != Mission.Gained); }
        }

        public JsonObject MissionList()
        {
            JsonObject list = new JsonObject();
            foreach (Mission mission in Missions)
            {
                list[mission.Id.ToString()] = new JsonObject { ["status"] = mission.Status, ["progress"] = mission.Progress };
            }
            return list;
        }

        public JsonObject AchievementList()
        {
            JsonObject list = new JsonObject();
            foreach (KeyValuePair<int, Achievement> achievement in Achievements)
            {
                list[achievement.Key.ToString()] = new JsonObject { ["isTipped"] = achievement.Value.Tipped, ["isEquipped"] = achievement.Value.Equipped };
            }
            return list;
        }

        /// <summary>The equipped achievement (the title), or 0.</summary>
        public int Title
        {
            get
            {
                foreach (KeyValuePair<int, Achievement> achievement in Achievements)
                {
                    if (achievement.Value.Equipped)
                        return achievement.Key;
                }
                return 0;
            }
        }
    }
}
