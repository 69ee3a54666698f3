/*
 * Wraps a TCP client connection: it connects with a timeout, sends bytes synchronously, and
 * gathers incoming bytes through an asynchronous receive that re-arms itself. Each receive
 * callback alternates between two 16 KB buffers. It appends the bytes read to a pending array on
 * the SimpleSocket under LockBuffer, then signals an AutoResetEvent. Receive waits on that event,
 * then takes and clears the whole pending array. Close disposes the per-connection state object,
 * and that disposes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Per-connection state, passed as the AsyncState of every receive, so the static callback can
    /// reach both the socket and its owning SimpleSocket.
    /// </summary>
    public class SimpleSocketStateClass : IDisposable
    {
        public SimpleSocket Parent { get; set; }
        public Socket Socket { get; set; }
        public object Data { get; set; }
        public byte Type { get; set; }
        public bool IsBuffer1 { get; set; }
        public byte[] FromRemoteBuffer1 { get; set; }
        public byte[] FromRemoteBuffer2 { get; set; }
        public bool IsSendActive { get; set; }

        public SimpleSocketStateClass(SimpleSocket parent, Socket socket)
        {
            Parent = parent;
            Socket = socket;
            Data = null;
            Type = 0;
            // Starts on buffer 1 to match the first BeginReceive in Open, which reads into
            // FromRemoteBuffer1.
            IsBuffer1 = true;
            FromRemoteBuffer1 = new Byte[16*1024];
            FromRemoteBuffer2 = new Byte[16 * 1024];
            IsSendActive = false;
            IsDisposed = false;
        }

        ~SimpleSocketStateClass()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// Only the explicit Dispose path releases the socket; the finalizer path (disposing false)
        /// touches nothing. Nulling Socket makes later receive callbacks return early at their null
        /// check.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (Socket != null)
                    {
                        Socket.Dispose();
                        Socket = null;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Client-side socket with a send lock and a receive mailbox that is filled by the callback and
    /// drained by Receive or ReceiveString.
    /// </summary>
    public class SimpleSocket : IDisposable
    {
        public SimpleSocketStateClass SocketState { get; set; }
        public System.Threading.AutoResetEvent FromRemoteEvent { get; set; }
        public Byte[] FromRemoteData { get; set; }
        /// <summary>
        /// TxLockBuffer serializes Send calls; LockBuffer guards FromRemoteData between the receive
        /// callback and Receive.
        /// </summary>
        public Byte[] TxLockBuffer { get; set; }
        public Byte[] LockBuffer { get; set; }
        public String Name { get; set; }
        public Exception LastError { get; set; }

        public SimpleSocket(String name)
        {
            Name = name;
            FromRemoteEvent = new AutoResetEvent(false);
            FromRemoteData = null;
            TxLockBuffer = new Byte[1];
            LockBuffer = new Byte[1];
            LastError = null;
        }

        ~SimpleSocket()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private bool disposed = false;
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Close();
                    FromRemoteEvent.Dispose();
                }
            }
        }

        /// <summary>
        /// A literal IP string is used as is; otherwise DNS is queried and the first address of the
        /// requested family wins. If none matches, iPAddress stays null, the IPEndPoint constructor
        /// throws, the exception is logged and null is returned.
        /// </summary>
        public static IPEndPoint GetIPEndPoint(String address, int port, LoggerBase logger = null, bool ipV6 = false)
        {
            IPEndPoint ep = null;

            try
            {
                IPAddress iPAddress = null;
                if (!IPAddress.TryParse(address, out iPAddress))
                {
                    IPHostEntry hostEntry = Dns.GetHostEntry(address);
                    foreach (IPAddress ipAddress in hostEntry.AddressList)
                    {
                        // && binds tighter than ||, so this reads as (IPv4 wanted and address is
                        // IPv4) or (IPv6 wanted and address is IPv6).
                        if ((!ipV6) && (ipAddress.AddressFamily == AddressFamily.InterNetwork) ||
                            (ipV6) && (ipAddress.AddressFamily == AddressFamily.InterNetworkV6))
                        {
                            iPAddress = ipAddress;
                            break;
                        }
                    }
                }

                ep = new IPEndPoint(iPAddress, port);
            }
            catch (Exception e)
            {
                if (logger != null) logger.Write("SimpleSocket.GetIPEndPoint exception: {0}", e.ToString());
            }

            if (logger != null)
            {
                if (ep == null) logger.Write("SimpleSocket.GetIPEndPoint could not resolve {0} endpoint for {1}, port: {2}: ", ipV6 ? "IPv6" : "IPv4", address, port);
                else logger.Write("SimpleSocket.GetIPEndPoint resolved endpoint for {0}, port: {1} to: {2}", address, port, ep.ToString());
            }
            return ep;
        }

        /// <summary>
        /// Always creates an IPv4 socket and waits up to timeout milliseconds for the connect. An
        /// unresolved address gives a null endpoint, so BeginConnect throws; that failure, like a
        /// timeout, ends in LastError and a false return.
        /// </summary>
        public bool Open(String address, int port, int timeout = 3000)
        {
            try
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                SocketState = new SimpleSocketStateClass(this, socket);
                IPEndPoint ep = GetIPEndPoint(address, port);
                IAsyncResult result = socket.BeginConnect(ep, null, null);
                bool success = result.AsyncWaitHandle.WaitOne(timeout, true);

                if (success)
                {
                    socket.EndConnect(result);
                    // Posts the first receive; ReceiveCallback re-posts each later one, so reading
                    // continues until close or error.
                    socket.BeginReceive(SocketState.FromRemoteBuffer1, 0, SocketState.FromRemoteBuffer1.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), SocketState);
                    return true;
                }
                else
                {
                    socket.Close();
                    // Throwing here routes the timeout through the same catch, so LastError holds
                    // a TimedOut SocketException.
                    throw new SocketException((int)SocketError.TimedOut);
                }
            }
            catch (Exception e)
            {
                LastError = e;
                System.Console.WriteLine(Name + " Open Exception: " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Calling this again does nothing, because SocketState is already null.
        /// </summary>
        public void Close()
        {
            if (SocketState != null)
            {
                SocketState.Dispose();
                SocketState = null;
            }
        }

        public bool Connected
        {
            get
            {
                // Also false after the callback detects a remote close, since that sets Socket to
                // null.
                return ((SocketState != null) && (SocketState.Socket != null) && (SocketState.Socket.Connected));
            }
        }

        /// <summary>
        /// Blocking send under TxLockBuffer, so concurrent callers' messages are not interleaved by
        /// this class. Any exception gives false, including a NullReferenceException when Open has
        /// not succeeded.
        /// </summary>
        public bool Send(Byte[] message)
        {
            lock (TxLockBuffer)
            {
                try { SocketState.Socket.Send(message); }
                catch (Exception e)
                {
                    LastError = e;
                    System.Console.WriteLine(Name + " Send error: " + e.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns everything accumulated since the last take, possibly several network chunks
        /// joined together, or null when the wait times out.
        /// </summary>
        public Byte[] Receive(int timeout)
        {
            if (FromRemoteEvent.WaitOne(timeout, false))
            {
                lock (LockBuffer)
                {
                    Byte[] tmp = FromRemoteData;
                    FromRemoteData = null;
                    return tmp;
                }
            }

            return null;
        }

        public bool SendString(String message)
        {
            // ASCII encoding turns characters above 127 into '?'.
            Byte[] sendBuffer = Encoding.ASCII.GetBytes(message);
            return Send(sendBuffer);
        }

        public String ReceiveString(int timeout)
        {
            Byte[] tmp = Receive(timeout);
            if (tmp != null) return Encoding.ASCII.GetString(tmp);
            else return null;
        }

        /// <summary>
        /// Runs on a thread-pool thread each time an asynchronous receive completes.
        /// </summary>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            // Retrieve the data.
            // Read data from the remote device.
            SimpleSocketStateClass state = (SimpleSocketStateClass)ar.AsyncState;
            // Returning here ends the receive chain, since no further BeginReceive is posted.
            if ((state == null) || (state.IsDisposed) || (state.Socket == null)) return;

            lock (state)
            {
                try
                {
                    int iBytesRead = state.Socket.EndReceive(ar);
                    if (iBytesRead == 0)
                    {
                        // Zero bytes, nothing available and a readable socket mean the peer closed
                        // gracefully. In that case Socket is nulled, so Connected turns false and
                        // no new receive is posted.
                        if ((state.Socket.Available == 0) && state.Socket.Poll(1, SelectMode.SelectRead))
                        {
                            System.Console.WriteLine(state.Parent.Name + " Socket closed.");
                            state.Socket = null;
                            return;
                        }
                    }

                    // Double buffering: the next receive goes into the other array before this one
                    // is copied, so incoming data cannot overwrite bytes still being copied. For
                    // example, with IsBuffer1 true, this read is taken from buffer 1, the flag
                    // flips to false, and the next receive targets buffer 2. Holding lock(state)
                    // makes the next callback wait until this copy finishes.
                    Byte[] receiveBuffer = state.IsBuffer1 ? state.FromRemoteBuffer1 : state.FromRemoteBuffer2;
                    state.IsBuffer1 = !state.IsBuffer1;
                    Byte[] nextReceiveBuffer = state.IsBuffer1 ? state.FromRemoteBuffer1 : state.FromRemoteBuffer2;

                    state.Socket.BeginReceive(nextReceiveBuffer, 0, state.FromRemoteBuffer1.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), state);

                    lock (state.Parent.LockBuffer)
                    {
                        Byte[] dataToWrite = null;
                        // Appends rather than replaces. For example, 10 pending bytes plus 6 new
                        // ones give a 16-byte array, with the old bytes first and the new bytes at
                        // offset 10.
                        if (state.Parent.FromRemoteData != null)
                        {
                            dataToWrite = new Byte[state.Parent.FromRemoteData.Length + iBytesRead];
                            Array.Copy(state.Parent.FromRemoteData, dataToWrite, state.Parent.FromRemoteData.Length);
                            Array.Copy(receiveBuffer, 0, dataToWrite, state.Parent.FromRemoteData.Length, iBytesRead);
                        }
                        else
                        {
                            dataToWrite = new Byte[iBytesRead];
                            Array.Copy(receiveBuffer, dataToWrite, iBytesRead);
                        }

                        state.Parent.FromRemoteData = dataToWrite;
                    }

                    // Set is called after LockBuffer is released. If it is called again before a
                    // Receive, the event simply stays signalled.
                    state.Parent.FromRemoteEvent.Set();
                }
                catch (Exception err)
                {
                    // An exception from EndReceive occurs before the next BeginReceive is posted,
                    // so receiving stops; only LastError records why.
                    state.Parent.LastError = err;
                    System.Console.WriteLine(state.Parent.Name + " Receive Exception: " + err.Message);
                }
            }
        }

    }
}
