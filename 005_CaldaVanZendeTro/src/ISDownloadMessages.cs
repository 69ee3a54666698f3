/*
 * Defines three download-related messages, each with a short type code, that turn their fields
 * into a byte array stored in Data and rebuild those fields from a received message. Each class
 * has a constructor that takes values, sets Type and writes the fields with a BinaryWriter. Each
 * also has a constructor taking a MessageBase that reads Data back field by field, in the same
 * order and with the same widths. Writer and reader must stay in step, because changing the order
 * or size of one field shifts every field after it. DownloadCardMessage puts its writing in Encode
 * so that both of its value constructors share one layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Asks for a download either for one cardholder or for a list of IDs; Download tells the
    /// receiver which of the two forms the payload holds.
    /// </summary>
    [Message]
	[AllowSendEngine]
    public class DownloadCardMessage : ISMessageBase
    {
        /// <summary>
        /// Encode sends these values as an Int16, so their numeric order is part of the wire
        /// format; adding members only at the end keeps existing values unchanged.
        /// </summary>
        public enum DownloadType
        {
            Single, //Involves the uint driverID
            MultiplePersonnel, //Supplies a list of personnel IDs instead of the driverID
            MultipleTokens
        }

        public const short MessageType = 1044;

        public Guid SessionID { get; private set; }

        public Guid PersonnelID { get; private set; }
           
        /// <summary>
        /// TokenID and DriverID have public setters, but Data is rebuilt only by Encode, so after
        /// changing either one Encode must run again or the bytes sent still carry the old values.
        /// </summary>
        public Guid TokenID { get; set; }

        public uint DriverID { get; set; }

        public List<Guid> IDs { get; private set; }

        public DownloadType Download { get; private set; }

        /// <summary>
        /// Single form: IDs stays null, which Encode writes as a count of zero, and DriverID
        /// defaults to uint.MaxValue, which ToString treats as no driver given.
        /// </summary>
        public DownloadCardMessage(Guid sessionID, Guid personnelID, Guid tokenID, uint driverID = uint.MaxValue)
        {
            Type = MessageType;

            SessionID = sessionID;
            PersonnelID = personnelID;
            TokenID = tokenID;
            DriverID = driverID;
            IDs = null;
            Download = DownloadType.Single;
            Encode();
        }

        /// <summary>
        /// List form: PersonnelID and TokenID keep their default values and DriverID is set to
        /// uint.MaxValue; ids may be null, in which case a count of zero is written.
        /// </summary>
        public DownloadCardMessage(Guid sessionID, DownloadType download, List<Guid> ids)
        {
            Type = MessageType;

            SessionID = sessionID;
            Download = download;
            DriverID = uint.MaxValue;
            IDs = ids;
            Encode();
        }

        /// <summary>
        /// Layout is three 16-byte GUIDs, a 4-byte DriverID, a 2-byte Download, a 4-byte count,
        /// then 16 bytes per ID; with three IDs that is 48 + 4 + 2 + 4 + 48 = 106 bytes.
        /// </summary>
        internal void Encode()
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    bw.Write(SessionID.ToByteArray());
                    bw.Write(PersonnelID.ToByteArray());
                    bw.Write(TokenID.ToByteArray());
                    bw.Write(DriverID);
                    bw.Write((Int16) Download);

                    int count = 0;
                    if (IDs != null)
                         count = IDs.Count;
                    bw.Write(count);

                    if (IDs != null)
                    {
                        foreach (var id in IDs)
                            bw.Write(id.ToByteArray());
                    }
                    Data = ms.ToArray();
                }
            }

        }

        public DownloadCardMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream ms = new MemoryStream(Data))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    PersonnelID = new Guid(br.ReadBytes(16));
                    TokenID = new Guid(br.ReadBytes(16));
                    DriverID = br.ReadUInt32();
                    Download = (DownloadType)br.ReadInt16();
                    int count = br.ReadInt32();
                    // Only a positive count creates the list, so an empty list that was sent
                    // decodes as null, as in the Single form; callers must check IDs for null.
                    if (count > 0)
                    {
                        IDs = new List<Guid>();
                        for (int i = 0; i < count; i++)
                            IDs.Add(new Guid(br.ReadBytes(16)));
                    }
                }
            }
        }

        public override string ToString()
        {
            // The Single form prints the three GUIDs and adds the driver only when it isn't
            // uint.MaxValue; the other forms print the number of IDs instead, with 0 for null.
            if (Download == DownloadType.Single) 
                return string.Format("Download (Single): SessionID: {0} PersonnelID: {1} TokenID: {2}{3}", SessionID, PersonnelID, TokenID, DriverID == uint.MaxValue ? string.Empty : string.Format(" Driver: {0}", DriverID));
            else
            return string.Format("Download ({0}): SessionID: {1} IDs: {2}", Download, SessionID, IDs == null ? 0 : IDs.Count);
        }
    }

    /// <summary>
    /// Addresses one RTU: Target returns RtuID, so code that handles the base type can find where
    /// the message is meant to go.
    /// </summary>
    [Message]
	[AllowSendEngine]
    public class DownloadMessage : ISMessageBase		//Card/Database Download Message
    {
        public const short MessageType = 1038;

        public Guid SessionID { get; private set; }

        public uint RtuID { get; private set; }

        public DownloadType Download { get; private set; }

        public Guid AccessSetID { get; private set; }

        public override object Target
        {
            get
            {
                return RtuID;
            }
        }

        /// <summary>
        /// Download is written here as a single byte, not as the Int16 that DownloadCardMessage
        /// uses, so its value must fit in 0–255; the fixed layout is 16 + 4 + 1 + 16 = 37 bytes.
        /// </summary>
        public DownloadMessage(Guid sessionID, uint rtuID, DownloadType download, Guid accessSetID = new Guid())
        {
            Type = MessageType;

            SessionID = sessionID;
            RtuID = rtuID;
            Download = download;
            AccessSetID = accessSetID;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(rtuID);
                    bw.Write((byte)download);
                    bw.Write(accessSetID.ToByteArray());
                    Data = ms.ToArray();
                }
            }
        }

        public DownloadMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream ms = new MemoryStream(Data))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    RtuID = br.ReadUInt32();
                    // Read back as one byte to match the writer; reading an Int16 here would
                    // consume a byte of the GUID and misalign AccessSetID.
                    Download = (DownloadType)br.ReadByte();
                    AccessSetID = new Guid(br.ReadBytes(16));
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Download: SessionID: {0} RtuID: {1} Type: {2} AccessSetID: {3}", SessionID, RtuID, Download, AccessSetID);
        }
    }

    /// <summary>
    /// Indicates whether download of the necessary item is required.
    /// </summary>
    [Message]
	[AllowSendEngine]
    public class DownloadRequiredUpdateMessage : ISMessageBase
    {
        public const short MessageType = 1042;

        /// <summary>
        /// The type of download being performed
        /// </summary>
        public DownloadType DownloadType { get; private set; }

        /// <summary>
        /// The list of RTUs where the download process is required.
        /// </summary>
        public List<uint> RTUList { get; set; }

        /// <summary>
        /// The new state for the download item.
        /// </summary>
        public bool NewState { get; set; }


        /// <summary>
        /// Construct a new message for this purpose.
        /// </summary>
        /// <param name="downloadType">The download that will be causing an update.</param>
        /// <param name="rtuList">The list of RTUs requiring the download, if there are no RTUs then it isn't required.</param>
        /// <param name="newState">The new state for the required download, true for required, false for not required.</param>
        public DownloadRequiredUpdateMessage(DownloadType downloadType, List<uint> rtuList, bool newState)
        {
            Type = MessageType;

            this.DownloadType = downloadType;
            this.RTUList = rtuList;
            this.NewState = newState;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write((byte)downloadType);
                    bw.Write(newState);
                    // The count goes out as a ushort, so rtuList must hold at most 65535 entries
                    // for the reader to see them all, and it must not be null since Count is read
                    // directly. The layout is 1 + 1 + 2 + 4 per RTU, so three RTUs give 16 bytes.
                    ushort rtuCount = (ushort)rtuList.Count;
                    bw.Write(rtuCount);
                    foreach(uint x in rtuList)
                        bw.Write(x);
                    Data = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Construct a message based on the data in a raw message.
        /// </summary>
        /// <param name="message">Raw message to construct this message with.</param>
        public DownloadRequiredUpdateMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream ms = new MemoryStream(Data))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    DownloadType = (DownloadType)br.ReadByte();
                    NewState = br.ReadBoolean();
                    ushort rtuCount = br.ReadUInt16();
                    // The list is always created, so a decoded message has an empty RTUList rather
                    // than null when no RTUs were sent.
                    RTUList = new List<uint>();
                    for (int i = 0; i < rtuCount; i++)
                        RTUList.Add(br.ReadUInt32());
                }
            }
        }

        public override string ToString()
        {
            // Only the type and the new state are printed; the RTU list is left out.
            return "DownloadRequiredUpdateMessage: DownloadType: " + this.DownloadType +" NewState:"+NewState;
        }
    }
}
