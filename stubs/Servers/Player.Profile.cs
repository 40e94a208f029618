// Stands in for the game's servers: the player's profile beside name and avatar: sex, whether the free first
// rename is spent, and the VIP level (vip_level of playerInfo). No payment reaches the stand-in (its billing
// answers unpaid), so every player stays at VIP 0 unless a test sets it (GameServers.SetVip).
namespace Servers
{
    internal sealed partial class Player
    {
        /// <summary>What a rename costs in diamonds once the free first one is spent.</summary>
        public const int RenameCost = 100;

        public int Sex;
        public bool Renamed;
        public int Vip;
    }
}
