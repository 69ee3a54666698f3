/*
 * Carries an acknowledge and/or clear action on a queued alarm, along with who acknowledged it,
 * from which computer, and free-text comments. The first constructor writes the session GUID, the
 * alarm ID, two flags and three strings into Data, and the second reads them back in the same
 * order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AlarmQueueMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1020;

        public AlarmQueueMessage(Guid sessionID, UInt32 alarmID, bool ack, bool clear, string ackedBy, string computer, string comments)
        {
            Type = MessageType;

            SessionID = sessionID;
            AlarmID = alarmID;
            Ack = ack;
            Clear = clear;
            AckedBy = ackedBy;
            Computer = computer;
            Comments = comments;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(alarmID);
                    // Ack and Clear are independent one-byte flags, so any of the four
                    // combinations can be sent.
                    w.Write(ack);
                    w.Write(clear);
                    // All three strings are written length-prefixed and must not be null; pass an
                    // empty string when there is nothing to send.
                    w.Write(ackedBy);
                    w.Write(computer);
                    w.Write(comments);

                    Data = stream.ToArray();
                }
            }
        }

        public AlarmQueueMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    AlarmID = r.ReadUInt32();
                    Ack = r.ReadBoolean();
                    Clear = r.ReadBoolean();
                    // Strings are read back in the writer's order; swapping any two would swap
                    // their contents without an error.
                    AckedBy = r.ReadString();
                    Computer = r.ReadString();
                    Comments = r.ReadString();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 AlarmID { get; private set; }

        public bool Ack { get; private set; }

        public bool Clear { get; private set; }

        public string AckedBy { get; private set; }

        public string Computer { get; private set; }

        public string Comments { get; private set; }

        public override string ToString()
        {
            // Acked By and Computer are shown only when Ack is true, while Comments always
            // appears.
            return string.Format("AlarmQueue: Session: {0} ID: {1} Ack: {2} Clear: {3}{4}{5} Comments: {6}", SessionID, AlarmID, Ack, Clear, Ack ? " Acked By: " + AckedBy : String.Empty, Ack ? " Computer: " + Computer : String.Empty, Comments);
        }
        #endregion Constructor
    }
}
