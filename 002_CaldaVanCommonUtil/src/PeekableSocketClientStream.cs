/*
 * Presents a TCP client socket as a Stream whose received data is held as a list of byte chunks.
 * After a connection completes, an asynchronous receive loop copies each arrival into Data and
 * signals DataReceivedEvent. Read blocks on that event, then drains chunks into the caller's
 * buffer; Write sends synchronously. Connect starts an asynchronous connect and waits on
 * ConnectEvent, which the completion handler sets on success and on failure. A receive or send
 * failure, or a remote close, goes through OnConnectionLoss: it stops readers, drops the socket
 * and raises ConnectionLoss. Chunk count, sizes and contents are exposed for peeking without
 * consuming them.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace CaldaVan.CommonUtil
{
    public class PeekableSocketClientStream : PeekableStream
    {
        public string HostAddress { get; private set; }

        public int Port { get; private set; }

        public LoggerBase Logger { get; set; }

        public Socket Socket { get; private set; }

        public AutoResetEvent ConnectEvent { get; private set; }

        public ErrorArgs ConnectError { get; set; }

        /// <summary>
        /// Called when connection (either initial connection or once connected to service) is lost.
        /// </summary>
        public event EventHandler<ErrorArgs> ConnectionLoss;

        public bool Connected
        {
            // The socket is copied to a local first, because another thread may set Socket to null
            // between the null check and the Connected call.
            get { Socket socket = Socket; return socket != null && socket.Connected; }
        }

        /// <summary>
        /// Create an unconnected PeekableSocketClientStream.
        /// </summary>
        /// <param name="name">Name of the stream.</param>
        /// <param name="encoding">Encoding to use for string formatting.</param>
        /// <param name="logger">Logger for debug output.</param>
        public PeekableSocketClientStream(string name = "PeekableSocketClientStream", Encoding encoding = null, LoggerBase logger = null) : base(name, encoding)
        {
            Init(logger);
        }

        /// <summary>
        /// Create a PeekableSocketClientStream on an already connected socket.
        /// </summary>
        /// <param name="socket">Connected socket to service.</param>
        public PeekableSocketClientStream(string name, Socket socket, Encoding encoding = null, LoggerBase logger = null)
            : base(name, encoding)
        {
            Init(logger);
            // An already connected socket has no connect to complete. A synthetic successful
            // completion fills HostAddress and Port and starts the receive loop, just as a real
            // connect would.
            Socket = socket;
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.SocketError = SocketError.Success;
            args.RemoteEndPoint = Socket.RemoteEndPoint;
            OnConnectCompleted(this, args);
            // The name is replaced only after the completion handler has logged under the name
            // passed in.
            Name = "Client " + HostAddress;
            args.Dispose();
        }

        ~PeekableSocketClientStream()
        {
            Dispose(false);
        }

        bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Clean up managed objects if disposing.
                if (disposing)
                {
                    // Setting the stop flag and the event releases any Read waiting for data, so
                    // it can return instead of polling forever.
                    StopReading = true;
                    lock (Data)
                    {
                        Data.Clear();
                        DataReceivedEvent.Set();
                        if (Socket != null)
                        {
                            Socket.Dispose();
                            Socket = null;
                        }
                    }
                }
                disposed = true;
                base.Dispose(disposing);
            }
        }

        public void Init(LoggerBase logger)
        {
            HostAddress = "";
            Port = 0;
            Socket = null;
            Logger = logger;
            // Clears every subscriber. Handlers must therefore be attached after construction,
            // since both constructors call Init.
            ConnectionLoss = null;
            Data = new List<byte[]>();
            DataReceivedEvent = new AutoResetEvent(false);
            ConnectEvent = new AutoResetEvent(false);
            StopReading = false;
            // One 8 KB receive buffer is reused by every receive. OnReadCompleted copies each
            // arrival out before starting the next receive, which would overwrite it.
            Buffer = new byte[8 * 1024];
        }

        protected void ReceiveAsync()
        {
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.SetBuffer(Buffer, 0, Buffer.Length);
            args.UserToken = this;
            args.Completed += new EventHandler<SocketAsyncEventArgs>(OnReadCompleted);
            //mutex continuous asynch callback if operation complete
            try
            {
                // When ReceiveAsync returns false, the receive finished synchronously and the
                // Completed event is not raised, so the handler is called directly. A run of
                // synchronous completions therefore nests calls through OnReadCompleted.
                if (Socket != null && !Socket.ReceiveAsync(args))
                    OnReadCompleted(this, args);
            }
            catch (Exception)
            {

            }
            args.Dispose();
        }

        #region Connect methods

        /// <summary>
        /// Called when connection (either initial connection or once connected to service) is lost.
        /// </summary>
        /// <param name="args">Error describing the connection loss.</param>
        protected virtual void OnConnectionLoss(ErrorArgs args)
        {
            // Marks the stream finished and wakes any waiting Read. Read then returns whatever is
            // buffered, or 0 once nothing is buffered and the socket is gone.
            StopReading = true;
            DataReceivedEvent.Set();
            OutputDebug("{0}: {1}", Name, args.ToString());
            Socket = null;
            if (ConnectionLoss != null)
                ConnectionLoss(this, args);
        }

        protected virtual void OnConnectCompleted(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError == SocketError.Success)
            {
                OutputDebug("{0}: Connection successful.", Name);
                EndPoint endPoint = args.RemoteEndPoint;
                // Only DNS and IP endpoints update the address. Any other endpoint type leaves
                // HostAddress and Port as they were.
                if (endPoint is DnsEndPoint)
                {
                    DnsEndPoint dnsEndPoint = (DnsEndPoint)endPoint;
                    HostAddress = dnsEndPoint.Host;
                    Port = dnsEndPoint.Port;
                }
                else if (endPoint is IPEndPoint)
                {
                    IPEndPoint ipEndPoint = (IPEndPoint)endPoint;
                    HostAddress = ipEndPoint.Address.ToString();
                    Port = ipEndPoint.Port;
                }
                ReceiveAsync();
            }
            else
            {
                OutputDebug("{0}: Connection failed, {1}", Name, args.SocketError);
                // On failure the socket is dropped and the error is kept for Connect to report
                // through its return value.
                ConnectError = new ErrorArgs(this, "Connect Error, ", args.SocketError);
                Socket = null;
            }
            // Set on both outcomes, so a Connect waiting for completion wakes whether the attempt
            // succeeded or failed.
            ConnectEvent.Set();
        }

        protected virtual void OnReadCompleted(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success)
            {
                OutputDebug("{0}: Read error, {1}", Name, args.SocketError);
                OnConnectionLoss(new ErrorArgs(this, "Read error, ", args.SocketError));
            }
            else if (args.BytesTransferred == 0)
            {
                OutputDebug("{0}: Socket closed by remote side.", Name);
                OnConnectionLoss(new ErrorArgs(this, "Socket closed by remote side.", null));
            }
            else
            {
                byte[] buffer = new byte[args.BytesTransferred];
                Array.Copy(args.Buffer, buffer, args.BytesTransferred);
                OutputDebug("{0}: Rx: {1}", Name, BitConverter.ToString(buffer).Replace("-", " "));
                // Read and the peek members take the same lock, so a chunk is never added while
                // they index or remove entries.
                lock (Data)
                {
                    Data.Add(buffer);
                }
                //signal waitone
                DataReceivedEvent.Set();
                // Receiving continues only after data. Errors and remote close end the loop
                // through OnConnectionLoss.
                ReceiveAsync();
            }
        }

        protected virtual void OnWriteCompleted(object sender, SocketAsyncEventArgs args)
        {
            // A failed asynchronous write is treated as a lost connection, the same as a
            // synchronous send failure in Write.
            if (args.SocketError != SocketError.Success)
            {
                OutputDebug("{0}: Write failed, {1}", Name, args.SocketError);
                OnConnectionLoss(new ErrorArgs(this, "Write failed, ", args.SocketError));
            }
        }

        public bool Connect(EndPoint endPoint, bool waitForCompletion = true, SocketType socketType = SocketType.Stream, ProtocolType protocolType = ProtocolType.Tcp, TimeSpan? timeout = null)
        {
            // Clears the previous result and marks the address unknown, using a port of -1, until
            // the completion handler records the actual endpoint.
            ConnectError = null;
            HostAddress = null;
            Port = -1;
            StopReading = false;
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.RemoteEndPoint = endPoint;
            args.UserToken = this;
            args.Completed += new EventHandler<SocketAsyncEventArgs>(OnConnectCompleted);
            try
            {
                Socket = new Socket(endPoint.AddressFamily, socketType, protocolType);
                // A false return means the connect completed synchronously without raising
                // Completed, so the handler is invoked here.
                if (!Socket.ConnectAsync(args))
                    OnConnectCompleted(this, args);
                else if (waitForCompletion && !ConnectEvent.WaitOne(timeout ?? TimeSpan.FromMinutes(1.0)))
                    throw new SocketException((int)SocketError.TimedOut);
            }
            catch (SocketException se)
            {
                OutputDebug("{0}: Connection failed, {1}", Name, SocketErrorString.FullError(se.ErrorCode));
                ConnectError = new ErrorArgs(this, "Connect Error, " + SocketErrorString.FullError(se.ErrorCode), se);
            }
            catch (Exception e)
            {
                OutputDebug("{0}: Connection failed, {1}", Name, e);
                ConnectError = new ErrorArgs(this, "Connect Error, ", e);
            }
            args.Dispose();
            if (ConnectError != null)
                Socket = null;
            // Success means only that no error was recorded, whether synchronously, during the
            // wait, or by a completion that arrived in time.
            return ConnectError == null;
        }

        public bool Connect(string hostAddress, int port, bool waitForCompletion = true, AddressFamily addressFamily = AddressFamily.InterNetwork, SocketType socketType = SocketType.Stream, ProtocolType protocolType = ProtocolType.Tcp, TimeSpan? timeout = null)
        {
            // The address family here only selects IPv6 resolution for the host lookup. The socket
            // itself is created from the resolved endpoint's family.
            IPEndPoint endPoint = SimpleSocket.GetIPEndPoint(hostAddress, port, Logger, addressFamily == AddressFamily.InterNetworkV6);
            return Connect(endPoint, waitForCompletion, socketType, protocolType, timeout);
        }

        public bool Connect(Uri uri, bool waitForCompletion = true, AddressFamily addressFamily = AddressFamily.InterNetwork, SocketType socketType = SocketType.Stream, ProtocolType protocolType = ProtocolType.Tcp, TimeSpan? timeout = null)
        {
            // The URI's DNS-safe host and its port, including a scheme default when none is given,
            // are resolved the same way as the host-and-port overload.
            IPEndPoint endPoint = SimpleSocket.GetIPEndPoint(uri.DnsSafeHost, uri.Port, Logger, addressFamily == AddressFamily.InterNetworkV6);
            return Connect(endPoint, waitForCompletion, socketType, protocolType, timeout);
        }
        #endregion //Connect methods

        #region Stream methods

        /// <summary>
        /// Holds received chunks in arrival order. Read removes them from the front, and a partly
        /// read chunk is replaced by its unread remainder.
        /// </summary>
        protected List<byte[]> Data { get; set; }

        protected AutoResetEvent DataReceivedEvent { get; set; }

        public override bool SupportsMultipleChunks
        {
            get { return true; }
        }

        public override int ChunkCount
        {
            get
            {
                lock (Data)
                {
                    return Data.Count;
                }
            }
        }

        public override int ChunkSize(int index)
        {
            lock (Data)
            {
                return Data[index].Length;
            }
        }

        public override byte[] PeekChunk(int index, int offset, int size)
        {
            lock (Data)
            {
                // Returns the stored chunk array itself, whole: offset and size are not applied.
                // An index past the end throws from the list.
                return Data[index];
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Disconnected with nothing buffered reads as end of stream. A BinaryReader over this
            // stream then raises EndOfStreamException.
            if (!Connected && ChunkCount == 0)
                return 0;
            // Waits in 250 ms slices, so a stop set without a signal is still seen within a
            // quarter second. After a stop with no data, bytesRead stays 0.
            while (!StopReading && ChunkCount == 0)
                DataReceivedEvent.WaitOne(250);
            int bytesRead = 0;
            lock (Data)
            {
                /* Data queue can contain zero or more queue-data entries. The outter loop processes
                 * each queue-data entry, the inner loop extracts data until the buffer or queue-data
                 * is empty. */
                while (Data.Count != 0)
                {
                    byte[] chunckData = Data[0];
                    // Whole chunks are copied while they fit in the space left. For example, with
                    // chunks of 5 and 10 bytes and a count of 8, the first 5 bytes come from chunk
                    // one and 3 from chunk two, whose last 7 bytes stay at the front of Data.
                    if (bytesRead + chunckData.Length <= count)
                    {
                        //Add chunkData to buffer
                        Array.Copy(chunckData, 0, buffer, offset + bytesRead, chunckData.Length);
                        bytesRead += chunckData.Length;
                        Data.RemoveAt(0); //remove chunk since copied to buffer
                        //if buffer full, break out
                        if (bytesRead == count)
                        {
                            break;
                        }
                    }
                    else //chunk too big, copy what we can
                    {
                        int bytesToRead = count - bytesRead;
                        Array.Copy(chunckData, 0, buffer, offset + bytesRead, bytesToRead);
                        bytesRead = count; //set to keep output same
                        byte[] leftOver = new byte[chunckData.Length - bytesToRead];
                        Array.Copy(chunckData, bytesToRead, leftOver, 0, chunckData.Length - bytesToRead);
                        Data[0] = leftOver; //update chunk to unread data
                        break; //break since buffer is full
                    }
                }
            }
            return bytesRead;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Without a connected socket the write is skipped, logged, and raised as neither an
            // exception nor a connection loss.
            if (Socket == null || !Socket.Connected)
            {
                OutputDebug("Write failed, socket null or disconnected.");
                return;
            }
            try
            {
                OutputDebug("{0}: Tx: {1}", Name, BitConverter.ToString(buffer).Replace("-", " "));
                // Sends synchronously on the caller's thread. Any failure is reported through
                // OnConnectionLoss rather than thrown to the caller.
                Socket.Send(buffer, offset, count, SocketFlags.None);
            }
            catch (SocketException se)
            {
                OutputDebug("{0}: Write failed, {1}", Name, SocketErrorString.FullError(se.ErrorCode));
                OnConnectionLoss(new ErrorArgs(this, "Write failed, " + SocketErrorString.FullError(se.ErrorCode), se));
            }
            catch (Exception e)
            {
                OutputDebug("{0}: Write failed, {1}", Name, e);
                OnConnectionLoss(new ErrorArgs(this, "Write failed, ", e));
            }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Flush, Position, SetLength and Seek all throw, so callers must not flush or seek this
        /// stream.
        /// </summary>
        public override void Flush()
        {
            throw new NotImplementedException();
        }

        public override long Position
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set on disposal or connection loss, and cleared again by Connect so that a reconnected
        /// stream can block for data.
        /// </summary>
        private bool StopReading { get; set; }

        #endregion //Stream methods

        #region Debug methods

        /// <summary>
        /// Output data to debugger.
        /// </summary>
        /// <param name="format">Debug string to output.</param>
        /// <param name="list">Variable argument list.</param>
        public void OutputDebug(string format, params object[] list)
        {
            // Without a logger, debug output is discarded.
            if (Logger != null)
                Logger.Write(string.Format(format, list));
        }

        #endregion //Debug methods

        private byte[] Buffer { get; set; }
    }
}
