/*
 * Message type 1004 names a node to delete together with the session that requested it. The
 * 20-byte payload is the Guid's 16 bytes from ToByteArray, then the UInt32 node ID. The receiving
 * constructor reads exactly 16 bytes back into a Guid before reading the ID.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class DeleteNodeMessage : ISMessageBase {
        public const short MessageType = 1004;
        // meta from client
        public Guid SessionID { get; private set; }
        public uint NodeID { get; private set; }

        public DeleteNodeMessage(Guid sessionID, uint nodeID) {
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
        public DeleteNodeMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    // read client meta
                    this.SessionID = new Guid(reader.ReadBytes(16));
                    this.NodeID = reader.ReadUInt32();
                }
            }
        }

        public override string ToString() {
            return "DeleteNode: Session: " + this.SessionID + " [" + this.NodeID + "]";
        }
    }
}
