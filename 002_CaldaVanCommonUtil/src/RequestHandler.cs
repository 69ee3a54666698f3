#region Using directives

using System;
using System.Threading;
using System.Timers;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using Microsoft.Win32;

#endregion

namespace CaldaVan.CommonUtil
{
    #region RequestHandler Class

    /// <summary>
    /// Handles the requests made via the MessageSocket class. The
    /// RequestHandler class contains a connect timer which will automatically attempt
    /// to connect to the connect point until a connection is made.
    /// </summary>
    public class RequestHandler : IDisposable
    {
        private bool disposed = false;
        private RegisteredWaitHandle receiveWaitHandle;

        /// <summary>
        /// RequestHandler default constructor. When a RequestHandler object is listening for connections
        /// the HostAddress must be set to null, while the port is set to the port in which the
        /// connection requests are to be accepted. If the object is not set to listening the host
        /// address specifies the IP address of the connection point and the port is the port of the
        /// connection address.
        /// </summary>
        /// <param name="productInfo"></param>
        /// <param name="serviceName"></param>
        /// <param name="port"></param>
        public RequestHandler(ProductInfo productInfo, string serviceName, ushort port, string version = null)
        {
            // A null host address puts the handler in listening mode, and a null logger makes it
            // read the registry settings.
            Init(productInfo, serviceName, null, port, null, false, version);
        }

        /// <summary>
        /// RequestHandler initialization constructor. When a RequestHandler object is listening for connections
        /// the HostAddress can be set to null, while the port is set to the port in which the
        /// connection requests are to be accepted. If the object is not set to listening the host
        /// address specifies the IP address of the connection point and the port is the port of the
        /// connection address.
        /// </summary>
        /// <param name="productInfo"></param>
        /// <param name="serviceName">The name to be used in logging and reporting.</param>
        /// <param name="hostAddress">The IP address of the connection point.</param>
        /// <param name="port">The port on which the connection can be made or accepted.</param>
        /// <param name="logger">The logging object.</param>
        /// <param name="isSocketLoggingEnabled"></param>
        public RequestHandler(ProductInfo productInfo, string serviceName, string hostAddress, ushort port,
                              LoggerBase logger, bool isSocketLoggingEnabled, string version = null)
        {
            Init(productInfo, serviceName, hostAddress, port, logger, isSocketLoggingEnabled, version);
        }

        /// <summary>
        /// The garbage collector calls this destructor.
        /// </summary>
        ~RequestHandler()
        {
            Dispose(false);
        }

