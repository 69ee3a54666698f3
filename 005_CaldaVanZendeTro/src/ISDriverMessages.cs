/*
 * Defines two driver-related messages that carry their fields as a byte array in Data. The value
 * constructors set Type and write the fields with a BinaryWriter. The constructors taking a
 * MessageBase read Data back in the same order and widths, so both sides must change together.
 */
using System;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Carries a set of output switches plus a filename and an output string for one driver;
    /// ToString packs the switches into letter codes.
    /// </summary>
    [Message]
    public class DriverOutputMessage : ISMessageBase
    {
        public const short MessageType = 1041;

        public uint DriverID { get; private set; }

        public bool Engine { get; private set; }

        public bool Driver { get; private set; }

        public bool Translation { get; private set; }

        public bool Comm { get; private set; }

        public bool OutputDebug { get; private set; }

        public bool File { get; private set; }

        public string Filename { get; private set; }

        public bool DeleteAtStartup { get; private set; }

        public string Output { get; private set; }

        /// <summary>
        /// Filename and output are written with BinaryWriter.Write(string), which prefixes each
        /// with its length and throws on null, so both must be non-null; pass an empty string
        /// instead.
        /// </summary>
        public DriverOutputMessage(uint driverID, bool engine, bool driver, bool translation, bool comm, bool outputDebug, bool file, string filename, bool deleteAtStartup, string output)
        {
            Type = MessageType;

            DriverID = driverID;
            Engine = engine;
            Driver = driver;
            Translation = translation;
            Comm = comm;
            OutputDebug = outputDebug;
            File = file;
            Filename = filename;
            DeleteAtStartup = deleteAtStartup;
            Output = output;

            using (var ms = new System.IO.MemoryStream())
            {
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    bw.Write(driverID);
                    bw.Write(engine);
                    bw.Write(driver);
                    bw.Write(translation);
                    bw.Write(comm);
                    bw.Write(outputDebug);
                    bw.Write(file);
                    bw.Write(filename);
                    bw.Write(deleteAtStartup);
                    bw.Write(output);
                    Data = ms.ToArray();
                }
            }
        }

        public DriverOutputMessage(MessageBase message)
            : base(message)
        {
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    // The fixed part is a 4-byte ID and six 1-byte flags. ReadString consumes
                    // Filename's length prefix and then exactly that many bytes, which is why
                    // DeleteAtStartup lands right after the filename.
                    DriverID = br.ReadUInt32();
                    Engine = br.ReadBoolean();
                    Driver = br.ReadBoolean();
                    Translation = br.ReadBoolean();
                    Comm = br.ReadBoolean();
                    OutputDebug = br.ReadBoolean();
                    File = br.ReadBoolean();
                    Filename = br.ReadString();
                    DeleteAtStartup = br.ReadBoolean();
                    Output = br.ReadString();
                }
            }
        }

        public override string ToString()
        {
            // Each switch that is set adds one letter in the order E, D, T, C, O, so a message
            // with only Engine and Comm set shows EC. File adds a 'File: ' label and
            // DeleteAtStartup adds (D) ahead of the filename.
            return string.Format("DriverOutput: [{0}] ({1}{2}{3}{4}{5} {6}{7} {8}) Output: {9}", DriverID, 
                Engine ? "E" : "",
                Driver ? "D" : "",
                Translation ? "T" : "",
                Comm ? "C" : "",
                OutputDebug ? "O" : "",
                File ? "File: " : "",
                DeleteAtStartup ? "(D)" : "",
                Filename, Output);
        }
    }

    /// <summary>
    /// Reports a driver going online or offline, together with the session that sent the report.
    /// </summary>
    [Message]
    [AllowSendEngine]
    public class DriverStateChangeMessage : ISMessageBase
    {
        public const short MessageType = 1034;

        public Guid SessionID { get; private set; }
        
        public uint DriverID { get; private set; }

        public bool Online { get; private set; }

        public DriverStateChangeMessage(Guid sessionID, uint driverID, bool online)
        {
            Type = MessageType;

            SessionID = sessionID;
            DriverID = driverID;
            Online = online;

            // The layout is a 16-byte GUID, a 4-byte driver ID and a 1-byte flag, 21 bytes in all;
            // the reader expects exactly this order.
            using (var ms = new System.IO.MemoryStream())
            {
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    bw.Write(sessionID.ToByteArray());
                    bw.Write(driverID);
                    bw.Write(online);
                    Data = ms.ToArray();
                }
            }
        }

        public DriverStateChangeMessage(MessageBase message) : base(message)
        {
            using (var ms = new System.IO.MemoryStream(Data))
            {
                using (var br = new System.IO.BinaryReader(ms))
                {
                    SessionID = new Guid(br.ReadBytes(16));
                    DriverID = br.ReadUInt32();
                    Online = br.ReadBoolean();
                }
            }
        }

        public override string ToString()
        {
            return string.Format("DriverStateChange: Session: {0} [{1}] {2}", SessionID == Guid.Empty ? "Engine" : SessionID.ToString(), DriverID, Online ? "Online" : "Offline");
        }
    }
}
