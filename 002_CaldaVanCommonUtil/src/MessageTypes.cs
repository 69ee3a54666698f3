namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// The codes of the built-in messages (the MessageType of each class).
    /// </summary>
    public enum MessageTypes : short
    {
        Connect = ConnectMessage.MessageType,
        ConnectStatus = ConnectStatusMessage.MessageType,
        Disconnect = DisconnectMessage.MessageType,
        Heartbeat = HeartbeatMessage.MessageType,
    }
}
