// Stands in for the game's servers: a player's cannons as the forge changes them, read from the game's gun,
// gunAttitude and Skill tables (costs, awards, the next skill level).
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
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
