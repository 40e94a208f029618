namespace Pomelo.DotNetClient
{
    /// <summary>
    ///  Represents the state of an ProtocolState
    /// </summary>
    public enum ProtocolState
    {
        /// <summary>
        /// Starts at 1, so default(ProtocolState) is not a named state.
        /// </summary>
        start = 1,
        handshaking = 2,
        working = 3,
        closed = 4
    }
}
