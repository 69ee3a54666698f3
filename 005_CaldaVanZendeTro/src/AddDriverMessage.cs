/*
 * Carries a request to add a named driver under a parent ID within a session. The first
 * constructor writes the session GUID, the parent ID and the name into Data, and the second reads
 * them back in that order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AddDriverMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1031;

        public AddDriverMessage(Guid sessionID, UInt32 parentID, string driverName)
        {
            Type = MessageType;

            SessionID = sessionID;
            ParentID = parentID;
            DriverName = driverName;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(parentID);
                    // The length-prefixed string is the last field, so the payload is 20 bytes
                    // plus the encoded name; driverName must not be null or the write throws.
                    w.Write(driverName);

                    Data = stream.ToArray();
                }
            }
        }

        public AddDriverMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    // Fields come back in the writer's order, so changing one side alone misreads
                    // every later field.
                    SessionID = new Guid(r.ReadBytes(16));
                    ParentID = r.ReadUInt32();
                    DriverName = r.ReadString();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 ParentID { get; private set; }

        public string DriverName { get; private set; }

        public override string ToString()
        {
            return string.Format("AddDriver: Session: {0} [{1}] Driver: {2}", SessionID, ParentID, DriverName);
        }
        #endregion Constructor
    }
}
