/*
 * Carries a request that pairs a parent ID with a target ID within a session. The first
 * constructor writes both IDs after the session GUID into Data, and the second reads them back in
 * the same order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AddCopyMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1046;

        public AddCopyMessage(Guid sessionID, UInt32 parentID, UInt32 targetID)
        {
            Type = MessageType;

            SessionID = sessionID;
            ParentID = parentID;
            TargetID = targetID;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    // The payload is a fixed 24 bytes: 16 for the GUID and 4 each for the parent
                    // and target IDs.
                    w.Write(sessionID.ToByteArray());
                    w.Write(parentID);
                    w.Write(targetID);

                    Data = stream.ToArray();
                }
            }
        }

        public AddCopyMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    ParentID = r.ReadUInt32();
                    // The reading order must match the writer; swapping these two reads would
                    // silently exchange parent and target, since both are four-byte values.
                    TargetID = r.ReadUInt32();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 ParentID { get; private set; }

        public UInt32 TargetID { get; private set; }

        public override string ToString()
        {
            return "AddCopy: Session: " + SessionID + "Parent: [" + ParentID + "]Target: [" + TargetID + "]";
        }
        #endregion Constructor
    }
}