        /// <summary>
        /// A public finalizing function that can be used to explicitly
        /// dispose the object before garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A protected finalizing/destructor function.
        /// When disposing is set to true, all inner objects are explicitly
        /// explicitly disposed. Otherwise the isposal of the inner
        /// classes is left up to the garbage collector.
        /// No exceptions are thrown by this function.
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // On the finalizer path nothing managed is touched; an explicit Dispose stops the
                // timers, releases the receive wait and disposes the socket.
                if (disposing)
                {
                    if (ReconnectTimer != null)
                        ReconnectTimer.Stop();
                    if (HeartbeatTimer != null)
                        HeartbeatTimer.Stop();
                    if (receiveWaitHandle != null)
                        receiveWaitHandle.Unregister(null);
                    if (Socket != null)
                        Socket.Dispose();
                }
                disposed = true;
            }
        }

        public string ServiceName { get; set; }
        public ProductInfo ProductInfo { get; private set; }
        public MessageSocket Socket { get; private set; }
        public LoggerBase Logger { get; private set; }
        public bool SocketLoggingEnabled { get; private set; }
        public string Version { get; private set; }

        private string HostAddress { get; set; }
        private ushort Port { get; set; }
        private ReconnectTimer ReconnectTimer { get; set; }
        private HeartbeatTimer HeartbeatTimer { get; set; }

        /// <summary>
        /// Initializer for the RequestHandler class.
        /// </summary>
        /// <param name="productInfo"></param>
        /// <param name="serviceName">The name to be used in logging and reporting.</param>
        /// <param name="hostAddress">The IP address of the connection point.</param>
        /// <param name="port">The port on which the connection can be made or accepted.</param>
        /// <param name="logger">The logging object.</param>
        /// <param name="isSocketLoggingEnabled"></param>
        /// <param name="version"></param>
        public void Init(ProductInfo productInfo, string serviceName, string hostAddress, ushort port,
                         LoggerBase logger, bool isSocketLoggingEnabled, string version)
        {
            ProductInfo = productInfo;
            ServiceName = serviceName;
            HostAddress = hostAddress;
            Port = port;
            Socket = null;
            // This starts false and only becomes true through the logger argument or the registry.
            SocketLoggingEnabled = false;
            Version = version;

            if (logger == null)
            {
                string node = ProductInfo.RegistryBase + @"\" + ServiceName;
                try
                {
                    RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            node, RegistryKeyPermissionCheck.ReadSubTree);

                    if (key != null)
                    {
                        // Absent values default to 0. A value that is not a DWORD fails the int
                        // cast, and the catch below then leaves logging off.
                        bool loggingEnabled = ((int) key.GetValue("MessageLogging", 0)) != 0;
                        if (loggingEnabled)
                        {
                            Logger = new LoggerBase(Path.Combine(ProductInfo.LogsFolder, serviceName + "Msg.txt"), (Encoding) null, true);
                            // SocketLogging is only read when MessageLogging is on, so it has no
                            // effect by itself.
                            SocketLoggingEnabled = ((int) key.GetValue("SocketLogging", 0)) != 0;
                        }
                    }
                    else
                    {
                        // A missing key is created with both flags at 0 so they can be switched on
                        // later. Writing under LocalMachine can fail without enough rights, and
                        // that failure is swallowed.
                        key = Registry.LocalMachine.CreateSubKey(node);
                        key.SetValue("MessageLogging", 0, RegistryValueKind.DWord);
                        key.SetValue("SocketLogging", 0, RegistryValueKind.DWord);
                    }

                    if (key != null)
                        key.Close();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Logger = logger;
                SocketLoggingEnabled = isSocketLoggingEnabled;
            }

            if (Logger != null)
            {
                Logger.Write(serviceName + " started");
            }

            // Init doesn't call Connect itself; connecting is left to the reconnect timer's
            // handler. The timers start last, after Logger and Socket are set.
            ReconnectTimer = new ReconnectTimer(this, OnReconnectCheckEvent);
            ReconnectTimer.Start();

            HeartbeatTimer = new HeartbeatTimer(this, OnHeartbeat);
            HeartbeatTimer.Start();
        }

        public void Connect()
        {
            // Connect runs from the reconnect timer's handler and can also be called directly; the
            // lock keeps two calls from opening sockets at the same time.
            lock (this)
            {
                // With && binding tighter than ||, this reads Socket == null || (!Socket.Listening
                // && !Connected), so an open listening socket is never replaced, while a client
                // socket is rebuilt whenever it is not connected.
                if (Socket == null || !Socket.Listening
                    && !Connected)
                {
                    if (receiveWaitHandle != null)
                    {
                        receiveWaitHandle.Unregister(null);
                        receiveWaitHandle = null;
                    }
                    if (Socket != null)
                        Socket.Dispose();

                    string name = HostAddress == null ? @"Listening Socket" : HostAddress + @" Socket";
                    LoggerBase loggerBase = null;
                    if (SocketLoggingEnabled)
                        loggerBase = Logger;
                    Socket = new MessageSocket(name, loggerBase);
                    Socket.SocketConnectionLoss = SocketConnectionLoss;
                    // If Open fails, Socket is set to null, so the next reconnect tick tries
                    // again.
                    if (Socket.Open(HostAddress, Port, SocketType.Stream, ProtocolType.Tcp))
                    {
                        if (Logger != null)
                            Logger.Write(name + @" opened.");

                        // Only the connecting side announces itself with a ConnectMessage carrying
                        // the host name. A listener waits for its clients to send theirs.
                        if (HostAddress != null)
                        {
                            Socket.Send(new ConnectMessage(Dns.GetHostName(), 0, Version));
                            OnConnect();
                        }

                        // Since executeOnlyOnce is false, ReceiveCallback runs each time the event
                        // is signalled and also every 1000 ms on timeout. It ignores timedOut and
                        // just tries the queue, so a waiting message is picked up within about a
                        // second.
                        receiveWaitHandle = ThreadPool.RegisterWaitForSingleObject(Socket.FromRemoteEvent,
                                                               ReceiveCallback,
                                                               this,
                                                               1000,
                                                               false);
                    }
                    else
                        Socket = null;
                }
            }
        }

        private static void OnReconnectCheckEvent(object source, ElapsedEventArgs e)
        {
            var rt = (ReconnectTimer) source;
            rt.RequestHandler.Connect();
        }

        private static void OnHeartbeat(object source, ElapsedEventArgs e)
        {
            var ht = (HeartbeatTimer) source;
            MessageBase message = new MessageBase();
            message.Type = (short) MessageTypes.Heartbeat;

            // A listener broadcasts the heartbeat to all accepted clients, while a client sends it
            // on its single connection.
            if (ht.RequestHandler.Socket != null && ht.RequestHandler.Socket.Listening)
                ht.RequestHandler.SendAllClientMessage(message);
            else
                ht.RequestHandler.SendMessage(message);
        }

        public bool Connected
        {
            get
            {
                // A listener counts as connected once at least one client has been accepted. A
                // client reflects the state of the underlying socket.
                if (HostAddress == null)
					return Socket != null && Socket.AcceptedSockets.Count > 0;
				return Socket != null && Socket.SocketState.Socket.Connected;
			}
        }

        public virtual void OnAccept()
        {
        }

        public virtual void OnConnect()
        {
        }

        public void SendMessage(MessageBase message)
        {
            if (Logger != null)
                Logger.Write("Tx " + message);
            Socket.Send(Socket.SocketState, message);
        }

        public void SendClientMessage(SocketState socketState, MessageBase message)
        {
            if (Logger != null)
                Logger.Write(@"Tx (" + socketState.Parent.Name + @"): " + message);
            Socket.Send(socketState, message);
        }

        public void SendAllClientMessage(MessageBase message)
        {
            SendAllClientMessage(message, (byte)MessageId.Type0);
        }
        public void SendAllClientMessage(MessageBase message, byte type)
        {
            if (Logger != null)
                Logger.Write(@"Tx (All " + type + @"): " + message);
            Socket.SendAll(message, type);
        }

        public static void ReceiveCallback(object state, bool timedOut)
        {
            var requestHandler = (RequestHandler) state;

            // Exceptions are swallowed so a bad message or a wrong cast can't escape the
            // thread-pool callback. They are only logged when socket logging is on.
            try
            {
                MessageFrom messageFrom = null;
                // The queue is dequeued under a lock on the queue itself. Each callback takes at
                // most one message, and the rest wait for the next signal or timeout.
                lock (requestHandler.Socket.FromRemoteQueue)
                {
                    if (requestHandler.Socket.FromRemoteQueue.Count > 0)
                        messageFrom = requestHandler.Socket.FromRemoteQueue.Dequeue();
                }

                if (messageFrom != null && messageFrom.Message != null)
                {
                    // The name and Client type are set here as well as in ProcessMessage, so they
                    // are in place even when an override doesn't call the base.
                    if ((MessageTypes)messageFrom.Message.Type == MessageTypes.Connect)
                    {
                       messageFrom.SocketState.Parent.Name = ((ConnectMessage) messageFrom.Message).ClientName;
                        messageFrom.SocketState.Type = (byte)SocketTypes.Client;
                    }

                    if (requestHandler.Logger != null && requestHandler.SocketLoggingEnabled)
                        requestHandler.Logger.Write(@"ReceiveCallback: " + messageFrom.Message);
                    requestHandler.ProcessMessage(messageFrom.SocketState, messageFrom.Message);
                }
            }
            catch (Exception e)
            {
                if (requestHandler.Logger != null && requestHandler.SocketLoggingEnabled)
                    requestHandler.Logger.Write(@"ReceiveCallback Exception: " + e);
            }
        }

        /// <summary>
        /// The base answers Connect with a Success status and ignores heartbeats, while other
        /// types are only logged. Overrides should call it to keep that reply.
        /// </summary>
        public virtual void ProcessMessage(SocketState socketState, MessageBase message)
        {
            // This logs every received message whenever a logger exists, unlike ReceiveCallback,
            // which also needs socket logging.
            if (Logger != null)
                Logger.Write(@"Rx (" + socketState.Parent.Name + @"): " + message);

            switch (message.Type)
            {
                case (short) MessageTypes.Connect:
                    socketState.Parent.Name = ((ConnectMessage) message).ClientName;
                    SendClientMessage(socketState, new ConnectStatusMessage(ConnectionStatus.Success));
                    break;
                case (short ) MessageTypes.Heartbeat:
                    break;
            }
        }

        private void SocketConnectionLoss(SocketState socketState, Exception e)
        {
            // The SocketState is dropped, so overrides only see the exception.
            MessageConnectionLoss(e);
        }

        public virtual void MessageConnectionLoss(Exception e)
        {
        }
    }

    #endregion RequestHandler Class
}
