/*
 * Defines messages for logging an activity, for muster state and for changing which access sets
 * tokens hold. Each value constructor sets Type and writes its fields into Data with a
 * BinaryWriter, and each MessageBase constructor reads Data back in the same order and widths.
 * LogActivityMessage is the widest and mixes fixed-size numbers with length-prefixed strings, so
 * changing any field's type or position moves every field after it. UpdateAccessMessage writes two
 * GUID lists, each preceded by its count.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Records one history event with optional point, card and user details; parameters that aren't
    /// passed keep their defaults of zero, null or default(Guid).
    /// </summary>
    [AllowSendEngine]
    [Message]
    public class LogActivityMessage : ISMessageBase
    {
        public const short MessageType = 1068;

        public Guid SessionID { get; private set; }

        public DateTime Time { get; private set; }

        public HistoryEventType EventType { get; private set; }

        public int RTUID { get; private set; }

        public string RTUName { get; private set; }

        public int PointID { get; private set; }

        public string PointName { get; private set; }

        public Int16 State { get; private set; }

        public string Status { get; private set; }

        public Guid TokenID { get; private set; }

        public Int64 CardNumber { get; private set; }

        public Int64 SiteCode { get; private set; }

        public Int16 CardFormat { get; private set; }

        public string CardholderName { get; private set; }

        public string User { get; private set; }

        public string Computer { get; private set; }

        public string Comments { get; private set; }

        public LogActivityMessage(Guid sessionID, DateTime time, HistoryEventType eventType, 
                                    int rtuID = 0, string rtuName = null, 
                                    int pointID = 0, string pointName = null, Int16 state = 0, string status = null, 
                                    Guid tokenID = default(Guid),
                                    Int64 cardNumber = 0, Int64 siteCode = 0, Int16 cardFormat = 0,
                                    string cardholderName = null, string user = null, string computer = null, string comments = null)
        {
            Type = MessageType;

            SessionID = sessionID;
            Time = time;
            EventType = eventType;
            RTUID = rtuID;	
            RTUName = rtuName;
            PointID = pointID;		
            PointName = pointName;
            State = state;
            Status = status;
            TokenID = tokenID;
            CardNumber = cardNumber;
            SiteCode = siteCode;
            CardFormat = cardFormat;
            CardholderName = cardholderName;
            User = user;		
            Computer = computer;
            Comments = comments;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    // Time travels as a Windows file time, an Int64 count of 100-nanosecond ticks
                    // in UTC; ToFileTimeUtc converts a Local-kind value to UTC first.
                    bw.Write(time.ToFileTimeUtc());
                    // EventType is cast to a byte, so its value must be within 0–255 to arrive
                    // unchanged.
                    bw.Write((byte)eventType);
                    bw.Write(rtuID);
                    // Null strings are written as empty ones, because BinaryWriter.Write(string)
                    // throws on null; after a round trip these fields come back as empty strings,
                    // not null.
                    bw.Write(rtuName ?? string.Empty);
                    bw.Write(pointID);
                    bw.Write(pointName ?? string.Empty);
                    bw.Write(state);
                    bw.Write(status ?? string.Empty);
                    bw.Write(tokenID.ToByteArray());
                    bw.Write(cardNumber);
                    bw.Write(siteCode);
                    bw.Write(cardFormat);
                    bw.Write(cardholderName ?? string.Empty);
                    bw.Write(user ?? string.Empty);		
                    bw.Write(computer ?? string.Empty);
                    bw.Write(comments ?? string.Empty);
                    Data = ms.ToArray();
                }
            }	
        }

        public LogActivityMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    Int64 time = br.ReadInt64();
                    // FromFileTimeUtc returns a UTC-kind DateTime, so a local time that was sent
                    // arrives converted to UTC.
                    Time = DateTime.FromFileTimeUtc(time);
                    EventType = (HistoryEventType) br.ReadByte();
                    RTUID = br.ReadInt32();
                    RTUName = br.ReadString();
                    PointID = br.ReadInt32();
                    PointName = br.ReadString();
                    State = br.ReadInt16();
                    Status = br.ReadString();
                    TokenID = new Guid(br.ReadBytes(16));
                    CardNumber = br.ReadInt64();
                    SiteCode = br.ReadInt64();
                    CardFormat = br.ReadInt16();
                    CardholderName = br.ReadString();
                    User = br.ReadString();
                    Computer = br.ReadString();
                    Comments = br.ReadString();
                }
            }
        }

        public override string ToString()
        {
            // Time is printed with ToLongTimeString on the decoded UTC value, so the date is left
            // out.
            return "LogActivity: SessionID: " + SessionID.ToString() + " Time: " + Time.ToLongTimeString() + " Type: " + EventType + " Computer: " + Computer + " User: " + User;
        }
    }

    /// <summary>
    /// Signals a muster starting or stopping; Data is the session GUID plus one flag, 17 bytes.
    /// </summary>
    [Message]
    public class MusterStateMessage : ISMessageBase
    {
        public const short MessageType = 1067;

        public Guid SessionID { get; private set; }

        public bool Start { get; private set; }

        public MusterStateMessage(Guid sessionID, bool start)
        {
            Type = MessageType;

            SessionID = sessionID;
            Start = start;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(start);
                    Data = ms.ToArray();
                }
            }	
        }

        public MusterStateMessage(MessageBase message) : base(message)
        {
            using (var ms = new MemoryStream(Data))
            {
                using (var br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    Start = br.ReadBoolean();
                }
            }
        }
        public override string ToString()
        {
            // Only the start or stop word is printed; SessionID is not included.
            return string.Format("MusterState: {0}", Start ? "Start" : "Stop");
        }
    }

    /// <summary>
    /// Adds or removes access sets for a list of tokens, with a separate flag for download.
    /// </summary>
    [Message]
    public class UpdateAccessMessage : ISMessageBase
    {
        public const short MessageType = 1064;

        public Guid SessionID { get; private set; }

        public System.Collections.Generic.List<Guid> Tokens { get; private set; }

        /// <summary>
        /// AccessSets, Remove and Download have public setters, but only the constructor writes
        /// Data, so later changes don't reach the bytes sent.
        /// </summary>
        public System.Collections.Generic.List<Guid> AccessSets { get; set; }

        public bool Remove { get; set; }

        public bool Download { get; set; }
        
        public UpdateAccessMessage(Guid sessionID, System.Collections.Generic.List<Guid> tokens, System.Collections.Generic.List<Guid> accessSets, bool remove, bool download)
        {
            Type = MessageType;

            SessionID = sessionID;
            Tokens = tokens;
            AccessSets = accessSets;
            Remove = remove;
            Download = download;

            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    // Both lists must be non-null since Count is read directly. Each list is an
                    // Int32 count followed by 16 bytes per GUID, so two tokens and one set give 16
                    // + 4 + 32 + 4 + 16 + 1 + 1 = 74 bytes.
                    var count = tokens.Count;
                    bw.Write(count);
                    foreach(Guid x in tokens)
                        bw.Write(x.ToByteArray());
                    count = accessSets.Count;
                    bw.Write(count);
                    foreach(Guid x in accessSets)
                        bw.Write(x.ToByteArray());
                    bw.Write(remove);
                    bw.Write(download);
                    Data = ms.ToArray();
                }
            }
        }

        public UpdateAccessMessage(MessageBase message) : base(message)
        {
            using (var ms = new MemoryStream(Data))
            {
                using (var br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    int count = br.ReadInt32();
                    // Both lists are always created, so a decoded message has empty lists rather
                    // than null, and ToString can read their counts without a check.
                    Tokens = new System.Collections.Generic.List<Guid>();
                    for (int i = 0; i < count; i++)
                        Tokens.Add(new Guid(br.ReadBytes(16)));
                    count = br.ReadInt32();
                    AccessSets = new System.Collections.Generic.List<Guid>();
                    for (int i = 0; i < count; i++)
                        AccessSets.Add(new Guid(br.ReadBytes(16)));
                    Remove = br.ReadBoolean();
                    Download = br.ReadBoolean();
                }
            }
        }

        public override string ToString()
        {
            return "UpdateAccess: SessionID: " + SessionID.ToString() + " Tokens: " + Tokens.Count + " Sets: " + AccessSets.Count + (Remove ? " Remove" : " Add") + (Download ? " Download" : string.Empty);
        }
    }
}
