using System;
using System.IO;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Object for storing message data to be sent over the network.
    /// </summary>
    public class MessageBase
    {
        public const short MessageBaseStart = 0;
        public static int MessageBlockSize = 512; // 512 byte chunks
        /// <summary>
        /// Comes to 14 bytes. With 512-byte blocks each chunk carries up to 498 data bytes, so a
        /// 1200-byte payload goes as chunks of 498, 498 and 204.
        /// </summary>
        public static int MessageHeaderSize = 3*sizeof (int) + sizeof (short); //Size (4) + ChunkSize(4) + Offset(4) + Type(2)
        
        /// <summary>
        /// The type of message.
        /// </summary>
        public short Type { get; set; }

        /// <summary>
        /// The data of the message.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// The length of the data.
        /// </summary>
        public int DataLen { get { return Data != null ? Data.Length : 0; } }



        /// <summary>
        /// The buffer for receiving and sending headers.
        /// </summary>
        public byte[] Header { get; private set; }

        /// <summary>
        /// The number of bytes read from the header.
        /// </summary>
        public int HeaderSize { get; private set; }

        /// <summary>
        /// For sending purposes. The number of bytes transferred so far.
        /// </summary>
        public int Transferred { get; internal set; }

        /// <summary>
        /// For receiving purposes. The number of bytes received so far.
        /// </summary>
        public int Received { get; private set; }

        /// <summary>
        /// Boolean flag that tells you if the message is finished transferring over the network.
        /// </summary>
        public bool NetworkTransferComplete { get { return Transferred == DataLen; } }




        /// <summary>
        /// Total size of the message read from the network.
        /// </summary>
        public int TotalSizeFromHeader { get { return BitConverter.ToInt32(Header, 0); } }

        /// <summary>
        /// Size of this block read from the network. (Used for sanity checks)
        /// </summary>
        public int ChunkSizeFromHeader { get { return BitConverter.ToInt32(Header, 4); } }

        /// <summary>
        /// Where does this message block start in the complete message.
        /// </summary>
        public int OffsetFromHeader { get { return BitConverter.ToInt32(Header, 8); } }

        /// <summary>
        /// Type of the message.
        /// </summary>
        public short TypeFromHeader { get { return BitConverter.ToInt16(Header, 12); } }




        /// <summary>
        /// The size of the next block to be sent over the network.
        /// </summary>
        public int TransferSize { get { 
            if (DataLen <= MessageBlockSize - MessageHeaderSize) return DataLen;  // This is the last message, it can fit in a single block.
            if (DataLen - Transferred < MessageBlockSize - MessageHeaderSize) return DataLen - Transferred; // This is the last block of a multi-block message.
            return MessageBlockSize - MessageHeaderSize; // Give the maximum data we can fit.
        } }

        /// <summary>
        /// Returns the target of this message.
        /// Overridden to return a relevent target for messages like PostTagMessage and RequestTagsMessage, null otherwise.
        /// Can be used to determine if a message needs to be routed to a particular user.
        /// </summary>
        public virtual Object Target { get { return null; } }

        #region Constructors
        /// <summary>
        /// Creates/initializes the object.
        /// </summary>
        /// <param name="type">Message type</param>
        /// <param name="data">Data to be sent over the network.</param>
        public MessageBase(short type, byte[] data)
        {
            Type = type;
            Data = data;
            Header = new byte[MessageHeaderSize];
            HeaderSize = 0;
            Received = 0;
        }

        /// <summary>
        /// Creates/initializes the object with no data.
        /// </summary>
        /// <param name="type">Message type</param>
        public MessageBase(short type)
        {
            Type = type;
            // An empty array rather than null. DataLen is 0 either way.
            Data = new byte[0];
            Header = new byte[MessageHeaderSize];
            HeaderSize = 0;
            Received = 0;
        }

        /// <summary>
        /// Constructs a MessageBase out of another MessageBase object.
        /// Used to convert MessageBase objects into the correct derived type. (like TagDataMessage)
        /// </summary>
        /// <param name="message">The message to replicate</param>
        public MessageBase(MessageBase message)
        {
            Type=message.Type;
            // Shares the same Data array. Header and counters start fresh, so no partial send or
            // receive state carries over.
            Data=message.Data;
            Header = new byte[MessageHeaderSize];
            HeaderSize = 0;
            Received = 0;
        }

        /// <summary>
        /// Creates/initializes the object.
        /// </summary>
        public MessageBase()
        {
            Type=0;
            // Null Data is allowed. DataLen treats it as 0.
            Data=null;
            Header = new byte[MessageHeaderSize];
            HeaderSize = 0;
            Received = 0;
        }
        #endregion

        /// <summary>
        /// Fills the header with the correct info for sending over the network.
        /// The size must be less than or equal to DataLen
        /// </summary>
        /// <param name="size"></param>
        public void FillHeader(int size, byte[] buffer)
        {
            //<DataLen, size, offset, type>
            MemoryStream ms = new MemoryStream(buffer);
            BinaryWriter bw = new BinaryWriter(ms);

            // The offset is written from Transferred, so the header must be filled before
            // Transferred advances for this chunk. buffer needs room for the 14 header bytes plus
            // size data bytes.
            bw.Write(DataLen);
            bw.Write(size);
            bw.Write(Transferred);
            bw.Write(Type);
        }

        /// <summary>
        /// Copies the next block of the message to the allocated buffer.
        /// Used for sending over the network.
        /// </summary>
        /// <param name="size">[out] The size of the full buffer.</param>
        public void GetNetworkBuffer(out int size, byte[] buffer)
        {
            // This also makes TransferSize and the header offset refer to the first chunk.
            Transferred = 0; //Reset to send from start.
            size = TransferSize; //Get the amount to transfer

            FillHeader(size, buffer); //Fill in the header info
            if(size > 0)
                Array.Copy(Data, 0, buffer, MessageHeaderSize, size); //Copy in what we're gonna send

            Transferred = size; //Update how much we've sent
            size = size + MessageHeaderSize; //Set the out parameter to how much we want to send.
        }

        /// <summary>
        /// Copies the next block of the message to the allocated buffer.
        /// Used for sending over the network.
        /// </summary>
        /// <param name="size">[out] The size of the full buffer.</param>
        public void GetNextNetworkBuffer(out int size, byte[] buffer)
        {
            // Call GetNetworkBuffer first. Each call here continues from Transferred, and callers
            // stop when NetworkTransferComplete is true.
            size = TransferSize; //Get the amount to transfer
            FillHeader(size, buffer); //Fill in the header info

            if (size > 0)
                Array.Copy(Data, Transferred, buffer, MessageHeaderSize, size); //Copy in what we're gonna send

            Transferred += size; //Update how much we've sent
            size = size + MessageHeaderSize; //Set the out param to how much we're sending
        }

        /// <summary>
        /// Reads bytes off the network and returns true if we have a full message ready to be processed.
        /// Multiple calls may be required before returning true, depending on the size of the message.
        /// </summary>
        /// <param name="buffer">The buffer read from the network</param>
        /// <param name="bytes">The number of bytes read from the network</param>
        /// <param name="used">[out] The number of bytes actually used in the calculation. If returns true, check this to see what buffer space is remaining.</param>
        /// <returns>True if message is fully read, false if more calls to the function are needed.</returns>
        public bool ReceiveNetworkBuffer(byte[] buffer, int bytes, ref int used)
        {
            // used is the caller's cursor into buffer. A buffer may end mid-header or mid-chunk,
            // with state kept for the next call, or hold several chunks. After true, the bytes
            // from used to bytes belong to the next message.
            while (used < bytes) //Make sure we didn't receive a message block that was too small to figure out
            {
                //HEADER
                if (HeaderSize != MessageHeaderSize)
                {
                    int howmuchtocopy = Math.Min(MessageHeaderSize - HeaderSize, bytes - used);
                    Array.Copy(buffer, used, Header, HeaderSize, howmuchtocopy);
                    HeaderSize += howmuchtocopy;
                    //Our read cursor moves up however many bytes we actually copied out.
                    used += howmuchtocopy;

                    //Make sure we read the whole header; only the first chunk's header starts the message
                    if (HeaderSize == MessageHeaderSize && Received == 0)
                    {
                        // A negative size is rejected. A size of 0 allocates an empty Data.
                        int totalSize = TotalSizeFromHeader;
                        if (totalSize < 0)
                            throw new InvalidDataException("Invalid message size in header: " + totalSize);

                        Type = TypeFromHeader;
                        Data = new byte[Math.Min(totalSize, MessageBlockSize)]; // IMPORTANT! Grows as data arrives.
                    }
                }

                //WHOLE HEADER!
                if (HeaderSize == MessageHeaderSize)
                {
                    int expected = TotalSizeFromHeader;
                    // Each chunk carries its own header; read this chunk's data only, then the next header.
                    int chunkEnd = OffsetFromHeader + ChunkSizeFromHeader;
                    // For a zero-size message chunkEnd is 0, equal to Received, so the check below
                    // returns true without copying.
                    if (expected > 0)
                    {
                        // Reads no further than the end of this chunk, so the next chunk's header
                        // is not copied as data. This relies on the sender's offsets matching
                        // Received.
                        int howmuchtoread = Math.Min(chunkEnd - Received, bytes - used);

                        if (Received + howmuchtoread > Data.Length)
                        {
                            byte[] grown = Data;
                            // Doubles, capped at the total size. For a total of 1200 it starts at
                            // 512, grows to 1024 in the second chunk, then to 1200. Growth never
                            // passes the total and true needs Received equal to it, so Data ends
                            // exactly total bytes long.
                            long newSize = Math.Max((long)Data.Length * 2, (long)Received + howmuchtoread);
                            Array.Resize(ref grown, (int)Math.Min((long)expected, newSize));
                            Data = grown;
                        }

                        Array.Copy(buffer, used, Data, Received, howmuchtoread);
                        Received += howmuchtoread;
                        used += howmuchtoread;
                    }

                    if (Received == chunkEnd)
                    {
                        // Resetting HeaderSize makes the next pass read the following chunk's
                        // header. Received is never reset, so an instance receives only one
                        // message.
                        HeaderSize = 0;
                        if (Received == expected)
                            return true;
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            return "Unknown Type: " + Type;
        }
    }
}
