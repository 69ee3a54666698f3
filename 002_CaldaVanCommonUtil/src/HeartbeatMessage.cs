namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Sent to a client to prevent them from being disconnected prematurely.
    /// </summary>
    [Message]
    public class HeartbeatMessage : MessageBase
    {
        public const short MessageType = 4;
        
        /// <summary>
        /// Constructs a new HeartbeatMessage.
        /// </summary>
        public HeartbeatMessage()
        {
            Type = MessageType;
        }

        /// <summary>
        /// Reconstructs a HeartbeatMessage from a MessageBase.
        /// </summary>
        /// <param name="message">The MessageBase message object.</param>
        public HeartbeatMessage(MessageBase message)
            : base(message)
        {
        }

        public override string ToString()
        {
            return "Heartbeat";
        }
    }
}
