// Stands in for the game's servers: a message to every player online.
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Store
    {
        public void PushAll(string route, JsonObject body)
        {
            foreach (Session session in m_sessions.Values)
                session.Push(route, (JsonObject)body.DeepClone());
        }
    }
}
