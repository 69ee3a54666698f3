using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message reporting a value set on a target object.</summary>
    [Message]
    [AllowSendEngine]
    public class ValueSetMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1013;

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
        public ValueSetMessage(uint targetID, ulong value)
        {
            // This has the same 12-byte layout as SetValueMessage but a different type code, so
            // the two are told apart only by MessageType.
            Type = MessageType; // Set base message type

            // Initialize message components
            TargetID = targetID;
            Value = value;

            // Write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    // The target id comes first as 4 bytes, then the value as 8 bytes. The reader
                    // relies on this order.
                    message.Write(targetID);
                    message.Write(value);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type ValueSetMessage.MessageType</param>
        public ValueSetMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    TargetID = reader.ReadUInt32();
                    // The full 64 bits are read back, so packed group and point values are kept
                    // intact.
                    Value = reader.ReadUInt64();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "ValueSet: " + TargetID + " (" + Value + ")";
        }
    }
}
