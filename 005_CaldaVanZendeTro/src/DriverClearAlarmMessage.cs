/*
 * Asks a driver to clear the alarm on a point, optionally naming a card by number, site code and
 * format. The first constructor always writes all four fields into a fixed 21-byte payload, and
 * the second reads them back. The maximum value of each optional field stands for "not given".
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro
{
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class DriverClearAlarmMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1077;

        /// <summary>
        /// The defaults ulong.MaxValue and byte.MaxValue mark a card detail as omitted, so those
        /// exact values cannot be sent as real ones.
        /// </summary>
        public DriverClearAlarmMessage(UInt32 pointID, ulong cardNumber = ulong.MaxValue, ulong siteCode = ulong.MaxValue, byte cardFormat = byte.MaxValue)
        {
            Type = MessageType;

            PointID = pointID;
            CardNumber = cardNumber;
            SiteCode = siteCode;
            CardFormat = cardFormat;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(pointID);
                    w.Write(cardNumber);
                    w.Write(siteCode);
                    w.Write(cardFormat);
                    Data = stream.ToArray();
                }
            }
        }

        public DriverClearAlarmMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    PointID = r.ReadUInt32();
                    CardNumber = r.ReadUInt64();
                    SiteCode = r.ReadUInt64();
                    CardFormat = r.ReadByte();
                }
            }
        }

        public UInt32 PointID { get; private set; }

        public ulong CardNumber { get; private set; }

        public ulong SiteCode { get; private set; }

        public byte CardFormat { get; private set; }

        public override string ToString()
        {
            string extras = string.Empty;

            // Site code and format are shown only when a card number is present; for example, card
            // 1234 with the default site code and format 2 gives " C: 1234 F: 2".
            if (CardNumber != ulong.MaxValue) {
                extras = string.Format(" C: {0}", CardNumber);
                if (SiteCode != ulong.MaxValue)
                    extras += string.Format(" S: {0}", SiteCode);
                if (CardFormat != byte.MaxValue)
                    extras += string.Format(" F: {0}", CardFormat);
            }
            return string.Format("DriverClearAlarm: ID: {0}{1}", PointID, extras);
        }
        #endregion Constructor
    }
}
