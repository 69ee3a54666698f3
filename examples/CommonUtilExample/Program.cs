/*
 * Runs a loopback round trip between two MessageSockets. A throwaway listener finds a free port,
 * the server opens on it, the client connects and queues two messages. Main drains the server's
 * receive queue through Receive until both have arrived, answering only the connect message, then
 * waits on the client's queue for that answer. A failed Open or a receive that times out ends the
 * run with exit code 1.
 */
using System;
using System.Net;
using System.Net.Sockets;
using CaldaVan.CommonUtil;

namespace CaldaVan.CommonUtilExample
{
    /// <summary>
    /// A listening MessageSocket and a client MessageSocket on this machine (127.0.0.1): the client
    /// sends a ConnectMessage and a 1000-byte message, the server answers with a
    /// ConnectStatusMessage. Both sockets log to the console through one LoggerBase.
    /// </summary>
    internal class Program
    {
        private static int Main()
        {
            LoggerBase log = new LoggerBase((s, e) => Console.WriteLine(e.Message), null, true);
            log.DebugWrite = false;

            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // the server can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (MessageSocket server = new MessageSocket("Server", log))
            using (MessageSocket client = new MessageSocket("Client", log))
            {
                // The server side is given a null host and the client the loopback address. If
                // either Open fails, Main returns 1 before anything is sent.
                if (!server.Open(null, port, SocketType.Stream, ProtocolType.Tcp) ||
                    !client.Open("127.0.0.1", port, SocketType.Stream, ProtocolType.Tcp))
                    return 1;

                client.Send(new ConnectMessage("CommonUtilExample"));
                client.Send(new MessageBase(3000, new byte[1000]));

                // Exactly two messages are taken from the server. Anything arriving after that is
                // left in the queue.
                for (int received = 0; received < 2; received++)
                {
                    MessageFrom from = Receive(server);
                    if (from == null) return 1;
                    log.Write("Server got: {0} ({1} bytes)", from.Message, from.Message.DataLen);
                    // Only the connect message is answered, on the socket state it came from, so
                    // the client has one reply to wait for.
                    if (from.Message is ConnectMessage)
                        server.Send(from.SocketState, new ConnectStatusMessage(ConnectionStatus.Success));
                }

                MessageFrom reply = Receive(client);
                if (reply == null) return 1;
                log.Write("Client got: {0}", reply.Message);
            }
            return 0;
        }

        /// <summary>
        /// Checks the queue and dequeues under the queue's lock, so the check and the removal
        /// happen as one step. Between tries it waits up to 200 ms on FromRemoteEvent, so 50 tries
        /// give about 10 seconds before null is returned.
        /// </summary>
        private static MessageFrom Receive(MessageSocket socket)
        {
            for (int tries = 0; tries < 50; tries++)
            {
                lock (socket.FromRemoteQueue)
                    if (socket.FromRemoteQueue.Count > 0) return socket.FromRemoteQueue.Dequeue();
                socket.FromRemoteEvent.WaitOne(200);
            }
            return null;
        }
    }
}
