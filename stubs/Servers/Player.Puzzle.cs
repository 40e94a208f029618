// Stands in for the game's servers: the pieces a player has placed on each puzzle board (Resources/Json/puzzle.json).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
        /// <summary>By puzzle id, its nine slots: 1 where a piece is placed.</summary>
        public readonly Dictionary<int, int[]> Puzzles = new Dictionary<int, int[]>();

        public int[] Puzzle(int id)
        {
            int[] slots;
            if (!Puzzles.TryGetValue(id, out slots))
                Puzzles[id] = slots = new int[9];
            return slots;
        }

        /// <summary>Every puzzle's slots {id: [9]}, as getImage answers them.</summary>
        public JsonObject PuzzleInfo()
        {
            JsonObject info = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> puzzle in Tables.Get("puzzle"))
                info[puzzle.Key] = new JsonArray(System.Array.ConvertAll(Puzzle(int.Parse(puzzle.Key)), s => (JsonNode)s));
            return info;
        }
    }
}
