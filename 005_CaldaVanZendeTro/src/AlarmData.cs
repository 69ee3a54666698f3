/*
 * Holds one alarm record: its identity, state flags, counters and display text. Write and Read
 * turn the record into and out of a fixed binary layout, so the two must list the fields in the
 * same order with the same types. The parameterless constructor gives every field a default, while
 * the copy constructor fills the record only through Update. The read-only string properties
 * derive local-time and card text for display. CompareTo orders alarms for sorting, and ParseCard
 * splits the card text into numbers.
 */
using System;
using System.IO;
using System.Linq;

namespace CaldaVan.ZendeTro {
    public class AlarmData : IComparable<AlarmData>{    
        
        #region Properties
        public uint AlarmID { get; set; }
        public Int16 MessageType { get; set; }
        /// <summary>
        /// Time starts as UtcNow and Read produces UTC values; the string properties below turn
        /// both times to local time with ToLocalTime.
        /// </summary>
        public DateTime OriginalTime { get; set; }
        public DateTime Time { get; set; }
        public uint PointID { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public UInt16 Priority { get; set; }
        public string PriorityName { get; set; }
        public Boolean AckRequired { get; set; }
        public Boolean ReportRequired { get; set; }
        public Boolean AutoClearOnNormal { get; set; }
        public Boolean ClearOnlyOnNormal { get; set; }
        public Boolean Acked { get; set; }
        public Boolean Cleared { get; set; }
        public uint Count { get; set; }
        public string Card { get; set; }
        public string AckedBy { get; set; }
        public string Screen { get; set; }
        public string Zone { get; set; }
        public string ZoneGroup { get; set; }
        public string Comments { get; set; }


        /// <summary>
        /// Uses the current culture's short date ("d") and long time ("T") patterns after
        /// converting Time to local time.
        /// </summary>
        public string DateString { get { return Time.ToLocalTime().ToString("d"); } }
        public string TimeString { get { return Time.ToLocalTime().ToString("T"); } }

        /// <summary>
        /// Empty while Count is 0 or 1; with Count 3 it shows the local date of OriginalTime.
        /// </summary>
        public string OriginalDateString { get { 
            return Count <= 1 ? string.Empty : OriginalTime.ToLocalTime().ToString("d"); } }
        public string OriginalTimeString { get {
            return Count <= 1 ? string.Empty : OriginalTime.ToLocalTime().ToString("T"); } }

        /// <summary>
        /// Cuts the card text at "S:0 F:26", or failing that at "S:0 F:0", then adds a closing
        /// bracket and drops the "C:" tag. For example, "Reader1 (C:1234 S:0 F:26)" becomes
        /// "Reader1 (C:1234 )", then "Reader1 (1234 )", then "Reader1 (1234)". Text with neither
        /// marker comes back unchanged.
        /// </summary>
        public string FormattedCard { get {
            int cardIndex = Card.IndexOf("S:0 F:26");
            if (cardIndex == -1) { cardIndex = Card.IndexOf("S:0 F:0"); }
            if (cardIndex == -1) { return Card;}
            return (Card.Substring(0, cardIndex) + ")").Replace("(C:", "(").Replace(" )", ")");
        } }
        #endregion

        #region Constructors
        /// <summary>
        /// Every string starts empty rather than null, which Write's string writes and
        /// FormattedCard's IndexOf depend on. Acked starts true and Count starts at 1.
        /// </summary>
        public AlarmData() {
            this.AlarmID = UInt32.MaxValue;
            this.MessageType = Int16.MaxValue;
            this.Time = DateTime.UtcNow;
            this.OriginalTime = new DateTime();
            this.PointID = UInt32.MaxValue;
            this.Description = "";
            this.Status = "";
            this.Priority = 0;
            this.PriorityName = "";
            this.AckRequired = false;
            this.ReportRequired = false;
            this.AutoClearOnNormal = false;
            this.ClearOnlyOnNormal = false;
            this.Acked = true;
            this.Cleared = false;
            this.Count = 1;
            this.Card = "";
            this.AckedBy = "";
            this.Screen = "";
            this.Zone = "";
            this.ZoneGroup = "";
            this.Comments = "";
        }
        /// <summary>
        /// Runs only Update, not the parameterless constructor's defaults; source must not be null.
        /// </summary>
        public AlarmData(AlarmData source) {
            this.Update(source);
        }
        #endregion

        /// <summary>
        /// Assigns field by field from updateWith, so both records share the same string references
        /// afterwards.
        /// </summary>
        public void Update(AlarmData updateWith) {
            this.AlarmID = updateWith.AlarmID;
            this.Time = updateWith.Time;
            this.OriginalTime = updateWith.OriginalTime;
            this.PointID = updateWith.PointID;
            this.Description = updateWith.Description;
            this.Status = updateWith.Status;
            this.Priority = updateWith.Priority;
            this.PriorityName = updateWith.PriorityName;
            this.AckRequired = updateWith.AckRequired;
            this.ReportRequired = updateWith.ReportRequired;
            this.AutoClearOnNormal = updateWith.AutoClearOnNormal;
            this.ClearOnlyOnNormal = updateWith.ClearOnlyOnNormal;
            this.Acked = updateWith.Acked;
            this.Cleared = updateWith.Cleared;
            this.Count = updateWith.Count;
            this.Card = updateWith.Card;
            this.AckedBy = updateWith.AckedBy;
            this.Screen = updateWith.Screen;
            this.Zone = updateWith.Zone;
            this.ZoneGroup = updateWith.ZoneGroup;
            this.Comments = updateWith.Comments;
        }

        /// <summary>
        /// Apart from BinaryWriter's string length prefixes, fields carry no tags or sizes. If Read
        /// differs in order or type, every later field is misread.
        /// </summary>
        public void Write(BinaryWriter writer) {
            writer.Write(this.AlarmID);
            writer.Write(this.MessageType);
            // Times travel as Windows file times in UTC; an original time before 1601, such as a
            // default DateTime, is written as 0.
            writer.Write(this.OriginalTime < DateTime.FromFileTimeUtc(0) ? 0L : this.OriginalTime.ToFileTimeUtc());
            writer.Write(this.Time.ToFileTimeUtc());
            writer.Write(this.PointID);
            writer.Write(this.Description);
            writer.Write(this.Status);
            writer.Write(this.Priority);
            writer.Write(this.PriorityName);
            writer.Write(this.AckRequired);
            writer.Write(this.ReportRequired);
            writer.Write(this.AutoClearOnNormal);
            writer.Write(this.ClearOnlyOnNormal);
            writer.Write(this.Acked);
            writer.Write(this.Cleared);
            writer.Write(this.Count);
            writer.Write(this.Card);
            writer.Write(this.AckedBy);
            writer.Write(this.Screen);
            writer.Write(this.Zone);
            writer.Write(this.ZoneGroup);
            writer.Write(this.Comments);
        }

        /// <summary>
        /// Mirrors Write field for field. A stored 0 for OriginalTime comes back as the file-time
        /// epoch in UTC, not as a default DateTime, so an unset OriginalTime does not round-trip to
        /// the same value.
        /// </summary>
        public void Read(BinaryReader reader) {
            this.AlarmID = reader.ReadUInt32();
            this.MessageType = reader.ReadInt16();
            long tempTime = reader.ReadInt64();
            this.OriginalTime = DateTime.FromFileTimeUtc(tempTime);
            tempTime = reader.ReadInt64();
            this.Time = DateTime.FromFileTimeUtc(tempTime);
            this.PointID = reader.ReadUInt32();
            this.Description = reader.ReadString();
            this.Status = reader.ReadString();
            this.Priority = reader.ReadUInt16();
            this.PriorityName = reader.ReadString();
            this.AckRequired = reader.ReadBoolean();
            this.ReportRequired = reader.ReadBoolean();
            this.AutoClearOnNormal = reader.ReadBoolean();
            this.ClearOnlyOnNormal = reader.ReadBoolean();
            this.Acked = reader.ReadBoolean();
            this.Cleared = reader.ReadBoolean();
            this.Count = reader.ReadUInt32();
            this.Card = reader.ReadString();
            this.AckedBy = reader.ReadString();
            this.Screen = reader.ReadString();
            this.Zone = reader.ReadString();
            this.ZoneGroup = reader.ReadString();
            this.Comments = reader.ReadString();
        }


        public override string ToString() {
            return string.Format("ID: {0} Type: {1} Description: {2} Status: {3} Acked: {4} AckedBy: {5} Cleared: {6} Comments: {7}",
                this.AlarmID, this.MessageType, this.Description, this.Status, this.Acked, this.AckedBy, this.Cleared, this.Comments);
        }

        /// <callout>
        /// CompareTo is used as listsorter for the alarm management
        /// so sorting is actually done from newest to oldest.
        /// </callout>
        public int CompareTo(AlarmData other) {
            // Lower Priority values sort first, so priority 1 comes before 3. On equal priority
            // the negated time comparison puts the 10:05 alarm ahead of the 10:00 one.
            if (!this.Priority.Equals(other.Priority)) {
                return this.Priority.CompareTo(other.Priority);
            }
            else {
                return this.OriginalTime.CompareTo(other.OriginalTime) * -1;
            }
        }
        public static bool operator <(AlarmData a1, AlarmData a2) {
            return a1.CompareTo(a2) > 0;
        }
        public static bool operator >(AlarmData a1, AlarmData a2) {
            return a1.CompareTo(a2) < 0;
        }

        /// <summary>
        /// For callers that don't need the reader text; that value is discarded.
        /// </summary>
        public void ParseCard(out long cardNumber, out long siteCode, out short format) {
            string temp;
            ParseCard(out temp, out cardNumber, out siteCode, out format);
        }

        /// <summary>
        /// Splits text shaped like "Reader1 (C:1234 S:0 F:26)" at the last C:, S: and F: markers.
        /// readInfo stops two characters before C:, giving "Reader1". The card slice "1234 " and
        /// site slice "0 " parse because long.TryParse accepts trailing spaces. The format slice
        /// drops the final character, giving "26".
        /// </summary>
        public void ParseCard(out string readInfo, out long cardNumber, out long siteCode, out short format) {
            // A null or empty Card leaves these starting values. Any slice that fails to parse
            // sets its output to 0.
            readInfo = string.Empty;
            cardNumber = 0;
            siteCode = 0;
            format = 0;

            if (!String.IsNullOrEmpty(this.Card)) {
                int cIndex = this.Card.LastIndexOf("C:");
                int sIndex = this.Card.LastIndexOf("S:");
                int fIndex = this.Card.LastIndexOf("F:");
                readInfo = this.Card.Substring(0, cIndex - 2);
                long.TryParse(this.Card.Substring(cIndex + 2, sIndex - cIndex - 2), out cardNumber);
                long.TryParse(this.Card.Substring(sIndex + 2, fIndex - sIndex - 2), out siteCode);
                short.TryParse(this.Card.Substring(fIndex + 2, this.Card.Length - fIndex - 3), out format);
            }
        }
    }
}
