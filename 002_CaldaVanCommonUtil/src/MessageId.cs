namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Ids MessageSocket keeps for itself; user messages and socket types start at UserStart.
    /// </summary>
    public enum MessageId : byte
    {
        /// <summary>
        /// As a socket type: every socket (SendAll).
        /// </summary>
        Type0 = 0,
        /// <summary>
        /// A connection-lost notice; follows the built-in MessageTypes (1-4).
        /// </summary>
        ExConnectLost = 5,
        UserStart = 16,
    }
}
