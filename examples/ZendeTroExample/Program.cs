/*
 * Sends one message of each of several kinds from a client stream to a server listening on
 * loopback, and prints what the server side decodes. The server callback pulls the decoded message
 * from the MessageStream that raised it and adds it to a BlockingCollection. The main thread sends
 * one message at a time and blocks on that collection for each arrival before sending the next. A
 * database response also prints its rows. Exit code 1 means the port could not be opened or a
 * message did not arrive.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;

namespace CaldaVan.ZendeTroExample
{
    /// <summary>
    /// Listens with a MessageSocketServer on this machine, connects a client MessageStream to it
    /// over 127.0.0.1, sends a few messages and prints each one as the server side decodes it.
    /// Usage: ZendeTroExample.exe [port]  (a free port is picked when none is given)
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            // An argument that is not a number makes int.Parse throw. With no argument, FreePort
            // supplies a port.
            int port = args.Length > 0 ? int.Parse(args[0]) : FreePort();
            BlockingCollection<MessageBase> arrived = new BlockingCollection<MessageBase>();
            // BlockingCollection allows Add and TryTake from different threads. This lets the
            // callback hand each decoded message to Main, which waits on it.
            using (MessageSocketServer server = new MessageSocketServer("Engine", (s, e) => arrived.Add(((MessageStream)s).GetMessage())))
            using (PeekableSocketClientStream client = new PeekableSocketClientStream("Client"))
            {
                if (!server.Listen(port) || !client.Connect("127.0.0.1", port))
                {
                    Console.WriteLine("Cannot open port {0} on this machine.", port);
                    return 1;
                }
                Console.WriteLine("Engine listening on port {0}; client connected from 127.0.0.1.", port);

                Guid session = Guid.NewGuid();
                // These column types describe the response rows. The second row holds null for
                // Credit, which prints as "(none)".
                ColumnInfo[] columns = { new ColumnInfo("Name", typeof(string)), new ColumnInfo("Credit", typeof(decimal)) };
                MessageBase[] messages =
                {
                    new CallStationMessage(session, 2, CallStationMessage.CallStationAction.Select),
                    new CardReadMessage(DateTime.UtcNow, 3, CardReadType.ValidRead, 1234, 12, 26, "Ann Lee"),
                    new DBLoadResponseMessage(session, 1, "Cards", columns, new[] { new object[] { "Ann Lee", 12.5m }, new object[] { "Bob Ray", null } }),
                    new RTUListMessage(session, 4, new List<RTUEntry> { new RTUEntry { ClassName = "Access", Vendors = new List<string> { "Acme" }, Devices = new List<List<string>> { new List<string> { "A-100" } } } }),
                    new MessageBase(30999, new byte[] { 1, 2, 3 })
                };

                using (MessageStream sender = new MessageStream("Client", null, client, null, null))
                {
                    foreach (MessageBase message in messages)
                    {
                        sender.SendMessage(message);
                        MessageBase received;
                        // Waits up to 10000 ms. Because only one message is in flight at a time,
                        // each arrival answers the message just sent.
                        if (!arrived.TryTake(out received, 10000))
                        {
                            Console.WriteLine("Nothing arrived for {0}.", message);
                            return 1;
                        }
                        Console.WriteLine("{0,-22} {1}", received.GetType().Name, received);
                        DBLoadResponseMessage response = received as DBLoadResponseMessage;
                        if (response != null)
                            foreach (object[] row in response.Rows)
                                Console.WriteLine("{0,-22}   {1} / credit {2}", "", row[0], row[1] ?? "(none)");
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Port 0 makes the OS assign a free loopback port. The listener is stopped at once so the
        /// server can bind that port.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
