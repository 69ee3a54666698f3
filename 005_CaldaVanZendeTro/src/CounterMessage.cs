/*
 * Message type 1017 carries a counter ID and one command as a 5-byte payload: the ID as a
 * little-endian UInt32, then the command as a single byte. The receiving constructor reads the
 * same two fields back from Data in that order.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class CounterMessage : ISMessageBase {
        public const short MessageType = 1017;
        public uint         CounterId { get; private set; }
        public CommandType  Command { get; private set; }

        /// <summary>
        /// Backed by byte so each command fits the single payload byte. The explicit numbers are
        /// the wire values, so changing them changes what is sent and how received bytes are read.
        /// </summary>
        public enum CommandType : byte {
            Increment = 0,
            Decrement = 1,
            Reset = 2,
            AutoIncSec = 3,
            AutoIncMin = 4,
            AutoDecSec = 5,
            AutoDecMin = 6,
            ClearAutoIncDec = 7,
        }
        public CounterMessage(uint counterID, CommandType command) {
            this.Type       = MessageType;
            this.CounterId  = counterID;
            this.Command    = command;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(counterID);
                    writer.Write((byte)command);
                    this.Data = stream.ToArray();
                }
            }
        }

        public CounterMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) {
                using (var reader = new BinaryReader(stream)) {
                    this.CounterId  = reader.ReadUInt32();
                    // The cast does no range check: a byte of 9 becomes an unnamed CommandType
                    // that ToString prints as 9.
                    this.Command    = (CommandType)reader.ReadByte();
                }
            }
        }
        public override string ToString() {
            return string.Format("Counter: ID: {0} Command: {1}", this.CounterId, this.Command);
        }
    }
}
