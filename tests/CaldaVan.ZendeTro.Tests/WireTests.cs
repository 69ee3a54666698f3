/*
 * Checks the message transport through Loopback. Messages of different shapes (plain fields,
 * lists, nested data, large streams) arrive as their own classes, and streams taken from received
 * messages can be sent again. Payloads that cannot be read, and type numbers with no class, arrive
 * as plain MessageBase with their bytes. Stream lengths are kept, and the number of registered
 * message classes from the assembly of ISMessageBase is pinned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVan.CommonUtil;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class WireTests
    {
        [Fact]
        public void MessagesOfEachShapeArriveAsTheirOwnClass()
        {
            using (Loopback wire = new Loopback())
            {
                Guid session = Guid.NewGuid();
                CallStationMessage call = wire.Send<CallStationMessage>(new CallStationMessage(session, 7, CallStationMessage.CallStationAction.AckCallIn));
                Assert.Equal(session, call.SessionID);
                Assert.Equal(7u, call.CallStationID);
                Assert.Equal(CallStationMessage.CallStationAction.AckCallIn, call.Action);

                // The action list keeps its values and their order.
                AuthenticateMessage auth = wire.Send<AuthenticateMessage>(new AuthenticateMessage(session, 3, new List<uint> { 10, 20, 30 }));
                Assert.Equal(new uint[] { 10, 20, 30 }, auth.Actions);

                AlarmData alarm = new AlarmData { AlarmID = 5, OriginalTime = DateTime.UtcNow, Description = "Door forced" };
                AlarmMessage nested = wire.Send<AlarmMessage>(new AlarmMessage(alarm));
                Assert.Equal("Door forced", nested.AlarmData.Description);
                // OriginalTime is left unset here, and the received time is file time zero rather
                // than DateTime.MinValue.
                AlarmMessage unsetTime = wire.Send<AlarmMessage>(new AlarmMessage(new AlarmData { AlarmID = 9 }));
                Assert.Equal(DateTime.FromFileTimeUtc(0), unsetTime.AlarmData.OriginalTime);

                // Ten 512-byte chunks, each behind its own 14-byte header.
                byte[] file = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
                // 5000 bytes fill nine chunks of 512, which is 4608 bytes, and leave 392 bytes for
                // the tenth.
                GetFileMessage big = wire.Send<GetFileMessage>(new GetFileMessage(session, 12, new MemoryStream(file)));
                Assert.Equal(file, big.Contents.ToArray());

                // No class comes back for type 30999; the message arrives as MessageBase with its
                // three bytes unchanged.
                MessageBase unknown = wire.Send(new MessageBase(30999, new byte[] { 1, 2, 3 }));
                Assert.Equal(typeof(MessageBase), unknown.GetType());
                Assert.Equal(new byte[] { 1, 2, 3 }, unknown.Data);

                // Adding or removing a registered message class in that assembly changes this
                // count of 97 and fails the test.
                Assert.Equal(97, MessageStream.MessageDictionary.Dictionary.Values.Count(t => t.Assembly == typeof(ISMessageBase).Assembly));
            }
        }

        [Fact]
        public void ReceivedStreamsAreSentOn()
        {
            using (Loopback wire = new Loopback())
            {
                Guid session = Guid.NewGuid();
                NodeChangedMessage changed = wire.Send<NodeChangedMessage>(new NodeChangedMessage(7, "ISArea", new MemoryStream(new byte[] { 1, 2, 3 }), session));
                // The stream of the received message is passed straight into a new message, so a
                // stream read off the wire must still give all its bytes when sent on.
                NodeChangedMessage forwarded = wire.Send<NodeChangedMessage>(new NodeChangedMessage(changed.NodeID, changed.NodeType, changed.Stream, session));
                Assert.Equal(new byte[] { 1, 2, 3 }, forwarded.Stream.ToArray());

                SaveChangesMessage saved = wire.Send<SaveChangesMessage>(new SaveChangesMessage(session, 7, "ISArea", new MemoryStream(new byte[] { 4, 5 })));
                SaveChangesMessage resaved = wire.Send<SaveChangesMessage>(new SaveChangesMessage(session, 7, "ISArea", saved.Stream));
                Assert.Equal(new byte[] { 4, 5 }, resaved.Stream.ToArray());
            }
        }

        [Fact]
        public void UnreadablePayloadArrivesAsPlainMessage()
        {
            using (Loopback wire = new Loopback())
            {
                // CallStationMessage's own type number with a two-byte payload it cannot read
                // arrives as MessageBase, rather than failing the receive.
                MessageBase arrived = wire.Send(new MessageBase(CallStationMessage.MessageType, new byte[] { 1, 2 }));
                Assert.Equal(typeof(MessageBase), arrived.GetType());
            }
        }

        [Fact]
        public void RedundancyStatusCarriesOnlyTheWrittenBytes()
        {
            // Streams of 1 to 6 bytes, each left positioned at its end after the write.
            MemoryStream[] streams = Enumerable.Range(1, 6).Select(i => { MemoryStream s = new MemoryStream(); s.Write(new byte[i], 0, i); return s; }).ToArray();
            using (Loopback wire = new Loopback())
            {
                RedundancyConstructStatusMessage status = wire.Send<RedundancyConstructStatusMessage>(
                    new RedundancyConstructStatusMessage(streams[0], streams[1], streams[2], streams[3], streams[4], streams[5]));
                // Each stream arrives with the length that was written, 1 to 6, in the order of
                // the constructor arguments.
                Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6 }, new[] { status.SessionStream, status.TimerStream, status.DoorConstructStream,
                    status.AlarmZoneStream, status.CallStationStream, status.CustomScriptStream }.Select(s => s.Length));
            }
        }
    }
}
