// Stands in for the game's servers: the route tables of the Pomelo gate and connector (route -> handler).
// Each feature adds its routes in its own Routes.<Feature>.cs through an Add<Feature>() called below.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        readonly Store m_store;

        public readonly Dictionary<string, Route> Gate = new Dictionary<string, Route>();
        public readonly Dictionary<string, Route> Connector = new Dictionary<string, Route>();

        /// <summary>The port the gate's entry sends clients on to.</summary>
        public int ConnectorPort;

        public Routes(Store store)
        {
            m_store = store;
            AddLogin();
            AddHall();
            AddMissions();
            AddEquipment();
            AddRageSkills();
            AddNuclearGun();
            AddGuild();
            AddPuzzle();
            AddRanks();
            AddChat();
            AddMail();
            AddShop();
            AddBag();
            AddStart();
            AddProfile();
            AddFishing();
            AddPrizeMatch();
            AddRewards();
            AddNuclear();
            AddNuclearMatch();
<<<<<<< HEAD
            AddProps();
            AddPop();
            AddMajor();
=======
            AddInviteRoom();
>>>>>>> edc4f10 (Invite room: the guild hall's treasure (or the bag's voucher) opens the room page; a voucher, or one bought for diamonds, makes a room whose 6-digit code shows, is copied and sent to the guild's feed, whose invite opens the keypad with it; the keypad's code (short or wrong ones refused) seats a player at the room; the room shows its code, the table's fish score, the players' ranking and the score levels; the owner puts a guest out, who is told so in the hall; the game takes the room's owner from the sit-down; servers' stand-in: invite tables shared by their players (shots, catches, score, leaving, kick), the guild invite; the voucher's exchange goods; tests)
        }

        /// <summary>Adds a connector route that needs a player bound by the entry; without one it answers code 500.</summary>
        void Bound(string route, System.Func<Player, JsonObject, JsonObject> handler)
        {
            Connector[route] = (session, msg) => session.Player == null ? new JsonObject { ["code"] = 500 } : handler(session.Player, msg);
        }

        /// <summary>The same, for a handler that also pushes to the client.</summary>
        void Bound(string route, System.Func<Session, Player, JsonObject, JsonObject> handler)
        {
            Connector[route] = (session, msg) => session.Player == null ? new JsonObject { ["code"] = 500 } : handler(session, session.Player, msg);
        }
    }
}
