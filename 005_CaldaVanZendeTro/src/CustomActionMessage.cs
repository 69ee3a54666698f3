/*
 * Carries a named action aimed at a target ID within a session. The first constructor writes the
 * session GUID, the target ID and the action string into Data, and the second reads them back in
 * the same order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class CustomActionMessage : ISMessageBase {
        #region Constructor

        public const Int16 MessageType = 1075;

        public CustomActionMessage(Guid sessionID, UInt32 targetID, string action)
        {
            Type = MessageType;

            SessionID = sessionID;
            TargetID = targetID;
            Action = action;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(targetID);
                    // The action is written length-prefixed and must not be null; the payload is
                    // 20 bytes plus the encoded string.
                    w.Write(action);

                    Data = stream.ToArray();
                }
            }
        }

        public CustomActionMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    TargetID = r.ReadUInt32();
                    // Because the string comes last, its length prefix alone tells the reader
                    // where the payload ends.
                    Action = r.ReadString();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 TargetID { get; private set; }

        public string Action { get; private set; }

        public override string ToString()
        {
            return String.Format("CustomAction: Session: {0} [{1}] Action: {2}",
                SessionID, TargetID, Action);
        }
        #endregion Constructor
    }
}
