// Stands in for the game's servers: a player's nuclear weapons. Nuclear energy (what the nuclear cannon of the nuclear
// war room fires and its kills pay), nuclear bombs (item 4021: a bomb converts to EnergyPerBomb energy and back) and
// their fragments (4022: ten compose a bomb; a new player holds a few), and the full-screen bombs (4014) that the
// limited-time exchange turns into a nuclear bomb.
namespace Servers
{
    internal sealed partial class Player
    {
        public const int NuclearBombId = 4021, NuclearChipId = 4022, StartingNuclearChips = 30, ChipsPerBomb = 10;
        /// <summary>The energy a nuclear bomb converts to: the client's TEXT_NUCLEARWAR_CONVERT_LABEL2 (in ten thousands).</summary>
        public const long EnergyPerBomb = 10 * 10000;
        /// <summary>The limited-time exchange: so many full-screen bombs for a nuclear bomb.</summary>
        public const int FullScreenBombId = 4014, BombsPerExchange = 3;

        /// <summary>Nuclear energy.</summary>
        public long Nuclear;
    }
}
