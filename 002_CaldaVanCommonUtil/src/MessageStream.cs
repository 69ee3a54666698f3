/*
 * Reassembles typed messages from a chunked binary stream on a background thread, and writes
 * messages back out as chunks. The constructor starts the reader at once. Each complete message is
 * converted through the shared static MessageDictionary, queued, and announced by MessageReceived.
 * The owner then pulls it with GetMessage, under the same queue lock the reader uses. A read error
 * ends the thread and raises ReadMessageError; ReadMessagesStopped follows when the loop exits.
 * SendMessage serializes concurrent writers with a lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;
using CaldaVan.CommonUtil.Extensions;

namespace CaldaVan.CommonUtil
{
    public class MessageStream : DisposableBase
    {
        public MessageStream(string name, EventHandler<EventArgs> messageReceivedHandler, Stream stream, LoggerBase logger, object owner)
        {
            // The dictionary is static and shared by every instance, so only the first
            // construction creates it.
            if (MessageDictionary == null)
                MessageDictionary = new MessageDictionary(null);
            Name = name;
            Stream = stream;
            Logger = logger;
            Owner = owner;
            StopReading = false;
            MessageQueue = new Queue<MessageBase>();
            // The handler is subscribed before the thread starts, so the first message cannot
            // arrive with no subscriber.
            MessageReceived += messageReceivedHandler;
            ReadThread = new Thread(new ThreadStart(ReadMessages));
            ReadThread.IsBackground = true;
            ReadThread.Start();
        }

        ~MessageStream()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The reader checks this flag only at the top of each loop pass. A read already
            // blocked on the stream keeps waiting until data arrives or the stream throws.
            StopReading = true;
            ReadThread = null;
            if (disposing)
                GC.SuppressFinalize(this);
        }

        public MessageBase GetMessage()
        {
            // The reader thread enqueues under this same lock. An empty queue yields null rather
            // than blocking.
            lock (MessageQueue)
            {
                if (MessageQueue.Count == 0)
                    return null;
                return MessageQueue.Dequeue();
            }
        }

        public static MessageDictionary MessageDictionary = null;

        public string Name { get; set; }

        public Stream Stream { get; set; }

        public LoggerBase Logger { get; set; }

        public byte Type { get; set; }

        public Object Owner { get; set; }

        private Queue<MessageBase> MessageQueue { get; set; }

        public void OutputDebug(string format, params object[] list)
        {
            if (Logger != null)
                Logger.Write(string.Format(format, list));
        }

        public void OutputDebug(string message)
        {
            if (Logger != null)
                Logger.Write(message);
        }

        public event EventHandler<EventArgs> MessageReceived;

        public event EventHandler<ErrorArgs> ReadMessageError;

        public event EventHandler<EventArgs> ReadMessagesStopped;

        private Thread ReadThread { get; set; }

        private bool StopReading { get; set; }

        public void ReadMessages()
        {
            // Disposing the BinaryReader at loop exit also closes the underlying Stream, so the
            // stream cannot be read again after the thread stops.
            using (BinaryReader reader = new BinaryReader(Stream))
            {
                while (!StopReading)
                {
                    MessageBase message = new MessageBase();
                    try
                    {
                        if (!reader.BaseStream.CanRead)
                        {
                            StopReading = true;
                            break;
                        }
                        // Each chunk starts with a header: the message's total size, this chunk's
                        // byte count, the chunk's offset within the message, and a 16-bit message
                        // type. The payload bytes follow.
                        int totalSize = reader.ReadInt32();
                        int transferSize = reader.ReadInt32();
                        int transferOffset = reader.ReadInt32();
                        short dataType = reader.ReadInt16();
                        if (totalSize < 0)
                            throw new InvalidDataException(string.Format("MessageStream[{0}]: Invalid message size {1}.", Name, totalSize));
                        // The first header's total is fixed as the message size. Every later chunk
                        // must repeat it, as CheckChunk enforces.
                        int messageSize = totalSize;
                        CheckChunk(totalSize, transferSize, transferOffset, messageSize);
                        // Large messages start with one block-sized buffer instead of allocating
                        // the full declared total up front.
                        message.Data = new byte[Math.Min(totalSize, MessageBase.MessageBlockSize)]; // Grows as data arrives.
                        message.Type = dataType;
                        int bytesTransferred = 0;
                        // The loop ends once the summed chunk sizes reach the declared total.
                        // Chunks may place their bytes at any checked offset.
                        while (bytesTransferred < totalSize)
                        {
                            byte[] transferBytes = reader.ReadBytes(transferSize);
                            // A short read means the stream ended in mid-chunk. It is routed to
                            // the end-of-stream handling below.
                            if (transferBytes.Length < transferSize)
                                throw new EndOfStreamException();
                            if (transferOffset + transferSize > message.Data.Length)
                            {
                                byte[] grown = message.Data;
                                // Grows by doubling, or straight to the chunk's end if that is
                                // larger, but never past the message size. For example, a
                                // 4096-byte buffer receiving a chunk that ends at 5000, in a
                                // 20000-byte message, becomes min(20000, max(8192, 5000)) = 8192.
                                Array.Resize(ref grown, Math.Min(messageSize, Math.Max(grown.Length * 2, transferOffset + transferSize)));
                                message.Data = grown;
                            }
                            Array.Copy(transferBytes, 0, message.Data, transferOffset, transferSize);
                            bytesTransferred += transferSize;

                            //surpress error when reading if no more data to be read
                            if (bytesTransferred < totalSize)
                            {
                                // The next header is read only while bytes are still owed. A
                                // message that ends exactly on a chunk never waits for another
                                // header.
                                totalSize = reader.ReadInt32();
                                transferSize = reader.ReadInt32();
                                transferOffset = reader.ReadInt32();
                                // A later chunk's type is consumed only to advance past the
                                // header. The message keeps the first chunk's type.
                                short id = reader.ReadInt16();
                                CheckChunk(totalSize, transferSize, transferOffset, messageSize);
                            }
                        }
                        OutputDebug("New Message: Type: {0}", (int)message.Type);
                        // Converts the raw message into the object registered for its type. The
                        // queued item is this result, not the raw message.
                        MessageBase newMessage = (MessageBase)MessageDictionary.GetMessageOfType(message);
                        OutputDebug("New Message: {0}", newMessage);
                        //Post New Message to Queue For Owner
                        lock (MessageQueue)
                            MessageQueue.Enqueue(newMessage);
                        //Send Event to Control Client
                        EventHandler<EventArgs> newMessageHandler = MessageReceived;
                        // The event carries no message. Handlers are expected to call GetMessage
                        // to take it from the queue.
                        if (newMessageHandler != null)
                            newMessageHandler(this, EventArgs.Empty);
                        else
                            OutputDebug("MessageStream[{0}]: ReadMessage message dropped, no MessageReceived handler.", Name);
                        Thread.Yield();
                    }
                    catch (EndOfStreamException e)
                    {
                        // End of stream is treated as a normal stop and traced as information, yet
                        // it is still reported through ReadMessageError.
                        Trace.TraceInformation(string.Format("MessageStream[{0}]: Stop reading. EndOfStreamException received: {1}", Name, e));
                        StopReading = true;
                        ReadMessageError.FireEvent(this, new ErrorArgs(this, e.Message, e));
                        break;
                    }
                    catch (Exception e)
                    {
                        // Any other failure, including InvalidDataException from a bad header,
                        // also ends the thread after the error is reported.
                        string debugMessage = string.Format("MessageStream[{0}]: ReadMessage exception: {1}", Name, e);
                        Trace.TraceError(debugMessage);
                        OutputDebug(debugMessage);
                        ReadMessageError.FireEvent(this, new ErrorArgs(this, e.Message, e));
                        break;
                    }
                }
            }
            ReadMessagesStopped.FireEvent(this, EventArgs.Empty);
        }

        private void CheckChunk(int totalSize, int transferSize, int transferOffset, int messageSize)
        {
            // A chunk is rejected if its total differs from the first header, or its size is
            // negative or exceeds one block minus the header. It is also rejected if it would not
            // fit inside the message. For example, with a 100-byte message and a 40-byte chunk,
            // the offset may be 0 to 60.
            if (totalSize != messageSize || transferSize < 0 || transferSize > MessageBase.MessageBlockSize - MessageBase.MessageHeaderSize || transferOffset < 0 || transferOffset > messageSize - transferSize)
                throw new InvalidDataException(string.Format("MessageStream[{0}]: Invalid message chunk (size {1}, offset {2}, total {3}).", Name, transferSize, transferOffset, totalSize));
        }

        public void SendMessage(MessageBase message)
        {
            // Locking the instance keeps the chunks of one message from interleaving with another
            // thread's send on the same stream.
            lock (this)
            {
                OutputDebug("{0}: Tx: {1}", Name, message.ToString());
                try
                {
                    int buffSize;
                    // Each buffer holds one header plus one transfer's payload. The first call
                    // starts the message, and later calls continue until the message reports
                    // completion.
                    byte[] buff = new byte[message.TransferSize + MessageBase.MessageHeaderSize];
                    message.GetNetworkBuffer(out buffSize, buff);
                    Stream.Write(buff, 0, buff.Length);
                    while (!message.NetworkTransferComplete)
                    {
                        buff = new byte[message.TransferSize + MessageBase.MessageHeaderSize];
                        message.GetNextNetworkBuffer(out buffSize, buff);
                        Stream.Write(buff, 0, buff.Length);
                    }
                    // The transfer progress lives on the message object itself, so it must be
                    // rewound before the same message can be sent again.
                    message.Transferred = 0; //reset for next time message is sent
                }
                catch (Exception e)
                {
                    // Send failures are logged and traced but not rethrown, so the caller gets no
                    // indication that the message was not written.
                    string debugMessage = string.Format("MessageStream[{0}]: SendMessage exception: {1}", Name, e);
                    Trace.TraceError(debugMessage);
                    OutputDebug(debugMessage);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
