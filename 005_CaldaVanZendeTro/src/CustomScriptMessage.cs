/*
 * Message type 1016 carries a start, stop, pause or resume command for a custom script by ID. The
 * payload is the UInt32 ID followed by the command as one byte, and the receiving constructor
 * reads them back in that order.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class CustomScriptMessage : ISMessageBase {
        public const short MessageType = 1016;
        public uint         CustomScriptId { get; private set; }
        public CommandType  Command { get; private set; }

        /// <summary>
        /// Implicit values run from 0 for Start to 3 for Resume and travel as that byte. Inserting
        /// a member before others shifts their wire values.
        /// </summary>
        public enum CommandType : byte {
            Start,
            Stop,
            Pause,
            Resume
        }
        public CustomScriptMessage(uint customScriptID, CommandType command) {
            this.Type           = MessageType;
            this.CustomScriptId = customScriptID;
            this.Command        = command;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(customScriptID);
                    writer.Write((byte)command);
                    this.Data = stream.ToArray();
                }
            }
        }

        public CustomScriptMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) {
                using (var reader = new BinaryReader(stream)) {
                    this.CustomScriptId = reader.ReadUInt32();
                    // Any byte is accepted; values above 3 become unnamed commands.
                    this.Command        = (CommandType)reader.ReadByte();
                }
            }
        }
        public override string ToString() {
            return string.Format("Custom Script: ID: {0} Command: {1}", this.CustomScriptId, this.Command);
        }
    }
}
