// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to inform user that state of a interface (screen) object was changed as a result of interface action.</summary>
    [Message]
    [AllowSendEngine]
    public class ObjectClickedMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 3004;

        /// <summary>Associate session.</summary>
        public System.Guid SessionID {get; private set;}

        /// <summary>Interface (screen) object node identifier.</summary>
        public uint NodeID {get; private set;}

        /// <summary>Interface (screen) object current state index.</summary>
        public uint StateIndex {get; private set;}

        /// <summary>Object click type.</summary>
        public ObjectClickType ClickType { get; private set; }

        #region [ Constructors ]

        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Interface (panel, screen, page) session identifier, this will be the creator's session identifier.</param>
        /// <param name="nodeID">Interface (screen) object node identifier.</param>
        /// <param name="stateIndex">Interface (screen) object current state index.</param>
        /// <param name="clickType">Object click type.</param>
        public ObjectClickedMessage(System.Guid sessionID, uint nodeID, uint stateIndex, ObjectClickType clickType)
        {
            this.Type = MessageType; // Set base message type

            // Initialize message specific variables
            this.SessionID = sessionID;
            this.NodeID = nodeID;
            this.StateIndex = stateIndex;
            this.ClickType = clickType;

            // Convert message variables to base data packet
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                {
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(nodeID);
                    writer.Write(stateIndex);
                    // ClickType is written as two bytes, so its underlying values must fit in 0 to
                    // 65535, and the reader must use ReadUInt16 to match.
                    writer.Write((ushort)clickType);
                    // The payload is a fixed 26 bytes: 16 for the GUID, 4 for the node, 4 for the
                    // state index and 2 for the click type.
                    this.Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing received message.</summary>
        /// <param name="message">Received message of type ObjectClickedMessage.MessageType</param>
        public ObjectClickedMessage(MessageBase message) : base(message)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(this.Data))
            {
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                {
                    // These reads must keep the writer's order exactly, because the fields carry
                    // no tags and a swap would silently misassign the node and state values.
                    this.SessionID = new System.Guid(reader.ReadBytes(16));
                    this.NodeID = reader.ReadUInt32();
                    this.StateIndex = reader.ReadUInt32();
                    // The value is cast without validation, so an unknown click code parses
                    // without error.
                    this.ClickType = (ObjectClickType)reader.ReadUInt16();
                }
            }
        }

        #endregion

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "ObjectClicked: Session: " + this.SessionID.ToString() + " [" + this.NodeID + "] State: " + this.StateIndex.ToString() + " " + this.ClickType.ToString();
        }
    }
}
