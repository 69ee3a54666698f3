/*
 * Runs a listening socket that accepts clients in a chain of asynchronous accepts and wraps each
 * accepted socket in a PeekableSocketClientStream held in Clients. Listen resets earlier state,
 * binds to IPAddress.Any on the port and starts the first accept. Each successful accept adds the
 * client, raises ConnectionAccepted and queues the next accept. A client's connection loss removes
 * it from the list and is passed on through ConnectionLoss, and Close tears down clients and
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace CaldaVan.CommonUtil
{
    public class SocketServer : IDisposable
    {
        public string Name { get; set; }
        public List<PeekableSocketClientStream> Clients { get; private set; }
        public Socket ListeningSocket { get; private set; }
        public int Port { get; private set; }
        public Encoding Encoding { get; private set; }
        public LoggerBase Logger { get; private set; }
        public ErrorArgs ErrorArgs { get; private set; }

        public event EventHandler<ConnectionArgs> ConnectionAccepted;
        public event EventHandler<ErrorArgs> ConnectionLoss;

        public SocketServer(String name = "SocketServer", Encoding encoding = null, LoggerBase logger = null)
        {
            Name = name;
            Clients = new List<PeekableSocketClientStream>();
            ListeningSocket = null;
            Encoding = encoding;
            Logger = logger;
            Port = 0;
            ErrorArgs = null;
        }

        private bool disposed = false;
        ~SocketServer()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Only an explicit Dispose reaches Close; the finalizer passes false, so that path closes
        /// nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Close();
                }
            }
        }

        public void Close()
        {
            // Loops over a copy so that removals from Clients during closing, such as through
            // OnClientConnectionLoss, do not break the enumeration.
            foreach (var client in Clients.ToArray())
            {
                client.Close();
                client.Dispose();
            }
            lock (Clients)
            {
                Clients.Clear();
            }
            if (ListeningSocket != null)
            {
                if (ListeningSocket.Connected) ListeningSocket.Close();
                ListeningSocket.Dispose();
                ListeningSocket = null;
            }
        }

        /// <summary>
        /// Handles accepts that complete either synchronously or through the Completed event. On
        /// success it hooks the loss handler before publishing the client, then re-arms the accept.
        /// On error, OperationAborted, as when the listener is closed, ends the chain; other errors
        /// retry while a listener still exists.
        /// </summary>
        public void OnAccept(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError == SocketError.Success)
            {
                PeekableSocketClientStream stream = new PeekableSocketClientStream("Client", args.AcceptSocket, Encoding, Logger);
                stream.ConnectionLoss += OnClientConnectionLoss;
                lock (Clients)
                {
                    Clients.Add(stream);
                }

                if (ConnectionAccepted != null) ConnectionAccepted(this, new ConnectionArgs(stream));
                AcceptAsync();
            }
            else
            {
                OutputDebug("{0}: OnAccept error, {1}", Name, args.SocketError);
                if (args.SocketError != SocketError.OperationAborted && ListeningSocket != null) AcceptAsync();
            }
        }

        private void AcceptAsync()
        {
            SocketAsyncEventArgs a = new SocketAsyncEventArgs();
            a.UserToken = this;
            a.Completed += OnAccept;

            // AcceptAsync returns false when it finished synchronously, and then Completed is not
            // raised, so OnAccept must be called here or the accept chain would stop.
            if (!ListeningSocket.AcceptAsync(a)) OnAccept(this, a);
        }

        public bool Listening
        {
            get { return ListeningSocket != null && ListeningSocket.IsBound; }
        }

        public bool Listen(int port, bool waitForCompletion = true, AddressFamily addressFamily = AddressFamily.InterNetwork , SocketType socketType = SocketType.Stream, System.Net.Sockets.ProtocolType protocolType = System.Net.Sockets.ProtocolType.Tcp)
        {
            // Closing first means a repeated Listen drops existing clients and the previous
            // listener before binding again.
            Close();
            Port = port;
            try
            {
                ListeningSocket = new Socket(addressFamily, socketType, protocolType);
                ListeningSocket.Bind(new IPEndPoint(IPAddress.Any, port));
                // Allows up to 50 pending connections in the queue.
                ListeningSocket.Listen(50);
                AcceptAsync();
            }
            catch (SocketException e)
            {
                OutputDebug("{0}: Listen failed, {1}", Name, SocketErrorString.FullError(e.ErrorCode));
                // Listen only returns false, so the failure detail is kept in ErrorArgs for the
                // caller to inspect.
                ErrorArgs = new ErrorArgs(this, "Listen error, "+SocketErrorString.FullError(e.ErrorCode), e);
                return false;
            }
            catch (Exception e)
            {
                OutputDebug("{0}: Listen failed, {1}", Name, e.ToString());
                ErrorArgs = new ErrorArgs(this, "Listen error, ",  e);
                return false;
            }

            return true;
        }

        public void OnClientConnectionLoss(object sender, ErrorArgs args)
        {
            lock (Clients)
            {
                Clients.Remove(sender as PeekableSocketClientStream);
            }
            // Raised outside the lock, with the client stream as sender.
            if (ConnectionLoss != null) ConnectionLoss(sender, args);
        }

        public void OutputDebug(String format, params object[] list)
        {
            // Writes nothing when no Logger was given.
            if (Logger != null) Logger.Write(String.Format(format, list));
        }
    }
}
