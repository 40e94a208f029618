// Stands in for the enums of the Pomelo .NET client (Pomelo.DotNetClient) that the client below
// uses: PackageType, MessageType and ProtocolState have the same names and values as the game's
// copies under src/Code/Network/Websocket (left out of the build as duplicates: the plug-in
// assembly cannot see the game's files); NetWorkState is what the client reports to its owner.
namespace Pomelo.DotNetClient
{
    public enum PackageType
    {
        PKG_HANDSHAKE = 1,
        PKG_HANDSHAKE_ACK = 2,
        PKG_HEARTBEAT = 3,
        PKG_DATA = 4,
        PKG_KICK = 5
    }

    public enum MessageType
    {
        MSG_REQUEST = 0,
        MSG_NOTIFY = 1,
        MSG_RESPONSE = 2,
        MSG_PUSH = 3
    }

    public enum ProtocolState
    {
        start = 1,
        handshaking = 2,
        working = 3,
        closed = 4
    }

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
