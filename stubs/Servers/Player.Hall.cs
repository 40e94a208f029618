// Stands in for the game's servers: what the hall changes in a player (the gift codes it has redeemed).
using System.Collections.Generic;

namespace Servers
{
    internal sealed partial class Player
    {
        public readonly HashSet<string> RedeemedCodes = new HashSet<string>();
    }
}
