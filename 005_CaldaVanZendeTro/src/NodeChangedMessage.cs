/*
 * Message type 1010 carries the new serialized state of one node: its ID, type name, data block,
 * and the session that made the change. The sending constructor writes these into Data with the
 * block's length ahead of the block. The receiving constructor reads them back, checks that length
 * against the bytes left, and copies the block into a new MemoryStream.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class NodeChangedMessage : ISMessageBase {
        public const short MessageType = 1010;
        public uint NodeID { get; private set; }
        public string NodeType { get; private set; }
        public MemoryStream Stream { get; private set; }
        public Guid SessionID { get; private set; }

        public NodeChangedMessage(uint nodeID, string nodeType, MemoryStream stream, Guid sessionID) {
            this.Type = MessageType;
            this.NodeID = nodeID;
            this.NodeType = nodeType;
            this.Stream = stream;
            this.SessionID = sessionID;
            using (var stream2 = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream2)) {
                    // write node
                    writer.Write(NodeID);
                    writer.Write(NodeType);
                    // The length goes ahead of the bytes so the reader knows where the block ends
                    // and the Guid starts.
                    writer.Write((Int32)Stream.Length);
                    // ToArray copies the stream's contents whether or not its buffer is exposed;
                    // only Length bytes are written.
                    writer.Write(Stream.ToArray());
                    // write client meta
                    writer.Write(SessionID.ToByteArray());
                    this.Data = stream2.ToArray();
                }
            }
        }

        // construct from message base
        public NodeChangedMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    // read node
                    this.NodeID = reader.ReadUInt32();
                    this.NodeType = reader.ReadString();
                    int length = reader.ReadInt32();
                    // A negative length, or one past the end, throws InvalidDataException before
                    // the buffer is allocated. For example, a length of 50 with 40 bytes left
                    // after the type name is rejected.
                    if (length < 0 || length > stream.Length - stream.Position) {
                        throw new InvalidDataException("Node data length exceeds message size.");
                    }
                    byte[] buffer = new byte[length];
                    reader.Read(buffer, 0, length);
                    this.Stream = new MemoryStream(buffer);
                    // read client meta
                    this.SessionID = new Guid(reader.ReadBytes(16));
                }
            }
        }

        public override string ToString() {
            return "NodeChanged: " + this.NodeID + ": " + this.NodeType;
        }
    }
}
