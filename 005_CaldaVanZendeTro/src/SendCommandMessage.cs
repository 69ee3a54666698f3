using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to signal server to send a command to panel.</summary>
    [Message]
    [AllowSendEngine]
    public class SendCommandMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1028;

        /// <summary>Identifier of RTU to send command to.</summary>
        public uint RtuId { get; private set; }

        /// <summary>Identifier of target object (such as Nexus Options) to interface with card database.</summary>
        public uint TargetID { get; private set; }

        /// <summary>Gets the concurrency target (contextual thread locker).</summary>
        public override object Target { get { return RtuId; } }

        /// <summary>Create message from parameters.</summary>
        /// <param name="rtuID">Identifier of RTU to send command to.</param>
        /// <param name="targetID">Identifier of target object (such as Nexus Options) to interface with card database.</param>
        public SendCommandMessage(uint rtuID, uint targetID)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            RtuId = rtuID;
            TargetID = targetID;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    // The payload is a fixed 8 bytes, with the RTU id first and the target id
                    // second. The reader must keep this order.
                    message.Write(rtuID);
                    message.Write(targetID);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type SendCommandMessage.MessageType</param>
        public SendCommandMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The field order must match the writer, because two uint values swapped would
                    // still parse without error.
                    RtuId = reader.ReadUInt32();
                    TargetID = reader.ReadUInt32();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "SendCommand: Panel: [" + RtuId + "] Target: [" + TargetID + "]";
        }
    }
}
