using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    /// <summary>
    /// Payload is the node ID followed by one byte for the RemoveRefs flag.
    /// </summary>
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class NodeDeletedMessage : ISMessageBase {
        public const short MessageType = 1006;
        // node to remove
        public uint NodeID { get; private set; }
        // should I also remove references to this node from any parents that don't
        // own it.. ie: if a screen is deleted, is it also removed from any zones that
        // reference it but do not deem it part of their Children.
        public bool RemoveRefs { get; private set; }

        /// <summary>
        /// removeRefs defaults to true, so unless told otherwise, non-owning references to the node
        /// are removed too.
        /// </summary>
        public NodeDeletedMessage(uint nodeID, bool removeRefs = true) {
            this.Type = MessageType;
            this.NodeID = nodeID;
            this.RemoveRefs = removeRefs;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(nodeID);
                    writer.Write(removeRefs);
                    this.Data = stream.ToArray();
                }
            }
        }

        public NodeDeletedMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    this.NodeID = reader.ReadUInt32();
                    // The flag must be read after the node ID, in the order it is written.
                    this.RemoveRefs = reader.ReadBoolean();
                }
            }
        }

        public override string ToString() {
            return "Node Deleted: " + this.NodeID;
        }
    }
}
