/*
 * Carries a request to add child nodes under a parent, with an optional type name, a main byte
 * block, a count, a list of integer levels and a list of child byte blocks. The first constructor
 * flattens these into Data as fixed fields followed by three length- or count-prefixed sections.
 * The second parses them back, using ReadBlock to check each block length against the bytes left
 * before allocating. Empty sections come back as null rather than empty, so readers must handle a
 * null Stream, Levels or ChildStreams.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AddNodeMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1003;

        public AddNodeMessage(Guid sessionID, UInt32 parentID, string childType = "", MemoryStream stream = null, int count = 1, List<int> levels = null, List<MemoryStream> childStreams = null)
        {
            Type = MessageType;

            SessionID = sessionID;
            ParentID = parentID;
            ChildType = childType;
            Stream = stream;
            Count = count;
            Levels = levels;
            ChildStreams = childStreams;

            using (MemoryStream data = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(data)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(parentID);
                    // childType defaults to "" and must not be null, since a null string cannot be
                    // written.
                    w.Write(childType);
                    // A null stream is written as length 0, the same as an empty stream; both read
                    // back as a null Stream.
                    if (stream != null) {
                        w.Write((int)stream.Length);
                        // ToArray copies only the Length bytes of content.
                        // Position is ignored: the whole content from 0 is sent.
                        w.Write(stream.ToArray(), 0, (int)stream.Length);
                    }
                    else
                        w.Write((int)0);
                    w.Write(count);
                    // Each optional list is a four-byte count followed by its items, with a count
                    // of 0 standing for null; for example, levels {2, 5} writes 2, 2, 5 as three
                    // Int32 values, 12 bytes in all.
                    if (levels != null) {
                        w.Write(levels.Count);
                        for (int i = 0; i < levels.Count; i++)
                            w.Write(levels[i]);
                    }
                    else
                        w.Write((int)0);
                    if (childStreams != null) {
                        w.Write(childStreams.Count);
                        for (int i = 0; i < childStreams.Count; i++) {
                            // Each child block repeats the length-then-bytes pattern used for the
                            // main stream.
                            w.Write((int)childStreams[i].Length);
                            w.Write(childStreams[i].ToArray(), 0, (int)childStreams[i].Length);
                        }
                    }
                    else
                        w.Write((int)0);

                    Data = data.ToArray();
                }
            }
        }

        public AddNodeMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    ParentID = r.ReadUInt32();
                    ChildType = r.ReadString();

                    int size = r.ReadInt32();
                    // A zero or negative size yields a null Stream, so a sent empty stream cannot
                    // be told apart from no stream.
                    if (size > 0) {
                        byte[] data = ReadBlock(r, size);
                        Stream = new MemoryStream(data);
                    }
                    else
                        Stream = null;

                    Count = r.ReadInt32();
                    Levels = null;
                    int numLevels = r.ReadInt32();
                    // A count of zero or less leaves Levels null, not an empty list.
                    if (numLevels > 0) {
                        Levels = new List<int>();
                        for (int i = 0; i < numLevels; i++)
                            Levels.Add(r.ReadInt32());
                    }

                    ChildStreams = null;
                    int numStreams = r.ReadInt32();
                    if (numStreams > 0) {
                        ChildStreams = new List<MemoryStream>();
                        for (int i = 0; i < numStreams; i++) {
                            size = r.ReadInt32();
                            // Unlike the main stream, a zero-length child block still becomes an
                            // empty MemoryStream in the list.
                            byte[] data = ReadBlock(r, size);
                            ChildStreams.Add(new MemoryStream(data));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a block of size bytes, refusing a negative size or one larger than what remains in
        /// the payload. For example, with 40 bytes in total and the position at 30, a size of 12
        /// throws InvalidDataException before any array is allocated.
        /// </summary>
        private static byte[] ReadBlock(BinaryReader r, int size)
        {
            if (size < 0 || size > r.BaseStream.Length - r.BaseStream.Position)
                throw new InvalidDataException("Block length exceeds message data.");
            byte[] data = new byte[size];
            r.Read(data, 0, size);
            return data;
        }

        public Guid SessionID { get; private set; }

        public UInt32 ParentID { get; private set; }

        public string ChildType { get; private set; }

        public MemoryStream Stream { get; private set; }

        public int Count { get; private set; }

        public List<int> Levels { get; private set; }

        public List<MemoryStream> ChildStreams { get; private set; }

        public override string ToString()
        {
            // The type appears only when it is non-empty, and the count only when it is above 1.
            return "AddNode: Session: " + SessionID + " [" + ParentID + "]" +
                (ChildType != "" ? " Type: " + ChildType : "") +
                (Count > 1 ? " Count: " + Count : "");
        }
        #endregion Constructor
    }
}
