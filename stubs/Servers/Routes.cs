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
            AddProps();
            AddPop();
            AddMajor();
            AddInviteRoom();
            AddShare();
            AddActivityTitles();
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
