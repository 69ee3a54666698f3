/*
 * Tests the CommonUtil messaging classes over real loopback TCP connections. Each test opens its
 * own ports, sends through one side and checks what the other side receives, including how
 * disconnects are reported. Receiving runs on other threads, so the tests never block
 * indefinitely: they poll with WaitFor, take from BlockingCollections with timeouts, or use Take,
 * which dequeues from a MessageSocket's FromRemoteQueue. MessageDictionary is tested without a
 * network, using dynamically emitted message assemblies.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using CaldaVan.CommonUtil;
using Xunit;

namespace CaldaVan.CommonUtil.Tests
{
    public class MessagingTests
    {
        /// <summary>
        /// Binding to port 0 makes the system choose an unused loopback port. The port is read back
        /// and the listener stopped, so the caller can bind that port itself.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Checks the condition, then sleeps 50 ms, until the condition holds or the budget is used
        /// up. The default 10000 gives at most 200 checks. Only sleep time is counted, so a slow
        /// condition makes the real wait longer. A budget of 0 returns false without ever checking.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            for (int waited = 0; waited < milliseconds; waited += 50)
            {
                if (condition()) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// Dequeues at most one message per poll. The lock on the queue makes the count check and
        /// the dequeue one step. If nothing arrives within WaitFor's default budget, the assertion
        /// fails with "nothing arrived".
        /// </summary>
        private static MessageFrom Take(MessageSocket socket)
        {
            MessageFrom from = null;
            Assert.True(WaitFor(() =>
            {
                lock (socket.FromRemoteQueue)
                    if (socket.FromRemoteQueue.Count > 0) from = socket.FromRemoteQueue.Dequeue();
                return from != null;
            }), "nothing arrived");
            return from;
        }

        /// <summary>
        /// One listening MessageSocket and two clients. The ManualResetEvents record that each
        /// client's SocketConnectionLoss callback ran.
        /// </summary>
        [Fact]
        public void MessageSocketCarriesLongMessagesBothWaysAndReportsLoss()
        {
            int port = FreePort();
            var server = new MessageSocket("Server", null);
            var client = new MessageSocket("Client", null);
            var other = new MessageSocket("Other", null);
            var lost = new[] { new ManualResetEvent(false), new ManualResetEvent(false) };
            client.SocketConnectionLoss = (state, e) => lost[0].Set();
            other.SocketConnectionLoss = (state, e) => lost[1].Set();
            try
            {
                // A datagram socket type paired with the TCP protocol is refused: Open returns
                // false rather than throwing.
                Assert.False(new MessageSocket("Unsupported", null).Open(null, port, SocketType.Dgram, ProtocolType.Tcp));
                // A null host makes the socket listen on the port; with a host it connects to that
                // address instead.
                Assert.True(server.Open(null, port, SocketType.Stream, ProtocolType.Tcp));
                Assert.True(client.Open("127.0.0.1", port, SocketType.Stream, ProtocolType.Tcp));
                Assert.True(other.Open("127.0.0.1", port, SocketType.Stream, ProtocolType.Tcp));
                Assert.True(client.Connected);

                // 1300 bytes: three chunks, each behind its own header.
                byte[] data = Enumerable.Range(0, 1300).Select(i => (byte)(i * 7)).ToArray();
                client.Send(new MessageBase(3001, data));
                client.Send(new ConnectMessage("second"));
                // Messages arrive in the order sent: the long message comes out whole first, then
                // the ConnectMessage.
                MessageFrom first = Take(server);
                Assert.Equal((short)3001, first.Message.Type);
                Assert.Equal(data, first.Message.Data);
                // The second message is decoded to its ConnectMessage class, so its ClientName
                // survives the trip.
                Assert.Equal("second", Assert.IsType<ConnectMessage>(Take(server).Message).ClientName);

                // Each client gets each message once, the long one too; then Close tells both.
                Assert.True(WaitFor(() => server.AcceptedSockets.Count == 2));
                server.SendAll(new ConnectStatusMessage(ConnectionStatus.Success), (byte)MessageId.Type0);
                server.SendAll(new MessageBase(3001, data), (byte)MessageId.Type0);
                foreach (MessageSocket to in new[] { client, other })
                {
                    Assert.Equal(ConnectionStatus.Success, Assert.IsType<ConnectStatusMessage>(Take(to).Message).Status);
                    Assert.Equal(data, Take(to).Message.Data);
                }
                // Closing the server must fire both clients' loss callbacks; each event is given
                // 10 s.
                server.Close();
                Assert.True(lost.All(l => l.WaitOne(10000)), "connection loss not reported");
            }
            finally
            {
                // Disposed in finally so the sockets are released even when an assertion fails.
                client.Dispose();
                other.Dispose();
                server.Dispose();
            }
        }

        [Fact]
        public void MessageStreamServerAndClientExchangeMessages()
        {
            int port = FreePort();
            var atServer = new BlockingCollection<MessageBase>();
            var atClient = new BlockingCollection<MessageBase>();
            var lost = new BlockingCollection<object>();
            // The server's callback pulls the decoded message from the MessageStream that raised
            // it. ConnectionLoss records which object was lost.
            using (var server = new MessageSocketServer("Server", (s, e) => atServer.Add(((MessageStream)s).GetMessage())))
            using (var client = new PeekableSocketClientStream("Client"))
            {
                server.ConnectionLoss += (s, e) => lost.Add(s);
                Assert.True(server.Listen(port));
                // A 64-character label is refused by the resolver without asking a name server.
                Assert.False(client.Connect(new string('x', 64) + ".invalid", port));
                // A failed Connect returns false and keeps the error in ConnectError.
                Assert.NotNull(client.ConnectError);

                // A client that writes and leaves at once: all it wrote arrives before its loss
                // is reported, once, and its stream is dropped.
                byte[] data = Enumerable.Range(0, 2000).Select(i => (byte)i).ToArray();
                MessageBase arrived = null;
                MessageStream stream;
                object gone;
                // Repeated 20 times to exercise the race between the last writes and the close.
                // Each round sends ten 2000-byte messages and then disposes the client at once.
                for (int round = 0; round < 20; round++)
                {
                    var leaving = new PeekableSocketClientStream("Leaving");
                    Assert.True(leaving.Connect("localhost", port));
                    // The stream gets no receive callback because this side only sends.
                    stream = new MessageStream("Leaving", null, leaving, null, this);
                    for (int i = 0; i < 10; i++) stream.SendMessage(new MessageBase(3002, data));
                    leaving.Dispose();
                    Assert.True(lost.TryTake(out gone, 10000));
                    Assert.IsType<MessageStream>(gone);
                    // All ten messages must already be queued when the loss is reported, so
                    // delivery comes before the loss notice.
                    Assert.Equal(10, atServer.Count);
                    for (int i = 0; i < 10; i++)
                    {
                        MessageBase previous = arrived;
                        arrived = atServer.Take();
                        Assert.Equal((short)3002, arrived.Type);
                        Assert.Equal(data, arrived.Data);
                        // Each arrival must be a new object, not the previous message reused.
                        Assert.NotSame(previous, arrived);
                    }
                    // After its loss, the dropped client's stream is removed from MessageStreams.
                    Assert.Empty(server.MessageStreams);
                }
                // Across all 20 rounds, no client's loss may be reported a second time.
                Assert.False(lost.TryTake(out gone, 500), "a loss reported twice");

                // A client that connects again after a loss reads the new connection's data.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                using (var again = new PeekableSocketClientStream("Again"))
                {
                    int listenerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                    Assert.True(again.Connect("127.0.0.1", listenerPort));
                    // The peer accepts and closes at once, so the client sees its connection drop.
                    listener.AcceptSocket().Close();
                    Assert.True(WaitFor(() => !again.Connected));
                    Assert.True(again.Connect("127.0.0.1", listenerPort));
                    using (Socket peer = listener.AcceptSocket())
                    {
                        // The read starts first and waits 200 ms. This proves a read blocked on
                        // the reconnected client is answered by the new connection's bytes.
                        var read = System.Threading.Tasks.Task.Run(() => again.Read(new byte[3], 0, 3));
                        Thread.Sleep(200);
                        peer.Send(new byte[] { 1, 2, 3 });
                        Assert.Equal(3, read.Result);
                    }
                }
                listener.Stop();

                // The client sees the server's Dispose, and still reads all written just before it.
                Assert.True(client.Connect("127.0.0.1", port));
                // The server creates a MessageStream for the client; the test waits for it before
                // sending.
                Assert.True(WaitFor(() => server.MessageStreams.Count == 1));
                for (int i = 0; i < 10; i++) server.MessageStreams[0].SendMessage(new MessageBase(3004, data));
                server.MessageStreams[0].SendMessage(new HeartbeatMessage());
                server.Dispose();
                Assert.True(WaitFor(() => !client.Connected));
                // The MessageStream is wrapped around the client only after the disconnect.
                // Everything written before the server's Dispose must still arrive in order: ten
                // data messages, then the heartbeat.
                stream = new MessageStream("Client", (s, e) => atClient.Add(((MessageStream)s).GetMessage()), client, null, this);
                for (int i = 0; i < 10; i++)
                {
                    Assert.True(atClient.TryTake(out arrived, 10000));
                    Assert.Equal(data, arrived.Data);
                }
                Assert.True(atClient.TryTake(out arrived, 10000));
                Assert.IsType<HeartbeatMessage>(arrived);
                stream.Dispose();
            }
        }

        /// <summary>
        /// A null host makes a listener named "Listener"; any other host makes a client. The
        /// logger's handler drops all output.
        /// </summary>
        private class Handler : RequestHandler
        {
            public readonly BlockingCollection<MessageBase> Received = new BlockingCollection<MessageBase>();

            public Handler(string host, ushort port)
                : base(null, host == null ? "Listener" : "Client", host, port, new LoggerBase((s, e) => { }), false)
            {
            }

            public override void ProcessMessage(SocketState socketState, MessageBase message)
            {
                // Base handling runs first, so the recorded message has already been acted on.
                base.ProcessMessage(socketState, message);
                Received.Add(message);
            }
        }

        [Fact]
        public void RequestHandlerClientIsAnsweredWithConnectStatus()
        {
            ushort port = (ushort)FreePort();
            using (var listener = new Handler(null, port))
            using (var client = new Handler("127.0.0.1", port))
            {
                // The reconnect timer (3 s) opens both sockets; the client then sends its ConnectMessage.
                MessageBase message;
                Assert.True(listener.Received.TryTake(out message, 15000));
                // The client's ConnectMessage carries this machine's host name.
                Assert.Equal(Dns.GetHostName(), Assert.IsType<ConnectMessage>(message).ClientName);
                Assert.True(client.Received.TryTake(out message, 15000));
                // The listener answers with Success, which the client records.
                Assert.Equal(ConnectionStatus.Success, Assert.IsType<ConnectStatusMessage>(message).Status);
                Assert.True(listener.Connected);
                Assert.True(client.Connected);
            }
        }

        [Fact]
        public void MessageDictionaryMapsCodesToClasses()
        {
            var dictionary = new MessageDictionary();
            Assert.Equal(typeof(ConnectMessage), dictionary.Dictionary[ConnectMessage.MessageType]);
            // A raw MessageBase with a known code is turned into its class. The first data byte
            // becomes the status, here Rejected.
            var status = dictionary.GetMessageOfType(new MessageBase(ConnectStatusMessage.MessageType, new byte[] { (byte)ConnectionStatus.Rejected }));
            Assert.Equal(ConnectionStatus.Rejected, Assert.IsType<ConnectStatusMessage>(status).Status);
            var unknown = new MessageBase(3006, new byte[0]);
            // An unknown code comes back as the same object, not a copy or null.
            Assert.Same(unknown, dictionary.GetMessageOfType(unknown));
        }

        /// <summary>
        /// An assembly of [Message] classes whose MessageType fields hold the given codes (null: no field).
        /// </summary>
        private static Assembly MessageAssembly(params short?[] codes)
        {
            // The Guid makes each call define a new, distinctly named assembly.
            var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Messages" + Guid.NewGuid().ToString("N")), AssemblyBuilderAccess.Run);
            var module = assembly.DefineDynamicModule("Messages");
            for (int i = 0; i < codes.Length; i++)
            {
                var type = module.DefineType("Message" + i, TypeAttributes.Public, typeof(MessageBase));
                // Each type derives from MessageBase and carries [Message], applied through its
                // parameterless constructor.
                type.SetCustomAttribute(new CustomAttributeBuilder(typeof(MessageAttribute).GetConstructor(Type.EmptyTypes), new object[0]));
                if (codes[i].HasValue)
                    type.DefineField("MessageType", typeof(short), FieldAttributes.Public | FieldAttributes.Static | FieldAttributes.Literal).SetConstant(codes[i].Value);
                // CreateType finishes the type so reflection over the assembly can see it.
                type.CreateType();
            }
            return assembly;
        }

        [Fact]
        public void MessageDictionaryRejectsDuplicateAndMissingCodes()
        {
            var dictionary = new MessageDictionary();
            // Two classes sharing code 3100 are rejected.
            Assert.Throws<DuplicateMessageTypeException>(() => dictionary.BuildFromAssembly(MessageAssembly(3100, 3100)));
            // An explicit array is needed here, because a bare null argument would bind as the
            // params array itself.
            Assert.Throws<NoMessageTypeException>(() => dictionary.BuildFromAssembly(MessageAssembly(new short?[] { null })));
        }

        [Fact]
        public void SimpleSocketSendsAndReceivesStrings()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The accept is started before the socket connects, so it is pending when the
                // connection arrives.
                var echo = listener.AcceptTcpClientAsync();
                using (var socket = new SimpleSocket("Simple"))
                {
                    Assert.True(socket.Open("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
                    Assert.True(socket.SendString("ping"));
                    using (TcpClient peer = echo.Result)
                    {
                        byte[] buffer = new byte[4];
                        Assert.Equal(4, peer.GetStream().Read(buffer, 0, 4));
                        // Reading exactly four ASCII bytes shows that SendString writes the text
                        // with no framing around it.
                        Assert.Equal("ping", Encoding.ASCII.GetString(buffer));
                        peer.GetStream().Write(Encoding.ASCII.GetBytes("pong"), 0, 4);
                        // ReceiveString returns the peer's raw bytes as text, waiting up to the
                        // given timeout.
                        Assert.Equal("pong", socket.ReceiveString(10000));
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
