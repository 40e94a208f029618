namespace Pomelo.DotNetClient
{
    /// <summary>
    /// Represents the type of an PackageType
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// Codes start at 1 and match Pomelo package header types.
        /// </summary>
        PKG_HANDSHAKE = 1,
        PKG_HANDSHAKE_ACK = 2,
        PKG_HEARTBEAT = 3,
        PKG_DATA = 4,
        PKG_KICK = 5
    }
}
