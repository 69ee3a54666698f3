/*
 * Carries a driver's online state on a computer, or a request for that state, within a session.
 * The first constructor writes the session GUID, the driver ID, the computer ID and two flags into
 * a fixed 26-byte payload, and the second reads them back in that order.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro
{
    [CaldaVan.CommonUtil.Message]
    public class DriverQueryMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1076;

        public DriverQueryMessage(Guid sessionID, UInt32 driverID, UInt32 computerID, bool online, bool request)
        {
            Type = MessageType;

            SessionID = sessionID;
            DriverID = driverID;
            ComputerID = computerID;
            Online = online;
            Request = request;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    w.Write(sessionID.ToByteArray());
                    w.Write(driverID);
                    w.Write(computerID);
                    // Both flags are always written, so a request still carries Online and
                    // ComputerID values even though ToString ignores them.
                    w.Write(online);
                    w.Write(request);
                    Data = stream.ToArray();
                }
            }
        }

        public DriverQueryMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    SessionID = new Guid(r.ReadBytes(16));
                    DriverID = r.ReadUInt32();
                    ComputerID = r.ReadUInt32();
                    Online = r.ReadBoolean();
                    Request = r.ReadBoolean();
                }
            }
        }

        public Guid SessionID { get; private set; }

        public UInt32 DriverID { get; private set; }

        public UInt32 ComputerID { get; private set; }

        public bool Online { get; private set; }

        public bool Request { get; private set; }

        public override string ToString()
        {
            // Request selects the text form: a request shows only the session and driver,
            // otherwise the computer ID and online state are added.
            if (Request)
                return string.Format("DriverQuery: Session: {0} [{1}] Request", SessionID, DriverID);
            else
                return string.Format("DriverQuery: Session: {0} [{1}] [{2}] Online: {3}", SessionID, DriverID, ComputerID, Online);
        }
        #endregion Constructor
    }
}
