using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to update client with general information regarding panel readers.</summary>
    [Message]
    [AllowSendEngine]
    public class RTUGeneralInfoMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1036;

        /// <summary>RTU identifier.</summary>
        public uint RtuID { get; private set; }

        /// <summary>Unformatted general information (where applicable).</summary>
        public uint[] Info { get; private set; }

        /// <summary>Create message from parameters.</summary>
        /// <param name="rtuID">RTU identifier.</param>
        /// <param name="info">Unformatted general information (where applicable).</param>
        public RTUGeneralInfoMessage(uint rtuID, uint[] info)
        {
            Type = MessageType; // Set base message type

            // Initialize message components
            RtuID = rtuID;
            Info = info;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(rtuID);
                    // The count is narrowed to 16 bits, so an array of more than 65535 entries
                    // keeps only the low bits of its length while every value is still written. A
                    // null info array throws.
                    ushort count = (ushort)info.Length;
                    // The count prefix lets the reader size the array before reading the 4-byte
                    // values.
                    writer.Write(count);
                    foreach (uint value in info)
                        writer.Write(value);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type MessageType</param>
        public RTUGeneralInfoMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    RtuID = reader.ReadUInt32();
                    // A count of zero yields an empty array, not null.
                    ushort count = reader.ReadUInt16();

                    Info = new uint[count];
                    for (int x = 0; x < count; x++)
                        Info[x] = reader.ReadUInt32();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            // Only the RTU id is shown. The Info values are left out of the text.
            return string.Format("RTUGeneralInfo: RtuID: {0}", RtuID);
        }
    }
}
