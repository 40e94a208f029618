// Stands in for the game's servers: a player's cannons as the forge changes them, read from the game's gun,
// gunAttitude and Skill tables (costs, awards, the next skill level), and the rage skills (pubSkill table): each
// is unlocked once a cannon reaches its unlock level, and levelled up one star at a time; the nuclear cannon's level
// (nuclearGun table: the stones each level costs).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
        /// <summary>The nuclear cannon's item id, and the stones that level it up (a new player holds a few).</summary>
        public const int NuclearGunId = 6601, StrongStoneId = 4206, StartingStrongStones = 10;

        /// <summary>The nuclear cannon's level (a row of the nuclearGun table).</summary>
        public int NuclearGunLevel = 1;

        /// <summary>The rage skills by kind (their pubSkill ids are kind * 1000 + level), in the client's order.</summary>
        public static readonly int[] RageKinds = { 201, 202, 203, 204, 205, 206 };

        /// <summary>Each rage skill's level (stars).</summary>
        public readonly Dictionary<int, int> RageLevels = RageKinds.ToDictionary(kind => kind, kind => 1);
        /// <summary>The installed rage skill's kind, or 0.</summary>
        public int RageSkill;

        public bool RageUnlocked(int kind)
        {
            return Guns.Values.Max(gun => gun.Level) >= Json.Int(Tables.Row("pubSkill", kind * 1000 + 1), "unlockLevel");
        }

        /// <summary>getSkillInfo's data: kind -> {lv, value (rage energy), unlock, state (1: the installed one)}.</summary>
        public JsonObject RageSkills()
        {
            JsonObject skills = new JsonObject();
            foreach (int kind in RageKinds)
            {
                skills[kind.ToString()] = new JsonObject
                {
                    ["lv"] = RageLevels[kind],
                    ["value"] = RageEnergy,
                    ["unlock"] = RageUnlocked(kind) ? 1 : 0,
                    ["state"] = kind == RageSkill ? 1 : 0,
                };
            }
            return skills;
        }

        /// <summary>A gun as bought: level 1, with its born skill, no award claimed.</summary>
        public static Gun NewGun(int id)
        {
            int skill = (int)Tables.Row("gun", id)["bornSkillid"][0];
            return new Gun { SkillId = skill, SkillAward = skill };
        }

        /// <summary>The row of a gun's level in gunAttitude (keyed by gun id and level written together), or null.</summary>
        public static JsonObject GunLevel(int id, int level)
        {
            return Tables.Row("gunAttitude", int.Parse(id.ToString() + level));
        }
    }
}
