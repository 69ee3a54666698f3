/*
 * Message type 1005 describes a new child node under a parent. It carries the two IDs, the child's
 * type name, the child's serialized data as a byte block, the originating session, and an optional
 * list of further messages for the new node. The sending constructor packs everything into Data in
 * one pass. The receiving constructor unpacks it in the same order, checks each length against the
 * bytes left, and always ends with a non-null Messages list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class NodeAddedMessage : ISMessageBase {
        public const short MessageType = 1005;
        // parent meta
        public uint ParentID { get; private set; }
        public uint ChildID { get; private set; }
        public string ChildType { get; private set; }
        // child class data
        public MemoryStream Stream { get; private set; }
        // client meta
        public Guid SessionID { get; private set; }

        // messages to initiate new node, if present
        public List<MessageBase> Messages { get; private set; }

        public NodeAddedMessage(uint parentID, uint childID, string childType, MemoryStream stream,
            Guid sessionID, List<MessageBase> messages = null) 
        {
            this.Type = MessageType;
            this.ParentID = parentID;
            this.ChildID = childID;
            this.ChildType = childType;
            this.Stream = stream;
            this.SessionID = sessionID;
            this.Messages = messages;
            // Layout: UInt32 parent ID, UInt32 child ID, length-prefixed type name, UInt32 byte
            // count and child bytes, 16 Guid bytes, UInt32 message count, then for each message an
            // Int16 type, an Int32 size and its bytes.
            using (var stream2 = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream2)) {
                    // write parent meta
                    writer.Write(ParentID);
                    writer.Write(ChildID);
                    writer.Write(ChildType);
                    // write child class data
                    writer.Write((uint)Stream.Length);
                    // ToArray copies the stream's Length bytes, whether or not its buffer is exposed.
                    writer.Write(Stream.ToArray(), 0, (int)Stream.Length);
                    // write client meta
                    writer.Write(SessionID.ToByteArray());

                    // write messages to initiate, if any
                    uint count = 0;
                    // A null list goes out as count 0, so the receiver cannot tell it apart from
                    // an empty list.
                    if (Messages != null) { count = (uint)Messages.Count; }
                    writer.Write(count);
                    if (Messages != null) {
                        foreach (MessageBase msg in Messages) {
                            writer.Write(msg.Type);
                            // Only each nested message's Type and Data are sent, so it must be
                            // fully built before it is added.
                            byte[] msgData = msg.Data;
                            writer.Write(msgData.Length);
                            writer.Write(msgData);
                        }
                    }
                    this.Data = stream2.ToArray();
                }
            }
        }

        // construct from message base
        public NodeAddedMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    // read parent meta
                    this.ParentID = reader.ReadUInt32();
                    this.ChildID = reader.ReadUInt32();
                    this.ChildType = reader.ReadString();
                    // read child class data
                    int length = reader.ReadInt32();
                    // Rejects negative lengths and lengths beyond what is left, before allocating.
                    // With 100 bytes of Data read up to position 30, a length of 80 throws because
                    // only 70 bytes remain.
                    if (length < 0 || length > stream.Length - stream.Position) {
                        throw new InvalidDataException("Child data length exceeds message size.");
                    }
                    byte[] buffer = new byte[length];
                    reader.Read(buffer, 0, length);
                    this.Stream = new MemoryStream(buffer);
                    // read client meta
                    this.SessionID = new Guid(reader.ReadBytes(16));

                    // read messages if present
                    this.Messages = new List<MessageBase>();
                    uint count = reader.ReadUInt32();
                    // count is unsigned, so the comparison runs in long. A huge count is not
                    // capped here; reading fails once the bytes run out.
                    for (int i = 0; i < count; i++) {
                        Int16 type = reader.ReadInt16();
                        Int32 size = reader.ReadInt32();
                        if (size < 0 || size > stream.Length - stream.Position) {
                            throw new InvalidDataException("Message data length exceeds message size.");
                        }
                        byte[] msgData = reader.ReadBytes(size);
                        // Nested messages stay undecoded; a receiver can pass one to a subclass's
                        // MessageBase constructor, such as NodeChangedMessage's, to read its
                        // fields.
                        this.Messages.Add(new MessageBase(type, msgData));
                    }
                }
            }
        }

        public override string ToString() {
            return "NodeAdded: Parent: " + this.ParentID + ": [" + this.ChildID + "] " + this.ChildType;
        }
    }
}
