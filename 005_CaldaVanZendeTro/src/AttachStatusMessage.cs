/*
 * Carries an attachment status as a single byte. The first constructor writes the enum value cast
 * to byte as the whole payload, and the second casts that byte back to AttachmentStatus.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro
{
    [CaldaVan.CommonUtil.Message]
    public class AttachStatusMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1001; //0x03E9

        public AttachStatusMessage(AttachmentStatus status)
        {
            Type = MessageType;

            Status = status;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    // Only the low byte of the enum value is sent, so a member needs a value from
                    // 0 to 255 to survive the round trip.
                    w.Write((byte)status);
                    Data = stream.ToArray();
                }
            }
        }

        public AttachStatusMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    // A byte that matches no defined member still casts without error and prints
                    // as a number in ToString.
                    Status = (AttachmentStatus)r.ReadByte();
                }
            }
        }

        public AttachmentStatus Status  { get; private set; }

        public override string ToString()
        {
            return "AttachStatus: " + Status.ToString();
        }
        #endregion Constructor
    }
}
