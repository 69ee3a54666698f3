using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to set value, such as state load.  This message is for sending only, ValueSetMessage is used to receive changes.</summary>
    [Message]
    [AllowSendEngine]
    public class SetValueMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1012;

        /// <summary>Identifier of target object (such as Point) to set value.</summary>
        public uint TargetID { get; private set; }

        /// <summary>Value to set (or preset).</summary>
        /// <remarks>
        /// Since this can hold address identifiers, i.e., Group 32-bits and Point 32-bits, ulong is used.
        /// </remarks>
        public ulong Value { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="targetID">Identifier of target object (such as Point) to set value.</param>
        /// <param name="value">Value to set (or preset).</param>
        public SetValueMessage(uint targetID, ulong value)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            TargetID = targetID;
            Value = value;

            // Write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    message.Write(targetID);
                    message.Write(value);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Create a new message by parsing data in received message.
        /// </summary>
        /// <param name="message">Received message of type SetValueMessage.MessageType</param>
        public SetValueMessage(MessageBase message) : base(message)
        {
            // The stacked using statements dispose the reader and then the stream, the same effect
            // as the nested blocks used elsewhere.
            using (MemoryStream stream = new MemoryStream(Data))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                TargetID = reader.ReadUInt32();
                // The reader must match the writer: a uint first, then a ulong.
                Value = reader.ReadUInt64();
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "SetValue: " + TargetID + " (" + Value + ")";
        }
    }
}
