using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to update client with progress information when downloading data to panel.</summary>
    [Message]
    [AllowSendEngine]
    public class DownloadProgressMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 1039;

        /// <summary>Session identifier.</summary>
        public Guid SessionID {get; private set;}

        /// <summary>Identifiers of RTU the screen objects belong to.</summary>
        public uint RtuID {get; private set;}

        /// <summary>Group currently being downloaded.</summary>
        public DownloadGroup Group {get; private set;}

        /// <summary>Percent complete for current group.</summary>
        public byte GroupPercent {get; private set;}

        /// <summary>Percent complete for entire operation, reported by group completion.</summary>
        public byte OverallPercent {get; private set;}

        /// <summary>Download groups, in the order they are downloaded.</summary>
        public enum DownloadGroup : byte
        {
            /// <summary>
            /// Values are written as a single byte, so any group number must fit in 0 to 255.
            /// Numbering starts at 1, so zero is not a defined group.
            /// </summary>
            Inputs = 1,
            Outputs,
            Readers,
            SystemParameters,
            TimePeriods,
            FloorGroups,
            Cards,
            FacilityCodes,
            LocalAlarms,
            ReaderGroups,
            /// <summary>
            /// This is placed at 254, apart from the ordered groups, so new groups can be added
            /// after ReaderGroups without renumbering it.
            /// </summary>
            Complete = 254,  // Final download group
        }

        /// <summary>Create message from parameters.</summary>
        /// <param name="sessionID">Session identifier.</param>
        /// <param name="rtuID">Identifiers of RTU the screen objects belong to.</param>
        /// <param name="group">Group currently being downloaded.</param>
        /// <param name="groupPercent">Percent complete for current group.</param>
        /// <param name="overallPercent">Percent complete for entire operation, reported by group completion.</param>
        public DownloadProgressMessage(Guid sessionID, uint rtuID, DownloadGroup group, byte groupPercent, byte overallPercent)
        {
            // The receiver relies on Type to choose which parsing constructor to call, so it must
            // equal MessageType.
            Type = MessageType; // Set base message type

            // Initialize message components
            SessionID = sessionID;
            RtuID = rtuID;
            Group = group;
            GroupPercent = groupPercent;
            OverallPercent = overallPercent;

            // write data into byte array
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter message = new BinaryWriter(stream))
                {
                    // The wire layout is 16 GUID bytes, a 4-byte RTU id, then 1 byte each for
                    // group, group percent and overall percent, 23 bytes in all. The parsing
                    // constructor reads the fields back in this same order.
                    message.Write(sessionID.ToByteArray());
                    message.Write(rtuID);
                    message.Write((byte)group);
                    message.Write(groupPercent);
                    message.Write(overallPercent);

                    // ToArray copies only the written length, so Data is exactly 23 bytes rather
                    // than the stream's larger internal buffer.
                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing data in received message.</summary>
        /// <param name="message">Received message of type DownloadProgressMessage.MessageType</param>
        public DownloadProgressMessage(MessageBase message) : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Guid.ToByteArray always yields 16 bytes, so a fixed read of 16 matches the
                    // writer.
                    SessionID = new Guid(reader.ReadBytes(16));
                    RtuID = reader.ReadUInt32();
                    // The cast does not check the value, so a byte outside the enum still parses
                    // and shows as a number in ToString.
                    Group = (DownloadGroup) reader.ReadByte();

                    // Percent values are not range-checked, so any value from 0 to 255 round-trips
                    // unchanged.
                    GroupPercent = reader.ReadByte();
                    OverallPercent = reader.ReadByte();
                }
            }
        }

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return string.Format("DownloadProgress: SessionID: {0} RtuID: {1} Group: {2} {3}%, Overall: {4}",
                SessionID, RtuID, Group, GroupPercent, OverallPercent);
        }
    }
}
