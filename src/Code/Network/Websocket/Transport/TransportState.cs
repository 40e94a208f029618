namespace Pomelo.DotNetClient
{
    /// <summary>
    /// Represents the state of an TransportState
    /// </summary>
    public enum TransportState
    {
        /// <summary>
        /// Numbering starts at 1, so a zero value names no state.
        /// </summary>
        readHead = 1,
        readBody = 2,
        closed = 3
    }
}
