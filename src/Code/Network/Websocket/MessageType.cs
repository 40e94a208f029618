namespace Pomelo.DotNetClient
{
    /// <summary>
    /// Represents the type of an MessageType
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Values are Pomelo wire codes and must match the server's.
        /// </summary>
        MSG_REQUEST = 0,

        MSG_NOTIFY = 1,

        MSG_RESPONSE = 2,

        MSG_PUSH = 3
    }
}
