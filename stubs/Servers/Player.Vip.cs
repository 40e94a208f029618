// Stands in for the game's servers: the player's VIP level (vip_level of playerInfo). No payment reaches the
// stand-in (its billing answers unpaid), so every player stays at 0 unless a test sets it (GameServers.SetVip).
namespace Servers
{
    internal sealed partial class Player
    {
        public int Vip;
    }
}
