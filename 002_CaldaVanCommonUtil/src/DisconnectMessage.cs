namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Sent to notify the other side of the application quitting.
    /// </summary>
    [Message]
    public class DisconnectMessage : MessageBase
    {
        public const short MessageType = 3;

        /// <summary>
        /// Constructs a new DisconnectMessage.
        /// </summary>
        public DisconnectMessage()
        {
            // No payload: Data stays null from the base constructor, so DataLen is 0 and only a
            // header is sent.
            Type = MessageType;
        }

        /// <summary>
        /// Reconstructs a DisconnectMessage from a MessageBase.
        /// </summary>
        /// <param name="message">The MessageBase message object.</param>
        public DisconnectMessage(MessageBase message)
            : base(message)
        {
        }

        public override string ToString()
        {
            return "Disconnect";
        }
    }
}
