using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to request a button be set to the hot state for a registered client.</summary>
    [Message]
    [AllowSendEngine]
    public class SetHotObjectMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1029;

        /// <summary>Identifier of object to set hot.</summary>
        public uint TargetID { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="targetID">Identifier of object to set hot.</param>
        public SetHotObjectMessage(uint targetID)
        {
            Type = MessageType; // Set base message type

            // Initialize message
            TargetID = targetID;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    // The payload is just the 4-byte target id. There is no session, so the
                    // message does not say which client it is for.
                    message.Write(targetID);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type SetHotObjectMessage.MessageType</param>
        public SetHotObjectMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The reader expects exactly one uint in the data.
                    TargetID = reader.ReadUInt32();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "SetHotObject: [" + TargetID + "]";
        }
    }
}
