/*
 * Message type 1021 carries a whole list of alarms: an Int32 count, then each AlarmData record as
 * written by AlarmData.Write, with no length per record. The receiving constructor reads the count
 * and then that many records back to back. Any mismatch between Write and Read therefore shifts
 * every following record.
 */
using CaldaVan.CommonUtil;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class LoadAlarmQueueMessage : ISMessageBase {
        public const short MessageType = 1021;
        public List<AlarmData> AlarmList { get; private set; }

        public LoadAlarmQueueMessage(List<AlarmData> alarmList) {
            this.Type = MessageType;
            this.AlarmList = alarmList;

            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    // An empty list gives a 4-byte payload holding 0; a null list throws here when
                    // Count is read.
                    int numAlarms = alarmList.Count;
                    writer.Write(numAlarms);
                    foreach (AlarmData entry in alarmList) {
                        entry.Write(writer);
                    }
                    this.Data = stream.ToArray();
                }
            }
        }

        public LoadAlarmQueueMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) {
                using (var reader = new BinaryReader(stream)) {
                    this.AlarmList = new List<AlarmData>();
                    // A count of zero or below leaves AlarmList empty.
                    int numAlarms = reader.ReadInt32();
                    for (int i = 0; i < numAlarms; i++) {
                        AlarmData alarm = new AlarmData();
                        alarm.Read(reader);
                        this.AlarmList.Add(alarm);
                    }
                }
            }
        }

        public override string ToString() {
            return string.Format("AlarmList: {0} Alarms", this.AlarmList.Count);
        }
    }
}
