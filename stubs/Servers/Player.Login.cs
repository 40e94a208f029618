// Stands in for the game's servers: a player's real-name check (anti-addiction): the age of the ID that passed it, 0 before.
namespace Servers
{
    internal sealed partial class Player
    {
        public int Age;
    }
}
