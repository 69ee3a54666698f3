/*
 * Carries a request to add a named comm method under a parent ID within a session. The first
 * constructor writes the session GUID, the parent ID and the name into Data, and the second reads
 * them back in that same order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AddCommMethodMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1032;

        public AddCommMethodMessage(Guid sessionID, UInt32 parentID, string commMethodName)
        {
            Type = MessageType;

            SessionID = sessionID;
            ParentID = parentID;
            CommMethodName = commMethodName;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(parentID);
                    // The name is written length-prefixed (a 7-bit encoded length, then UTF-8
                    // bytes), so a null name throws here; for example "abc" takes 4 bytes, making
                    // the whole payload 24.
                    w.Write(commMethodName);

                    Data = stream.ToArray();
                }
            }
        }

        public AddCommMethodMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    ParentID = r.ReadUInt32();
                    // ReadString consumes exactly the byte count its prefix declares, which
                    // matches the writer's encoding above.
                    CommMethodName = r.ReadString();
                }
            }
        }
        public Guid SessionID { get; private set; }

        public UInt32 ParentID { get; private set; }

        public string CommMethodName { get; private set; }

        public override string ToString()
        {
            return string.Format("AddCommMethod: Session: {0} [{1}] Method: {2}", SessionID, ParentID, CommMethodName);
        }
        #endregion Constructor
    }
}
