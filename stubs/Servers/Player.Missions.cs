// Stands in for the game's servers: a player's missions (getAllMissions, getRookieMissionId, getMissionAward) and
// achievements (getAchievementList, changeAchievement), with the part of the mission table the server needs.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class Mission
    {
        /// <summary>MissionStatus values the client reads.</summary>
        public const int Valid = 1, Finished = 2, Gained = 3;

        public readonly int Id;
        public readonly int Goal;
        public readonly int Next;
        /// <summary>item id -> count, paid when the award is claimed.</summary>
        public readonly Dictionary<int, int> Award;
        public int Status = Valid;
        public int Progress;

        public Mission(int id, int goal, Dictionary<int, int> award, int next = -1)
        {
            Id = id;
            Goal = goal;
            Award = award;
            Next = next;
        }

        /// <summary>Counts toward the goal; reaching it finishes the mission. True when the mission changed.</summary>
        public bool Add(int count)
        {
            if (Status != Valid)
                return false;
            Progress = System.Math.Min(Goal, Progress + count);
            if (Progress >= Goal)
                Status = Finished;
            return true;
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

    internal sealed partial class Player
    {
        /// <summary>The daily login mission: finished by entering the game.</summary>
        public const int LoginMission = 21001;
        /// <summary>The first achievement (捕鱼新手): had by claiming a first mission award.</summary>
        public const int FirstAchievement = 1;

        /// <summary>Daily (21xxx) and achievement (22xxx) missions, in the order the client lists them.</summary>
        public readonly List<Mission> Missions = new List<Mission>
        {
            new Mission(LoginMission, 1, new Dictionary<int, int> { [GoldId] = 5000, [1301] = 10 }),
            new Mission(21002, 100, new Dictionary<int, int> { [GoldId] = 10000, [1301] = 20 }),
            new Mission(21003, 3, new Dictionary<int, int> { [4011] = 1, [1301] = 10 }),
            new Mission(22001, 500, new Dictionary<int, int> { [DiamondId] = 10 }, 22002),
            new Mission(22002, 5000, new Dictionary<int, int> { [DiamondId] = 50 }),
        };

        /// <summary>The rookie missions, one after another; the first not yet claimed is the current one.</summary>
        public readonly List<Mission> RookieMissions = new List<Mission>
        {
            new Mission(23001, 5, new Dictionary<int, int> { [GoldId] = 2000 }),
            new Mission(23002, 1, new Dictionary<int, int> { [GoldId] = 3000, [4011] = 2 }),
            new Mission(23003, 10, new Dictionary<int, int> { [DiamondId] = 10 }),
        };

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
