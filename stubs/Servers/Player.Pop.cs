// Stands in for the game's servers: what the pop (elimination) mini-game keeps of a player: the highest level
// open to it, its best score on each level and the level it has started. Fatigue, which a level costs, is the
// item 1201 (the mall's goods 30036 sells it for diamonds); a new player starts with some.
using System.Collections.Generic;

namespace Servers
{
    internal sealed partial class Player
    {
        public const int FatigueId = 1201, StartingFatigue = 10;

        /// <summary>The highest level the player may play (the client's upperCheckpointID).</summary>
        public int PopMaxLevel = 1;
        public readonly Dictionary<int, int> PopBest = new Dictionary<int, int>();
        /// <summary>The level started and not yet finished (0: none).</summary>
        public int PopLevel;
    }
}
