// Stands in for the game's servers: how many days before today new players count as registered (the daily
// rewards differ by a player's day: the new player's wheel the first seven, the daily sign-in after).
namespace Servers
{
    internal sealed partial class Store
    {
        public int NewPlayerDays;
    }
}
