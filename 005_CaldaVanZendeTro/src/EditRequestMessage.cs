/*
 * Message type 3003 pairs a session with the node it asks to edit. It uses the same 20-byte layout
 * as DeleteNodeMessage, Guid bytes then UInt32 node ID, so on the wire the two differ only by
 * Type.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    public class EditRequestMessage : ISMessageBase {
        public const short MessageType = 3003;
        public Guid SessionID { get; private set; }
        public uint NodeID { get; private set; }

        public EditRequestMessage(Guid sessionID, uint nodeID) {
            this.Type = MessageType;
            this.SessionID = sessionID;
            this.NodeID = nodeID;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    // write client meta
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(nodeID);
                    this.Data = stream.ToArray();
                }
            }
        }

        // construct from message base
        public EditRequestMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    // Reads the 16 bytes Guid.ToByteArray produced on the sending side; that byte
                    // order is the Guid's own, not the order of its text form.
                    this.SessionID = new Guid(reader.ReadBytes(16));
                    this.NodeID = reader.ReadUInt32();
                }
            }
        }

        public override string ToString() {
            return "EditRequest: Session: " + this.SessionID + " Node: " + this.NodeID;
        }
    }
}
