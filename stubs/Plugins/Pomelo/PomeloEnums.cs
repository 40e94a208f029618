// Stands in for the Pomelo .NET client's (Pomelo.DotNetClient) connection report: NetWorkState is
// what the client below reports to its owner. PackageType, MessageType and ProtocolState are the
// game's own files under src/Code/Network/Websocket, built with this project (Plugins.csproj).
namespace Pomelo.DotNetClient
{
    /// <summary>What the client reports to its owner about the connection.</summary>
    public enum NetWorkState
    {
        CONNECTED,
        TIMEOUT,
        ERROR,
        DISCONNECTED,
        KICK
    }
}
