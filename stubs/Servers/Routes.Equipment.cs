// Stands in for the game's servers: the cannons: buy, equip, level up a gun or its weapon skill, claim their awards;
// the rage skills: list, install, level up; the nuclear cannon's level up.
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>Answers of the forge's requests: done, refused (not owned, at the top, nothing to claim), short of the cost.</summary>
        const int ForgeDone = 0, ForgeRefused = 1, ForgeShort = 2;
        /// <summary>buyBattery's result when the price can't be paid (the client's BuyResult.BUY_ITEM_NOT_ENOUGH).</summary>
        const int BuyShort = -1;

        void AddEquipment()
        {
            Bound("gameFrame.playerHandler.buyBattery", (player, msg) =>
            {
                int id = Json.Int(msg, "itemID");
                JsonObject gun = Tables.Row("gun", id);
                if (gun == null || player.Guns.ContainsKey(id))
                    return new JsonObject { ["result"] = ForgeRefused };
                if (!Pay(player, gun["price"].AsObject()))
                    return new JsonObject { ["result"] = BuyShort };
                player.Guns[id] = Player.NewGun(id);
                return new JsonObject { ["result"] = 0, ["equipment"] = new JsonObject { [id.ToString()] = 0 } };
            });
            Bound("gameFrame.playerHandler.changeEquipment", (player, msg) =>
            {
                int id = Json.Int(msg, "itemID");
                if (!player.Guns.ContainsKey(id))
                    return new JsonObject { ["result"] = BuyShort };
                player.EquippedGun = id;
                return new JsonObject { ["result"] = 0 };
            });
            Bound("gameFrame.playerHandler.updateMyGun", (player, msg) =>
            {
                int id = Json.Int(msg, "gunId");
                Gun gun;
                JsonObject next = player.Guns.TryGetValue(id, out gun) ? Player.GunLevel(id, gun.Level + 1) : null;
                if (next == null)
                    return new JsonObject { ["status"] = ForgeRefused };
                if (!Pay(player, next["upgrade"].AsObject()))
                    return new JsonObject { ["status"] = ForgeShort };
                int[] locked = Player.RageKinds.Where(kind => !player.RageUnlocked(kind)).ToArray();
                gun.Level++;
                JsonObject answer = new JsonObject { ["status"] = ForgeDone, ["data"] = new JsonArray(gun.SkillId) };
                // a rage skill this level unlocks: the first one is installed
                JsonObject unlocked = new JsonObject();
                foreach (int kind in locked.Where(player.RageUnlocked))
                    unlocked[kind.ToString()] = 1;
                if (unlocked.Count > 0)
                {
                    answer["unlockRageSkill"] = unlocked;
                    if (player.RageSkill == 0)
                        player.RageSkill = locked.First(player.RageUnlocked);
                }
                return answer;
            });
            Bound("gameFrame.playerHandler.updateMyGunLv", (player, msg) =>
            {
                Gun gun;
                if (!player.Guns.TryGetValue(Json.Int(msg, "gunId"), out gun) || gun.SkillId != Json.Int(msg, "skillId"))
                    return new JsonObject { ["status"] = ForgeRefused };
                // the next level's row holds what reaching it costs
                JsonObject next = Tables.Row("Skill", Json.Int(Tables.Row("Skill", gun.SkillId), "nextSkillId"));
                if (next == null)
                    return new JsonObject { ["status"] = ForgeRefused };
                if (!Pay(player, next["upgrade"].AsObject()))
                    return new JsonObject { ["status"] = ForgeShort };
                gun.SkillId = Json.Int(Tables.Row("Skill", gun.SkillId), "nextSkillId");
                return new JsonObject { ["status"] = ForgeDone, ["data"] = new JsonArray(gun.SkillId) };
            });
            // the growth awards come one level at a time, from level 2 up to the gun's level; the forge awards one skill
            // level at a time, up to the skill's
            Bound("gameFrame.playerHandler.gunAward", (player, msg) =>
            {
                Gun gun;
                if (!player.Guns.TryGetValue(Json.Int(msg, "gunId"), out gun) || System.Math.Max(gun.AwardLevel, 1) >= gun.Level)
                    return new JsonObject { ["status"] = ForgeRefused };
                gun.AwardLevel = System.Math.Max(gun.AwardLevel, 1) + 1;
                return Award(player, Player.GunLevel(Json.Int(msg, "gunId"), gun.AwardLevel)["award"].AsObject());
            });
            Bound("gameFrame.playerHandler.gunTechAward", (player, msg) =>
            {
                Gun gun;
                if (!player.Guns.TryGetValue(Json.Int(msg, "gunId"), out gun) || gun.SkillAward == gun.SkillId)
                    return new JsonObject { ["status"] = ForgeRefused };
                gun.SkillAward = Json.Int(Tables.Row("Skill", gun.SkillAward), "nextSkillId");
                return Award(player, Tables.Row("Skill", gun.SkillAward)["award"].AsObject());
            });
        }

        void AddNuclearGun()
        {
            // the nuclear war room has one zone here
            Bound("plaza.plazaHandler.hRandZone", (player, msg) => new JsonObject { ["result"] = 0, ["zoneID"] = 1 });
            // the stones of every level from the current one up to nextLv; the client sends its own sum, the server counts
            Bound("gameFrame.playerHandler.updateNuclearGun", (player, msg) =>
            {
                int next = Json.Int(msg, "nextLv");
                if (Json.Int(msg, "currLv") != player.NuclearGunLevel || next <= player.NuclearGunLevel || Tables.Row("nuclearGun", next) == null)
                    return new JsonObject { ["result"] = 1 };
                long stones = 0;
                for (int level = player.NuclearGunLevel + 1; level <= next; level++)
                    stones += Json.Int(Tables.Row("nuclearGun", level), "strongStoneNum");
                if (!Pay(player, new JsonObject { [Player.StrongStoneId.ToString()] = stones }))
                    return new JsonObject { ["result"] = 2 };
                player.NuclearGunLevel = next;
                return new JsonObject { ["result"] = 0, ["nuclearGun"] = new JsonObject { [Player.NuclearGunId.ToString()] = next } };
            });
        }

        /// <summary>Answers of the rage skill requests: done, refused (locked, at the top), short of the cost.</summary>
        const int RageDone = 0, RageRefused = 1, RageShort = 2;

        void AddRageSkills()
        {
            Bound("gameFrame.skillHandler.getSkillInfo", (player, msg) => new JsonObject { ["code"] = RageDone, ["data"] = player.RageSkills() });
            // skillId is kind * 1000 + level; the answers name the kind
            Bound("gameFrame.skillHandler.changeSkill", (player, msg) =>
            {
                int kind = Json.Int(msg, "skillId") / 1000;
                if (!player.RageLevels.ContainsKey(kind) || !player.RageUnlocked(kind))
                    return new JsonObject { ["code"] = RageRefused };
                player.RageSkill = kind;
                return new JsonObject { ["code"] = RageDone, ["skillId"] = kind };
            });
            Bound("gameFrame.skillHandler.upgradeSkill", (player, msg) =>
            {
                int id = Json.Int(msg, "skillId"), kind = id / 1000;
                JsonObject row = Tables.Row("pubSkill", id);
                if (row == null || !player.RageUnlocked(kind) || player.RageLevels[kind] != id % 1000 || Tables.Row("pubSkill", id + 1) == null)
                    return new JsonObject { ["code"] = RageRefused };
                if (!Pay(player, row["upgrade"].AsObject()))
                    return new JsonObject { ["code"] = RageShort };
                player.RageLevels[kind]++;
                return new JsonObject { ["code"] = RageDone, ["skillId"] = kind, ["lv"] = player.RageLevels[kind] };
            });
        }

        /// <summary>Pays an award into the bag and answers it.</summary>
        JsonObject Award(Player player, JsonObject award)
        {
            player.Add(award);
            m_store.PushBag(player);
            return new JsonObject { ["status"] = ForgeDone, ["award"] = award.DeepClone() };
        }
    }
}
