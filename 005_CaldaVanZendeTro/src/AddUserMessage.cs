/*
 * Carries a request to add a user from a template ID within a session. The first constructor
 * writes the session GUID and the template ID into a fixed 20-byte payload, and the second reads
 * both back in the same order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AddUserMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1045;

        public AddUserMessage(Guid sessionID, UInt32 templateID)
        {
            Type = MessageType;

            SessionID = sessionID;
            TemplateID = templateID;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(templateID);

                    Data = stream.ToArray();
                }
            }
        }

        public AddUserMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    // Bytes after these 20 are ignored, while fewer than 20 bytes cause a read to
                    // throw.
                    TemplateID = r.ReadUInt32();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 TemplateID { get; private set; }

        public override string ToString()
        {
            return "AddUser: Session: " + SessionID + "Template: [" + TemplateID + "]";
        }
        #endregion Constructor
    }
}
