namespace CaldaVan.CommonUtil {
    /// <summary>
    /// Message, with origination info.
    /// </summary>
    public class MessageFrom {
        /// <summary>
        /// Where the message came from
        /// </summary>
        public SocketState SocketState { get; private set; }

        /// <summary>
        /// The message
        /// </summary>
        public MessageBase Message { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="socketState">Origination</param>
        /// <param name="message">The message</param>
        public MessageFrom(SocketState socketState, MessageBase message) {
            // The source connection is kept beside the message so a reply can go back on the same
            // socket. Both values are set only here.
            this.SocketState = socketState;
            Message = message;
        }

    }
    
}
