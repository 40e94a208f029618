// Stands in for the game's servers: missions (list, claim an award, the catches, props used and fish cards got that count),
// achievements (list, seen, equip as a title) and the SBD activity's titles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>MissionGainResult: the award is paid, or it is not to be had (not finished, already claimed, unknown).</summary>
        const int GainSuccess = 0, GainFailed = 1;

        void AddMissions()
        {
            Bound("gameFrame.missionHandler.getAllMissions", (player, msg) =>
            {
                // entering the game counts for the daily login mission
                player.FindMission(Player.LoginMission).Add(1);
                return player.MissionList();
            });
            Bound("gameFrame.missionHandler.getRookieMissionId", (player, msg) =>
            {
                Mission rookie = player.RookieMission;
                return rookie == null ? new JsonObject { ["rookieMissionId"] = -1 } : new JsonObject { ["rookieMissionId"] = rookie.Id, ["mission"] = rookie.Info() };
            });
            Bound("gameFrame.missionHandler.getMissionAward", (session, player, msg) =>
            {
                Mission mission = player.FindMission(Json.Int(msg, "missionId"));
                if (mission == null || mission.Status != Mission.Finished)
                    return new JsonObject { ["result"] = GainFailed };
                mission.Status = Mission.Gained;
                player.Add(mission.Row["award"].AsObject());
                session.Push("onModifyBag", player.Bag());
                // the first award claimed gives the first achievement
                if (!player.Achievements.ContainsKey(Player.FirstAchievement))
                {
                    player.Achievements[Player.FirstAchievement] = new Achievement();
                    session.Push("onAddAchieve", new JsonObject { ["achievementID"] = Player.FirstAchievement });
                }
                return new JsonObject { ["result"] = GainSuccess };
            });

            Bound("gameFrame.playerHandler.getAchievementList", (player, msg) => new JsonObject { ["achievementList"] = player.AchievementList() });
            Bound("gameFrame.playerHandler.achievementPlayed", (player, msg) =>
            {
                foreach (Achievement achievement in player.Achievements.Values)
                {
                    achievement.Tipped = true;
                }
                return new JsonObject { ["result"] = true };
            });
            // equipping a title is broadcast to everyone online, as a title shows when its holder comes online
            Bound("gameFrame.playerHandler.changeAchievement", (player, msg) =>
            {
                int id = Json.Int(msg, "achievementID");
                if (!player.Achievements.ContainsKey(id))
                    return new JsonObject { ["result"] = false };
                foreach (KeyValuePair<int, Achievement> achievement in player.Achievements)
                {
                    achievement.Value.Equipped = achievement.Key == id;
                }
                foreach (Session session in m_store.Sessions)
                {
                    session.Push("onActivityTitleOnline", new JsonObject { ["uid"] = player.Uid, ["nickName"] = player.NickName, ["achievementID"] = id });
                }
                return new JsonObject { ["result"] = true };
            });
        }

        /// <summary>The SBD activity's titles (TitleOnlineQueryMgr): a holder who logs in is told to the players online,
        /// one who sits down to the players at that table (onActivityTitleOnline, onActivityTitleSitDown). Added after
        /// every room's sit-down.</summary>
        void AddActivityTitles()
        {
            Route entry = Connector["connector.entryHandler.newEntry"], sitDown = Connector["gameFrame.frameHandler.requestSitDown"];
            Connector["connector.entryHandler.newEntry"] = (session, msg) =>
            {
                JsonObject answer = entry(session, msg);
                if (Json.Int(answer, "result") == Success)
                    PushTitles(session.Player, "onActivityTitleOnline", m_store.Sessions);
                return answer;
            };
            Connector["gameFrame.frameHandler.requestSitDown"] = (session, msg) =>
            {
                JsonObject answer = sitDown(session, msg);
                Table table = session.Player == null ? null : session.Player.Table;
                if (table != null && Json.Int(answer, "result") == 0)
                    PushTitles(session.Player, "onActivityTitleSitDown", m_store.Sessions.Where(s => s.Player != null && s.Player.Table == table));
                return answer;
            };
        }

        /// <summary>The holder's titles ({uid, nickName, kind: [kinds]}, without achievementID) to those sessions.</summary>
        void PushTitles(Player holder, string route, IEnumerable<Session> sessions)
        {
            if (holder.ActivityTitles.Length == 0)
                return;
            foreach (Session session in sessions.ToList())
            {
                session.Push(route, new JsonObject { ["uid"] = holder.Uid, ["nickName"] = holder.NickName, ["kind"] = new JsonArray(holder.ActivityTitles.Select(kind => (JsonNode)kind).ToArray()) });
            }
        }

        /// <summary>The player's own catches in a room (onDeleteFish's FishList): they count for the missions that ask for
        /// them. The first catch at a table starts its real-time mission, which pays its award itself when finished in time.</summary>
        void Caught(Session session, Player player, JsonArray fishList)
        {
            foreach (JsonNode fish in fishList)
            {
                int type = Json.Int(fish.AsObject(), "fishType");
                Count(session, player, mission => mission.Caught(type));
            }
            if (player.RealTimeTable != player.Table)
            {
                player.RealTimeTable = player.Table;
                player.RealTime = new Mission(Player.RealTimeMission);
                player.RealTime.Deadline = DateTime.UtcNow.AddSeconds(Json.Int(player.RealTime.Row, "time"));
                session.Push("onMission", player.RealTime.Info());
            }
        }

        /// <summary>What the player did counts for the daily, achievement, rookie and real-time missions whose counts
        /// says so, each change pushed (onMission); a real-time mission finished in time pays its award.</summary>
        void Count(Session session, Player player, Func<Mission, bool> counts)
        {
            foreach (Mission mission in player.Missions.Concat(new[] { player.RookieMission, player.RealTime }).Where(m => m != null))
            {
                if (!counts(mission))
                    continue;
                session.Push("onMission", mission.Info());
                if (mission == player.RealTime && mission.Status == Mission.Finished)
                {
                    player.Add(mission.Row["award"].AsObject());
                    session.Push("onModifyBag", player.Bag());
                }
            }
        }
    }
}
