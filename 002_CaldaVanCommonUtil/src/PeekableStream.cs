using System.IO;
using System.Text;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// A stream whose received data is kept as chunks that can be looked at before they are read.
    /// </summary>
    public abstract class PeekableStream : Stream
    {
        public string Name { get; set; }

        /// <summary>
        /// Encoding for string formatting; ASCII when none is given.
        /// </summary>
        public Encoding Encoding { get; set; }

        protected PeekableStream(string name, Encoding encoding)
        {
            Name = name;
            Encoding = encoding ?? Encoding.ASCII;
        }

        public abstract bool SupportsMultipleChunks { get; }

        public abstract int ChunkCount { get; }

        public abstract int ChunkSize(int index);

        public abstract byte[] PeekChunk(int index, int offset, int size);

        /// <summary>
        /// The number of bytes received and not yet read.
        /// </summary>
        public override long Length
        {
            get
            {
                long length = 0;
                for (int i = 0; i < ChunkCount; i++)
                    length += ChunkSize(i);
                return length;
            }
        }
    }
}
