namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Sent in response to ConnectMessage.
    /// Warns client of any connection errors.
    /// </summary>
    [Message]
    public class ConnectStatusMessage : MessageBase
    {
        public const short MessageType = 2;

        /// <summary>
        /// Gets the status from the server.
        /// </summary>
        public ConnectionStatus Status { get; private set; }

        /// <summary>
        /// Constructs a new ConnectStatusMessage.
        /// </summary>
        /// <param name="status">The status from the server.</param>
        public ConnectStatusMessage(ConnectionStatus status)
        {
            Type = MessageType;

            Status = status;
            // The payload is exactly one byte, the status cast to byte.
            Data = new byte[1] { (byte)status };
        }

        /// <summary>
        /// Reconstructs a ConnectStatusMessage from a MessageBase.
        /// </summary>
        /// <param name="message">The MessageBase message object.</param>
        public ConnectStatusMessage(MessageBase message)
            : base(message)
        {
            // Needs at least one data byte, so an empty Data throws IndexOutOfRangeException. Any
            // byte value is cast, including one with no named ConnectionStatus member.
            Status = (ConnectionStatus)Data[0];
        }

        public override string ToString()
        {
            return "ConnectionStatus: " + Status;
        }
    }
}
