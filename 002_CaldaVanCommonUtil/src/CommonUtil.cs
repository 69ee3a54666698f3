using System;
using System.IO;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using System.ServiceProcess;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace CaldaVan.CommonUtil
{
    #region MessageSocket

    /// <summary>
    /// Partially complete implementation of a message socket
    /// </summary>
    public class MessageSocket : IDisposable
    {
        #region Public properties

        /// <summary>
        /// True: listening mode, false: connected mode
        /// </summary>
        public bool Listening { get; private set; }
        /// <summary>
        /// For Open (connected mode): current connected socket state
        /// </summary>
        public SocketState SocketState { get; private set; }
        /// <summary>
        /// For Listening (accepted mode): list of active sockets.  Can be dynamically modified, so lock before accessing.
        /// </summary>
        public List<SocketState> AcceptedSockets { get; private set; }

        // Listen message event and queue.  For internal Messages (MessageId less than MessageId.UserStart), sent by MessageSocket to allow remote inspection of received messages.
        /// <summary>
        /// Event set each time a message is received
        /// </summary>
        public AutoResetEvent FromRemoteEvent { get; private set; }
        /// <summary>
        /// Received message queue.  Lock before accessing.
        /// </summary>
        public Queue<MessageFrom> FromRemoteQueue { get; private set; }

        // Member variables
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Logging object.  Set to null to disable logging.
        /// </summary>
        public LoggerBase Logger { get; private set; }
        /// <summary>
        /// Connection loss event handler
        /// </summary>
        public SocketConnectionLoss SocketConnectionLoss { get; set; }
        /// <summary>
        /// Static message dictionary
        /// </summary>
        public static MessageDictionary MessageDictionary { get; private set; }

        #endregion
        #region Variables

        // Disposable
        bool disposed = false;

        #endregion
        #region Constructor/Destructor

        /// <summary>
        /// Create a messaging socket
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="logger">Logging object</param>
        public MessageSocket(string name, LoggerBase logger)
        {
            // Member variables
            this.Name = name;
            this.Logger = logger;

            // Initialize
            AcceptedSockets = new List<SocketState>();
            FromRemoteEvent = new AutoResetEvent(false);
            FromRemoteQueue = new Queue<MessageFrom>();
            SocketConnectionLoss = null;

            // Initialize to closed state
            this.SocketState = null;

            // On first class instance, create the static message dictionary - user can have more than one MessageSocket but if their messages have MessageIds
            //  that conflict will be trouble.  Users can also inherit the MessageDictionary class, instantiate their message dictionary and set the MessageSocket
            //  static MessageDictionary property to that in their MessageSocket creation flow.
            if (MessageDictionary == null) MessageDictionary = new MessageDictionary(null);
        }
        /// <summary>
        /// Destructor for Disposable
        /// </summary>
        ~MessageSocket()
        {
            // Passing false means finalization never closes sockets, so callers must call Dispose
            // or Close themselves.
            Dispose(false);
        }
        /// <summary>
        /// Cleanup
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Disposable cleanup
        /// </summary>
        /// <param name="disposing">True when called by Dispose, False when called by destructor</param>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Only the Dispose path closes; a finalizer must not call Close, because the
                // sockets and lists it touches may already have been finalized.
                if (disposing)
                    // Normal termination
                    Close();
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// True if connected (connected mode only)
        /// </summary>
        public bool Connected
        {
            get
            {
                // SocketState is null before Open and after Close, and Socket may be null, so both
                // checks come before reading Socket.Connected.
                return SocketState == null ? false : SocketState.Socket == null ? false : SocketState.Socket.Connected;
            }
        }

        /// <summary>
        /// Open (open either for a listener (accepted mode, this instance is server) or as a client to a remote server (connected mode)
        /// </summary>
        /// <param name="address">Local address to use (null if listening)</param>
        /// <param name="port">Port to use</param>
        /// <param name="socketType">Socket type</param>
        /// <param name="protocolType">Protocol type</param>
        /// <returns>True if opened okay, false if failed</returns>
        public bool Open(string address, int port, SocketType socketType, ProtocolType protocolType)
        {
            // Log the open
            if (Logger != null)
            {
                // Builds text such as " (5000 Stream Tcp)" when listening, with the address and a
                // comma put in front when connecting.
                string str = " (";
                if (address != null) str += address + ", ";
                str += port + " " + socketType + " " + protocolType + ")";
                Logger.Write(Name + " Opening" + str);
            }

            // Set the mode
            Listening = address == null;

            /// Open and start as appropriate
            try
            {
                // Create the socket and socket state
                Socket soc = new Socket(AddressFamily.InterNetwork, socketType, protocolType);
                // In listen mode this state wraps the listener, and it is the state every
                // AcceptCallback receives; in connected mode it wraps the one client connection.
                SocketState = new SocketState(this, soc);

                // For listening, bind and listen, then call AcceptCallback on socket thread for each accepted connection
                if (Listening)
                {
                    // IPAddress.Any binds every local IPv4 interface, which matches the
                    // InterNetwork family used to create the socket.
                    IPEndPoint localEP = new IPEndPoint(IPAddress.Any, port);
                    soc.Bind(localEP);
                    // The backlog of 50 caps how many pending connections the OS queues before
                    // they are accepted.
                    soc.Listen(50);
                    if (Logger != null) Logger.Write(Name + " Listening");
                    // Starts the accept chain; each AcceptCallback posts the next BeginAccept, so
                    // one call here serves every later client.
                    soc.BeginAccept(AcceptCallback, SocketState);
                    return true;
                }
                // For connecting, connect and then start receive on socket thread
                else
                {
                    IPEndPoint remoteEP = SimpleSocket.GetIPEndPoint(address, port, Logger, false);
                    soc.Connect(remoteEP);
                    if (!soc.Connected)
                    {
                        SocketState.LastError = Convert.ToString(Marshal.GetLastWin32Error());
                        System.Console.WriteLine("Winsock error: " + SocketState.LastError);
                        if (Logger != null) Logger.Write(Name + " Open error: " + SocketState.LastError);
                        return false;
                    }
                    if (Logger != null) Logger.Write(Name + " Opened");
                    // The first receive goes into buffer 1; ReceiveCallback then alternates
                    // between the two buffers.
                    soc.BeginReceive(SocketState.FromRemoteBuffer1, 0, SocketState.FromRemoteBuffer1.Length, 0, ReceiveCallback, SocketState);
                    return true;
                }

            }
            catch (Exception ex)
            {
                // SocketState is still null when the socket itself could not be created.
                if (SocketState != null) SocketState.LastError = ex.ToString();
                if (Logger != null) Logger.Write(Name + " Open exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Close all open sockets
        /// </summary>
        public void Close()
        {
            // Log the close
            if (Logger != null) Logger.Write(this.Name + " Closing");

            // Close the connecting socket
            if (SocketState != null)
            {
                if (SocketState.Socket != null) SocketState.Socket.Dispose();
                SocketState = null;
            }

            // Close all accepted sockets
            foreach (SocketState accepted in AcceptedSockets.ToArray()) accepted.Socket.Close();
            AcceptedSockets.Clear();

            // Log the close
            if (Logger != null) Logger.Write(Name + " Closed");
        }

        /// <summary>
        /// Remove the given socket state from those tracked
        /// </summary>
        /// <param name="delSocketState">Socket state to remove</param>
        private void RemoveSocketState(SocketState delSocketState)
        {
            // If the connecting socket, close all
            if (delSocketState == SocketState) Close();
            // Otherwise, remove from accepted sockets (already locked)
            else AcceptedSockets.Remove(delSocketState);
        }

        /// <summary>
        /// Get the next message from the remote socket
        /// </summary>
        /// <returns></returns>
        private MessageFrom GetNextMessage()
        {
            // The same lock guards the enqueue in ReceiveCallback, so dequeuing never races a new
            // arrival.
            lock (FromRemoteQueue)
            {
                // Returns null when the queue is empty; callers drain until null because one event
                // signal can cover several messages.
                MessageFrom message = null;
                // Dequeue and return the next message if there is one in the queue
                if (FromRemoteQueue.Count > 0) message = FromRemoteQueue.Dequeue();

                // Remove the socket state if it is a connection loss message
                if (message != null && message.Message.Type == (byte)MessageId.ExConnectLost) AcceptedSockets.Remove(message.SocketState);

                // Return the next message if there is one, else null
                return message;
            }
        }

        /// <summary>
        /// From a resonder, send a message to all currently accepted sockets of the specified type (if 0 then send to all)
        /// </summary>
        /// <param name="message">Message to send, Data not used</param>
        /// <param name="type">0 for all, or a specific user defined type number</param>
        public void SendAll(MessageBase message, byte type)
        {
            // Log the send entry
            if (Logger != null) Logger.Write(Name + " SendAll " + type + " (message: " + message.Type + ") Enter");

            // Loop through all accepted sockets and send to all of the given type
            lock (AcceptedSockets)
            {
                // The lock is held for the whole loop, so accepts and removals wait until every
                // send is queued. Each Send takes the ToRemoteQueue lock inside this one, giving a
                // lock order of AcceptedSockets, then ToRemoteQueue.
                for (int i = 0; i < AcceptedSockets.Count; i++)
                {
                    SocketState socketState = AcceptedSockets[i];
                    // Type0 acts as a wildcard; any other value sends only to sockets whose Type
                    // matches.
                    if (type == (byte)MessageId.Type0 || socketState.Type == type) Send(socketState, new MessageBase(message));
                }
            }

            // Log the send exit
            if (Logger != null) Logger.Write(Name + " SendAll " + type + " (message: " + message.Type + ") Exit");
        }

        /// <summary>
        /// From a requester, Send a message to the remote responder via the connected socket state
        /// </summary>
        /// <param name="message">Message to send, Data not used</param>
        public void Send(MessageBase message)
        {
            // Requires an open connected-mode socket; SocketState is null after Close.
            Send(SocketState, message);
        }

        /// <summary>
        /// Send the message captured in queue to the given socket, message strings may not be null
        /// </summary>
        /// <param name="txSocketState">Destination socket state</param>
        /// <param name="message">Send message</param>
        public void Send(SocketState txSocketState, MessageBase message)
        {
            // Log the enter
            if (Logger != null) Logger.Write(Name + " SendTo (message: " + message.Type + " data size: " + message.DataLen + ") Enter");

            // Enqueue the message and start a send if none is active
            lock (txSocketState.ToRemoteQueue)
            {
                // Queue the message
                txSocketState.ToRemoteQueue.Enqueue(message);

                // Start a send if none active
                if (!txSocketState.IsSendActive)
                {
                    int count;
                    // Fills ToRemoteBuffer with the first chunk and reports its length in count;
                    // later chunks come from SendCallback.
                    message.GetNetworkBuffer(out count, txSocketState.ToRemoteBuffer);
                    try
                    {
                        // Log the send
                        if (Logger != null) Logger.Write(Name + " SendTo (sent " + count + " bytes)");
                        txSocketState.Socket.BeginSend(txSocketState.ToRemoteBuffer, 0, count, 0, SendCallback, txSocketState);
                        // The flag is set only after BeginSend returns, so a throw leaves it false
                        // and the next Send tries to start again.
                        txSocketState.IsSendActive = true;
                    }
                    catch (Exception ex)
                    {
                        txSocketState.LastError = ex.ToString();
                        System.Console.WriteLine("Winsock error: " + txSocketState.LastError);
                        if (Logger != null) Logger.Write(Name + " SendTo Exception: " + txSocketState.LastError);
                        // The loss handler runs while this socket's queue lock is held.
                        if (txSocketState.Parent.SocketConnectionLoss != null) txSocketState.Parent.SocketConnectionLoss(txSocketState, ex);
                        AcceptedSockets.Remove(txSocketState);
                    }
                }
            }

            // Log the enter
            if (Logger != null) Logger.Write(Name + " SendTo (message: " + message.Type + ") Exit");
        }

        /// <summary>
        /// Callback for BeginAccept activated on socket thread if connections are coming in as a server - wait for the next connection request, loop calling BeginAccept
        /// until shutdown, which then ends the cycle) - the accepted client socket is added to AcceptedSockets list
        /// </summary>
        /// <param name="ar">async result object</param>
        private static void AcceptCallback(IAsyncResult ar)
        {
            // Get the server socket state
            SocketState ss = (SocketState)ar.AsyncState;

            // The whole accept runs under the AcceptedSockets lock, so SendAll never sees a
            // half-added client.
            lock (ss.Parent.AcceptedSockets)
            {
                // Try to the end async
                try
                {
                    // Get the client socket state
                    SocketState cs = new SocketState(ss.Parent, ss.Socket.EndAccept(ar));
                    // The client is listed before its receive is posted, so a message from it is
                    // never queued for a socket missing from the list.
                    ss.Parent.AcceptedSockets.Add(cs);
                    if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Accepted: " + cs.Socket.RemoteEndPoint);

                    // Start receive
                    cs.Socket.BeginReceive(cs.FromRemoteBuffer1, 0, ss.FromRemoteBuffer1.Length, 0, ReceiveCallback, cs);

                    //Resume accepting with this server socket state
                    ss.Socket.BeginAccept(AcceptCallback, ss);

                }
                catch (Exception ex)
                {
                    // A disposed listener makes EndAccept throw, which is how Close stops accepting.
                    ss.LastError = ex.ToString();
                    System.Console.WriteLine("Winsock error: " + ss.LastError);
                   if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Accept Exception: " + ss.LastError);
                    // One failed accept, such as a client resetting before it was accepted, keeps
                    // the chain going; only a closed listener ends it.
                    if (ex is SocketException && ((SocketException)ex).SocketErrorCode != SocketError.OperationAborted)
                    {
                        ss.Socket.BeginAccept(AcceptCallback, ss);
                        return;
                    }
                    // Here ss is the listener's state, so the loss handler receives the listener
                    // and not a client.
                    if (ss.Parent.SocketConnectionLoss != null) ss.Parent.SocketConnectionLoss(ss, ex);
                    ss.Parent.AcceptedSockets.Remove(ss);
                }
            }
        }

        /// <summary>
        /// Callback for BeginReceive activated on socket thread for an existing socket connection
        /// </summary>
        /// <param name="ar">Async result object</param>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            // Get the socket state
            SocketState ss = (SocketState)ar.AsyncState;

            // Lock and end
            lock (ss)
            {
                try
                {
                    // The bytes land in the buffer selected by IsBuffer1, because the flag is
                    // toggled only after they are parsed.
                    int count = ss.Socket.EndReceive(ar);

                    // Socket closed (not necessarily shutdown, just closed)
                    if (count == 0 && ss.Socket.Available == 0 && ss.Socket.Poll(1, SelectMode.SelectRead))
                    {
                        // Zero bytes, nothing available and a readable poll mean the remote end
                        // closed. Returning without BeginReceive ends the receive chain for this
                        // socket.
                        if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Socket closed.");
                        // Only accepted sockets are in the list, so a connected-mode socket is not
                        // removed here.
                        if (ss.Parent.Listening) lock (ss.Parent.AcceptedSockets) ss.Parent.AcceptedSockets.Remove(ss);
                        if (ss.Parent.SocketConnectionLoss != null) ss.Parent.SocketConnectionLoss(ss, new Exception());
                        return;
                    }

                    // Log message received
                    if (ss.Parent.Logger != null) ss.Parent.Logger.Write(string.Format("{0} received {1} bytes into {2}", ss.Parent.Name, count, ss.IsBuffer1 ? "Buffer 1" : "Buffer 2"));

                    // Process the incoming bytes - if we have a complete message, queue it!  We can come into this callback with any available network bytes including not enough for a complete message or more than one
                    byte[] buffer = ss.IsBuffer1 ? ss.FromRemoteBuffer1 : ss.FromRemoteBuffer2;
                    // Only ReceiveNetworkBuffer advances i, through ref. One chunk may end
                    // mid-message or hold several messages; an unfinished message stays in
                    // FromRemoteMessage for the next callback.
                    for (int i = 0; i < count; )
                    {
                        // Create a new FromRemoteMessage - each message gets its own message, we will reuse this FromRemoteMessage if we finish it off.
                        int start = i;
                        // Null means the last message finished or none has started, so these bytes
                        // begin a new one.
                        if (ss.FromRemoteMessage == null)
                        {
                            ss.FromRemoteMessage = new MessageBase();
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " New message");
                        }
                        if (ss.FromRemoteMessage.ReceiveNetworkBuffer(buffer, count, ref i))
                        {
                            // We have a complete message.  Get the object version of the message from the static dictionary (if one exists).  It will return the generic 
                            //  MessageBase object version of the message if it doesn't exist in the dictionary.
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(string.Format("{0} Queueing message, used {1} bytes, {2} remaining", ss.Parent.Name, i - start, count - i));
                            // The dictionary is static, so every MessageSocket in the process maps
                            // types the same way.
                            MessageBase message = (MessageBase)MessageDictionary.GetMessageOfType(ss.FromRemoteMessage);
                            MessageFrom MessageFrom = new MessageFrom(ss, message);
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Queued message: " + message);

                            // Queue up FromRemoteMessage for processing on other thread and set listen event
                            lock (ss.Parent.FromRemoteQueue) { ss.Parent.FromRemoteQueue.Enqueue(MessageFrom); }
                            // AutoResetEvent does not count signals. Several messages can be
                            // queued behind one Set, so the consumer must empty the queue on each
                            // wake.
                            ss.Parent.FromRemoteEvent.Set();

                            // Reset the FromRemoteMessage for subsequent messages in this buffer or the next
                            ss.FromRemoteMessage = null;
                        }
                        else
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(string.Format("{0} used {1} bytes, {2} remaining", ss.Parent.Name, i - start, count - i));
                    }

                    // Resume receiving on switched buffer
                    ss.IsBuffer1 = !ss.IsBuffer1;
                    // Posting the other buffer means the next receive never writes into the buffer
                    // that was just parsed.
                    ss.Socket.BeginReceive(ss.IsBuffer1 ? ss.FromRemoteBuffer1 : ss.FromRemoteBuffer2, 0, ss.FromRemoteBuffer1.Length, 0, ReceiveCallback, ss);

                }
                catch (Exception ex)
                {
                    if (ss.Parent.Listening) lock (ss.Parent.AcceptedSockets) ss.Parent.AcceptedSockets.Remove(ss);
                    ss.LastError = ex.ToString();
                    if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Receive Exception: " + ss.LastError);
                    if (ss.Parent.SocketConnectionLoss != null) ss.Parent.SocketConnectionLoss(ss, ex);
                    lock (ss.Parent.AcceptedSockets) ss.Parent.AcceptedSockets.Remove(ss);
                }
            }
        }

        /// <summary>
        /// Callback for BeginSend activated on socket thread
        /// </summary>
        /// <param name="ar">Async result object</param>
        private static void SendCallback(IAsyncResult ar)
        {
            // Get the socket state
            SocketState ss = (SocketState)ar.AsyncState;

            // Lock the queue
            lock (ss.ToRemoteQueue)
            {
                // End the send of the last buffer and see if we are complete with the message.  We just send the messages in the queue until they are all sent.
                //  The only problem is a message being sent might have to be resent if the connection is lost in the middle of its transmission (our FromRemote
                //  receive will detect it is an incomplete message then the socket will be forced closed - the client should send it again.
                try
                {
                    // End on last send and send next buffer from current message or the next message in the queue
                    if (ss.IsSendActive)
                    {
                        // IsSendActive is true whenever a BeginSend is outstanding, so EndSend is
                        // called only for a real send.
                        ss.Socket.EndSend(ar);
                        // Peek keeps the message at the head until it is fully sent; new Sends
                        // queue behind it.
                        MessageBase message = ss.ToRemoteQueue.Peek();

                        // We are done sending message, dequeue...
                        if (message.NetworkTransferComplete)
                        {
                            // Transferred counts bytes sent so far, logged below as "of
                            // Data.Length", and is cleared once the message is done.
                            message.Transferred = 0;
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Send Complete: (message: " + message.Type + ")");
                            ss.ToRemoteQueue.Dequeue();
                            // Clearing the flag makes the branch below start the next queued
                            // message with GetNetworkBuffer instead of continuing this one.
                            ss.IsSendActive = false;
                        }
                    }

                    // Send the next buffer from current message or start new message from the queue
                    if (ss.ToRemoteQueue.Count > 0)
                    {
                        MessageBase ms = ss.ToRemoteQueue.Peek();
                        int count;
                        // We are just starting new message (not first in queue)
                        if (ss.IsSendActive)
                        {
                            // The flag is still true here only when the head message is partly
                            // sent, so its next chunk follows.
                            ms.GetNextNetworkBuffer(out count, ss.ToRemoteBuffer);
                            ss.Socket.BeginSend(ss.ToRemoteBuffer, 0, count, 0, SendCallback, ss);
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Tx: " + count + " bytes, " + ms.Transferred + " of " + ms.Data.Length);
                        }
                        // We are just starting the first message in the queue (queued event waiting for queue - queue event synchronization)
                        else
                        {
                            // The head message has not started yet, so its first chunk is built
                            // from the beginning.
                            ms.GetNetworkBuffer(out count, ss.ToRemoteBuffer);
                            ss.Socket.BeginSend(ss.ToRemoteBuffer, 0, count, 0, SendCallback, ss);
                            if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Tx Start: " + count + " bytes");
                        }
                        // With the queue empty the flag stays false, so the next Send starts its
                        // own BeginSend.
                        ss.IsSendActive = true;
                    }
                }
                catch (Exception ex)
                {
                    if (ss.Parent.Listening) ss.Parent.AcceptedSockets.Remove(ss);
                    ss.LastError = ex.ToString();
                    System.Console.WriteLine("Winsock error: " + ss.LastError);
                    if (ss.Parent.Logger != null) ss.Parent.Logger.Write(ss.Parent.Name + " Send Exception: " + ss.LastError);
                    if (ss.Parent.SocketConnectionLoss != null) ss.Parent.SocketConnectionLoss(ss, ex);
                    ss.Parent.AcceptedSockets.Remove(ss);
                }
            }
        }

        #endregion
    }

    #endregion
    #region MessageSocketServer

    /// <summary>
    /// MessageSocketServer, a server built using the MessageSocket class
    /// </summary>
    public class MessageSocketServer : IDisposable
    {
        #region Public properties

        /// <summary>
        /// Name of this instance,
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Encoding for the messages, if null uses ascii, use Encoding.Unicode for Unicode to support more than 256 character set
        /// </summary>
        public Encoding Encoding { get; set; }
        /// <summary>
        /// Logger if any, null if none
        /// </summary>
        public LoggerBase Logger { get; set; }

        /// <summary>
        /// Connection loss event
        /// </summary>
        public event EventHandler<ErrorArgs> ConnectionLoss;
        /// <summary>
        /// Active message streams
        /// </summary>
        public List<MessageStream> MessageStreams { get; private set; }
        /// <summary>
        /// Server socket
        /// </summary>
        public SocketServer SocketServer { get; private set; }
        /// <summary>
        /// Message receive event handler
        /// </summary>
        public EventHandler<EventArgs> MessageReceivedHandler { get; set; }

        #endregion
        #region Variables

        // Disposable
        bool disposed = false;

        #endregion
        #region Constructor/Destructor

        /// <summary>
        /// Construct the message socket server
        /// </summary>
        /// <param name="name">A printable name for the error</param>
        /// <param name="messageReceivedHandler">Event handler when a message is received</param>
        /// <param name="encoding">Encoding to use, null to use ascii</param>
        /// <param name="logger">Logger if any, null if none</param>
        public MessageSocketServer(string name, EventHandler<EventArgs> messageReceivedHandler, Encoding encoding = null, LoggerBase logger = null)
        {
            // Initialize parameters
            Name = name;
            // The handler is read when each connection is accepted, so changing it later affects
            // only new streams.
            MessageReceivedHandler = messageReceivedHandler;
            // SocketServer received the constructor's encoding, so setting this property later
            // does not reach it.
            Encoding = encoding;
            Logger = logger;

            // Malloc
            MessageStreams = new List<MessageStream>();

            // Initialize
            SocketServer = new SocketServer("MessageSocketServer", encoding, logger);
            // Every accepted connection arrives through this event and becomes a MessageStream.
            SocketServer.ConnectionAccepted += new EventHandler<ConnectionArgs>(ConnectionAccepted);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~MessageSocketServer()
        {
            Dispose(false);
        }
        /// <summary>
        /// Cleanup
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Disposable cleanup
        /// </summary>
        /// <param name="disposing">True when called by Dispose, False when called by destructor</param>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (SocketServer != null) SocketServer.Dispose();
                    lock (MessageStreams) while (MessageStreams.Count > 0) OnClientConnectionLoss(MessageStreams[0].Stream, new ErrorArgs(this, "Shutdown", null));
                    // The loop above empties the list only if each call finds and removes the
                    // stream it was given; Clear makes sure nothing is left.
                    MessageStreams.Clear();
                }
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Close active listening or connection
        /// </summary>
        public void Close()
        {
            // This closes only the SocketServer; existing MessageStreams stay until their loss is
            // handled or Dispose runs.
            SocketServer.Close();
        }

        /// <summary>
        /// True if listening
        /// </summary>
        public bool Listening { get { return SocketServer != null && SocketServer.Listening; } }

        /// <summary>
        /// Start listening
        /// </summary>
        /// <param name="port">Listen port number</param>
        /// <param name="waitForCompletion">If true, wait for complete before returning (e.g., if thread has to wait on a signal from the thread to start listening</param>
        /// <param name="addressFamily">Listen address family</param>
        /// <param name="socketType">Listen socket type</param>
        /// <param name="protocolType">Listen protocol type</param>
        public bool Listen(int port, bool waitForCompletion = true, AddressFamily addressFamily = AddressFamily.InterNetwork, SocketType socketType = SocketType.Stream, ProtocolType protocolType = ProtocolType.Tcp)
        {
            return SocketServer.Listen(port, waitForCompletion, addressFamily, socketType, protocolType);
        }

        /// <summary>
        /// Close a message stream
        /// </summary>
        /// <param name="stream">Stream to close</param>
        public void CloseMessageStream(MessageStream stream)
        {
            // Closing goes through the same path as a lost connection, so ConnectionLoss fires for
            // it as well.
            OnClientConnectionLoss(stream, new ErrorArgs(this, "CloseMessageStream", null));
        }

        /// <summary>
        /// Connection accepted event - new message stream
        /// </summary>
        /// <param name="sender">Sender of accept</param>
        /// <param name="args">Event arguments</param>
        private void ConnectionAccepted(object sender, ConnectionArgs args)
        {
            // Every stream gets the same name, handler and logger; this server is passed as the
            // owner.
            MessageStream stream = new MessageStream("New Message Stream", MessageReceivedHandler, args.Stream, Logger, this);
            // The loss is taken when the stream has read everything that arrived.
            stream.ReadMessageError += OnClientConnectionLoss;
            MessageStreams.Add(stream);
        }

        /// <summary>
        /// Connection just lost event, remove message stream and set action needed flag
        /// </summary>
        /// <param name="sender">Stream sender</param>
        /// <param name="args">Event arguments</param>
        private void OnClientConnectionLoss(object sender, ErrorArgs args)
        {
            // A match is found either by the MessageStream itself or by its underlying client
            // stream, so callers can pass either one.
            lock (MessageStreams) foreach (MessageStream ms in MessageStreams)
                if (ms == (sender as MessageStream) || ms.Stream == (sender as PeekableSocketClientStream))
                {
                    // SocketServer is told first, then the list entry goes, then subscribers get
                    // the stream before it is disposed.
                    SocketServer.OnClientConnectionLoss(ms.Stream, args);
                    MessageStreams.Remove(ms);
                    if (ConnectionLoss != null) { ConnectionLoss(ms, args); }
                    ms.Dispose();
                    // The list was just changed, so the foreach must stop here; continuing would
                    // make the enumerator throw InvalidOperationException.
                    break;
                }
        }

        #endregion
    }

    #endregion
}
