/*
 * Carries one AlarmData record as message type 1019. The sending constructor serializes it into
 * Data with AlarmData.Write, and the receiving constructor builds a fresh record from Data with
 * AlarmData.Read.
 */
using CaldaVan.CommonUtil;
using System;
using System.IO;
using System.Linq;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AlarmMessage : ISMessageBase {
        public const short MessageType = 1019;
        public AlarmData AlarmData { get; private set; }

        public AlarmMessage(AlarmData alarmData) {
            this.Type = MessageType;
            this.AlarmData = alarmData;

            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    // Data is a snapshot: changing AlarmData after construction leaves the stored
                    // bytes as they were.
                    this.AlarmData.Write(writer);
                    this.Data = stream.ToArray();
                }
            }
        }

        public AlarmMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) {
                using (var reader = new BinaryReader(stream)) {
                    this.AlarmData = new AlarmData();
                    this.AlarmData.Read(reader);
                }
            }
        }

        public override string ToString() {
            return string.Format("Alarm: {0}", this.AlarmData);
        }
    }
}
