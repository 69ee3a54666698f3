/*
 * Message type 1022 names a sound by ID, carried as a 4-byte UInt32 payload and read back by the
 * receiving constructor.
 */
using System;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    public class PlaySoundMessage : ISMessageBase {
        public const short MessageType = 1022;
        public uint SoundID { get; private set; }

        public PlaySoundMessage(uint soundID) {
            this.Type = MessageType;
            this.SoundID = soundID;
            using (var stream = new MemoryStream()) {
                using (var writer = new BinaryWriter(stream)) {
                    writer.Write(this.SoundID);
                    this.Data = stream.ToArray();
                }
            }
        }

        public PlaySoundMessage(MessageBase message) : base(message) {
            using (var stream = new MemoryStream(this.Data)) {
                using (var reader = new BinaryReader(stream)) {
                    // Reads only the first 4 bytes; further bytes are ignored, and fewer than 4
                    // throw EndOfStreamException.
                    this.SoundID = reader.ReadUInt32();
                }
            }
        }
        public override string ToString() {
            return string.Format("PlaySound: SoundID: {0}", this.SoundID);
        }
    }
}
