using System.IO;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Sent by a connecting client to initialize the connection.
    /// </summary>
    [Message]
    public class ConnectMessage : MessageBase
    {
        public const short MessageType = 1;

        /// <summary>
        /// Gets the name of the client connecting.
        /// </summary>
        public string ClientName { get; private set; }

        /// <summary>
        /// Gets the type of the client connecting.
        /// </summary>
        public byte ClientType { get; private set; }

        /// <summary>
        /// Gets the version of the client connecting.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Constructs a new ConnectMessage.
        /// </summary>
        /// <param name="clientName">The name of the client.</param>
        /// <param name="clientType">The type of the client.</param>
        public ConnectMessage(string clientName, byte clientType = 0, string version = null)
        {
            // Set explicitly because this constructor runs the parameterless base constructor,
            // which leaves Type at 0.
            Type = MessageType;

            ClientName = clientName;
            ClientType = clientType;
            // BinaryWriter cannot write a null string, so a missing version is stored and sent as
            // empty. clientName gets no such default.
            Version = version ?? string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    // The field order here must match the reads in the MessageBase constructor:
                    // name, type byte, version. Strings go out length-prefixed.
                    writer.Write(clientName);
                    writer.Write(clientType);
                    writer.Write(Version);

                    Data = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Reconstructs a ConnectMessage from a MessageBase.
        /// </summary>
        /// <param name="message">The MessageBase message object.</param>
        public ConnectMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream ms = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    // Reads in write order. A Data shorter than these fields throws
                    // EndOfStreamException.
                    ClientName = reader.ReadString();
                    ClientType = reader.ReadByte();
                    Version = reader.ReadString();
                }
            }
        }

        public override string ToString()
        {
            return "Connect: " + ClientName + " Type: " + ClientType + " Version: " + Version;
        }
    }
}
