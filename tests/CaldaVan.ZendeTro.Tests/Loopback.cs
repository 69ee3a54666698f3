using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using CaldaVan.CommonUtil;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    /// <summary>
    /// A MessageSocketServer on this machine and a client MessageStream connected to it over
    /// 127.0.0.1, as engine and client talk; what the server reads is queued for the test.
    /// </summary>
    internal sealed class Loopback : IDisposable
    {
        private readonly MessageSocketServer server;
        private readonly PeekableSocketClientStream client;
        private readonly MessageStream sender;
        private readonly BlockingCollection<MessageBase> received = new BlockingCollection<MessageBase>();

        public Loopback()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            server = new MessageSocketServer("Engine", (s, e) => received.Add(((MessageStream)s).GetMessage()));
            Assert.True(server.Listen(port));
            client = new PeekableSocketClientStream("Client");
            Assert.True(client.Connect("127.0.0.1", port));
            sender = new MessageStream("Client", null, client, null, this);
        }

        /// <summary>Sends the message and returns what the other end made of it.</summary>
        public MessageBase Send(MessageBase message)
        {
            sender.SendMessage(message);
            MessageBase arrived;
            Assert.True(received.TryTake(out arrived, 10000), "nothing arrived");
            return arrived;
        }

        public T Send<T>(MessageBase message) where T : MessageBase
        {
            return Assert.IsType<T>(Send(message));
        }

        public void Dispose()
        {
            sender.Dispose();
            client.Dispose();
            server.Dispose();
        }
    }
}
