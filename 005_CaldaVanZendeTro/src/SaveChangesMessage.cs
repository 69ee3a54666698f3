using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to request server save node to database.</summary>
    [Message]
    [AllowSendEngine]
    public class SaveChangesMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1009;

        /// <summary>Associated session identifier.</summary>
        public System.Guid SessionID { get; private set; }

        /// <summary>Node identifier.</summary>
        public uint NodeID { get; private set; }

        /// <summary>Type of node.</summary>
        public string NodeType { get; private set; }

        /// <summary>Binary node image.</summary>
        public MemoryStream Stream { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Associated session identifier.</param>
        /// <param name="nodeID">Node identifier.</param>
        /// <param name="nodeType">Type of node.</param>
        /// <param name="stream">Binary node image.</param>
        public SaveChangesMessage(System.Guid sessionID, uint nodeID, string nodeType, MemoryStream stream)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            SessionID = sessionID;
            NodeID = nodeID;
            NodeType = nodeType;
            Stream = stream;

            // write data into byte array
            using (MemoryStream data = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(data))
                {
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(nodeID);
                    writer.Write(nodeType);
                    // The length is taken from the stream's Length, not its Position, so the whole
                    // content is sent wherever the caller left the stream positioned.
                    int length = (int)stream.Length;
                    writer.Write(length);
                    // ToArray copies the stream's Length bytes, also for a stream created over a
                    // byte array, such as a received message's.
                    writer.Write(stream.ToArray(), 0, length);

                    Data = data.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type MessageType</param>
        public SaveChangesMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    SessionID = new System.Guid(reader.ReadBytes(16));
                    NodeID = reader.ReadUInt32();
                    NodeType = reader.ReadString();

                    int length = reader.ReadInt32();
                    // The length is checked against the bytes that remain, so a negative or
                    // oversized length fails before any allocation. For example, 10 bytes
                    // remaining and a length of 12 throws.
                    if (length < 0 || length > stream.Length - stream.Position)
                        throw new EndOfStreamException();
                    byte[] buffer = new byte[length];
                    // The length has already been bounded by the remaining bytes, so this single
                    // Read fills the buffer from a MemoryStream.
                    reader.Read(buffer, 0, length);
                    // The received image is wrapped as a new stream that starts at position 0.
                    Stream = new MemoryStream(buffer);
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "SaveChanges: Session: " + SessionID + " [" + NodeID + "]: " + NodeType;
        }
    }
}
