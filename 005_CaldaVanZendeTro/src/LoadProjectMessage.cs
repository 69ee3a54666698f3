/*
 * Message type 1002 carries the full content of a stream. The sending constructor rewinds the
 * stream and copies it into Data, and the receiving constructor exposes Data again as a
 * MemoryStream.
 */
using System;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    public class LoadProjectMessage : ISMessageBase {
        public const short MessageType = 1002;
        public Stream Stream { get; private set; }

        public LoadProjectMessage(Stream stream) {
            this.Type = MessageType;
            this.Stream = stream;
            this.Data = new byte[stream.Length];
            stream.Seek(0, SeekOrigin.Begin);
            stream.Read(this.Data, 0, (int)stream.Length);
        }

        public LoadProjectMessage(MessageBase message) : base(message) {
            this.Stream = new MemoryStream(this.Data);
        }

        public override string ToString() {
            return "LoadProject";
        }
    }
}
