// Stands in for the game's servers: the boss rooms (NetMgr), entered and left through the regular rooms' routes. The room
// list tells each room open, and done once the player's table caught its boss. At a boss room's table the ticks bring the
// boss out (onOutBoss), fire its skill at a seat now and then (onSkill), count the other player's shots as hits on it,
// and let it go when its time is up (bossFled); hits on the boss and its parts (hurtFish from OnHitBossToSever) pay
// (onGetGoldByShootBOSS), shed parts (onShootDownBossPart), catch parts (onCatchBossPart) and the boss (onCatchBoss).
// The end brings the player's rank and award (onGetBOSSAward), which goes into the bag (onModifyBag).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>The specialPro of a boss room in the room list: open, and done once caught.</summary>
        static JsonObject BossRoomStatus(Player player, int roomId)
        {
            return new JsonObject { ["isOpen"] = 1, ["isDone"] = player.BossesCaught.Contains(roomId) ? 1 : 0 };
        }

        void TickBoss(Session session, Table table)
        {
            DateTime now = DateTime.UtcNow;
            if (table.Boss == null && Array.IndexOf(s_rooms[BossFight.BossKind], table.RoomId) >= 0)
                table.Boss = new BossFight(table.RoomId, m_store.BossSeconds, now);
            BossFight boss = table.Boss;
            if (boss == null || boss.Over)
                return;
            if (!boss.Out)
            {
                if (now >= boss.OutAt)
                    session.Push("onOutBoss", boss.OutBoss(now));
                return;
            }
            if (now >= boss.EndsAt)
            {
                boss.Over = true;
                session.Push("bossFled", new JsonObject { ["bossID"] = boss.BossId });
                EndBoss(session, table);
                return;
            }
            if (now >= boss.SkillAt)
            {
                boss.SkillAt = now.AddSeconds(20);
                session.Push("onSkill", new JsonObject { ["AttackedChairID"] = boss.Skills++ % 3, ["skillID"] = 2001 });
            }
            // the other player's shot, fired on this tick, is at the boss
            if (table.Ticks % 8 == 0)
                HitBossBy(session, table, table.Seats[2], 1);
        }

        /// <summary>A hit on the boss or its parts (their FishTypes): false for a hit on the room's other fish.</summary>
        bool HitBoss(Session session, Seat seat, JsonObject msg)
        {
            Table table = session.Player.Table;
            BossFight boss = table.Boss;
            JsonObject fishes = msg["fishes"] as JsonObject;
            List<KeyValuePair<int, int>> hits = new List<KeyValuePair<int, int>>();
            foreach (KeyValuePair<string, JsonNode> fish in fishes ?? new JsonObject())
            {
                int id, type = (int)fish.Value;
                if (int.TryParse(fish.Key, out id) && (type == BossFight.BossType || type == BossFight.PartType))
                    hits.Add(new KeyValuePair<int, int>(id, type));
            }
            int bet, bulletId = Json.Int(msg, "gunID");
            if (boss == null || hits.Count == 0)
                return false;
            if (!seat.Bullets.TryGetValue(bulletId, out bet))
                return true;
            seat.Bullets.Remove(bulletId);
            foreach (KeyValuePair<int, int> hit in hits)
            {
                if (boss.Over)
                    break;
                if (hit.Value == BossFight.BossType && hit.Key == boss.BossId)
                    HitBossBy(session, table, seat, bet);
                else if (hit.Value == BossFight.PartType && boss.PartsOut.Remove(hit.Key))
                {
                    JsonObject caught = boss.Pay(seat, 10L * bet);
                    caught["bossPartID"] = hit.Key;
                    caught["item"] = new JsonObject();
                    session.Push("onCatchBossPart", caught);
                }
            }
            return true;
        }

        void HitBossBy(Session session, Table table, Seat seat, int bet)
        {
            BossFight boss = table.Boss;
            session.Push("onGetGoldByShootBOSS", boss.Pay(seat, 2L * bet), true);
            if (!boss.HitBoss(bet))
                return;
            if (!boss.Caught)
            {
                session.Push("onShootDownBossPart", new JsonObject { ["bossPartID"] = boss.Shed, ["chairID"] = seat.Chair, ["award"] = 0 });
                return;
            }
            session.Push("onCatchBoss", boss.Pay(seat, 50L * bet));
            session.Player.BossesCaught.Add(boss.BossId);
            EndBoss(session, table);
        }

        static void EndBoss(Session session, Table table)
        {
            JsonObject award = table.Boss.Award(table.Seats[0], table.Seats);
            session.Player.Add(award["Award"] as JsonObject);
            session.Push("onGetBOSSAward", award);
            session.Push("onModifyBag", session.Player.Bag());
        }
    }
}
