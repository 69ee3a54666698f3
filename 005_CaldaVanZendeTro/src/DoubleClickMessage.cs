/*
 * Message type 3005 holds only a node ID, written as a 4-byte UInt32 payload and read back from
 * Data by the receiving constructor.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    public class DoubleClickMessage : ISMessageBase {
        public const short MessageType = 3005;
        public uint NodeID { get; private set; }

        public DoubleClickMessage(uint nodeID) {
            this.Type = MessageType;
            this.NodeID = nodeID;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(nodeID);
                    this.Data = stream.ToArray();
                }
            }
        }

        // construct from message base
        public DoubleClickMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    // Only the first 4 bytes are read; if Data holds fewer, this throws
                    // EndOfStreamException.
                    this.NodeID = reader.ReadUInt32();
                }
            }
        }

        public override string ToString() {
            return "DoubleClick: " + this.NodeID;
        }
    }
}
