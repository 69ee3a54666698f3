/*
 * Message type 3002 carries a session, a user ID, a computer ID and a logon flag. The 25-byte
 * payload holds the Guid's 16 bytes, two UInt32 IDs and one byte for the flag. The receiving
 * constructor reads them in that same order.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    public class LoginMessage : ISMessageBase {
        public const short MessageType = 3002;
        public Guid SessionID { get; private set; }
        public uint UserID { get; private set; }
        public uint ComputerID { get; private set; }
        public bool Logon { get; private set; }

        public LoginMessage(Guid sessionID, uint userID, uint computerID, bool logon) {
            this.Type = MessageType;
            this.SessionID = sessionID;
            this.UserID = userID;
            this.ComputerID = computerID;
            this.Logon = logon;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(sessionID.ToByteArray());
                    writer.Write(userID);
                    writer.Write(computerID);
                    // BinaryWriter writes a bool as one byte, 1 for true and 0 for false;
                    // ReadBoolean treats any non-zero byte as true.
                    writer.Write(logon);
                    this.Data = stream.ToArray();
                }
            }
        }

        // construct from message base
        public LoginMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) { // deserialize
                using (var reader = new BinaryReader(stream)) {
                    this.SessionID = new Guid(reader.ReadBytes(16));
                    this.UserID = reader.ReadUInt32();
                    // Reads must stay in the same order as the writes above; no tags exist to
                    // realign a misordered read.
                    this.ComputerID = reader.ReadUInt32();
                    this.Logon = reader.ReadBoolean();
                }
            }
        }

        public override string ToString() {
            return "Login: SessionID: " + this.SessionID.ToString() + " UserID: [" + this.UserID + "] ComputerID: ["
                + this.ComputerID + "] Logon: " + this.Logon.ToString();
        }
    }
}
