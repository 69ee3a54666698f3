/*
 * Reports whether the alarm at a point and location is active. The first constructor writes the
 * point ID, the location and the flag into Data, and the second reads them back in that order.
 * Unlike most messages here, it carries no session ID.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AlarmLocationMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1072;

        public AlarmLocationMessage(UInt32 pointID, UInt32 location, bool active)
        {
            Type = MessageType;

            PointID = pointID;
            Location = location;
            Active = active;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    // The payload is a fixed 9 bytes: two four-byte unsigned integers followed by
                    // a one-byte boolean.
                    w.Write(pointID);
                    w.Write(location);
                    w.Write(active);

                    Data = stream.ToArray();
                }
            }
        }

        public AlarmLocationMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    PointID = r.ReadUInt32();
                    Location = r.ReadUInt32();
                    Active = r.ReadBoolean();
                }
            }
        }

        public UInt32 PointID { get; private set; }

        public UInt32 Location { get; private set; }

        public bool Active { get; private set; }

        public override string ToString()
        {
            return string.Format("AlarmLocation: ID: {0} Location: {1} {2}", PointID, Location, Active ? "Active" : "Inactive");
        }
        #endregion Constructor
    }
}
