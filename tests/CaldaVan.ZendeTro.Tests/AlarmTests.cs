/*
 * Sends alarm messages through a loopback and checks what arrives. A queue of alarms and an
 * acknowledgement keep their fields, and alarms sort by priority and then by time. Update copies
 * an alarm's fields, and card text is split into its parts and formatted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class AlarmTests
    {
        private static AlarmData Alarm(uint id, ushort priority, int minutesAgo)
        {
            DateTime time = DateTime.UtcNow.AddMinutes(-minutesAgo);
            // Card text is a read description followed by C, S and F fields in parentheses, which
            // ParseCard splits apart.
            return new AlarmData { AlarmID = id, Priority = priority, OriginalTime = time, Time = time, Card = "Front door (C:1234 S:0 F:26)" };
        }

        [Fact]
        public void AlarmQueueArrivesAndSortsByPriorityThenNewest()
        {
            using (Loopback wire = new Loopback())
            {
                LoadAlarmQueueMessage queue = wire.Send<LoadAlarmQueueMessage>(new LoadAlarmQueueMessage(new List<AlarmData> { Alarm(1, 2, 5), Alarm(2, 1, 30), Alarm(3, 2, 1) }));
                List<AlarmData> alarms = queue.AlarmList;
                alarms.Sort();
                // Priority 1 sorts first. Among priority 2, the alarm from 1 minute ago precedes
                // the one from 5 minutes ago.
                Assert.Equal(new uint[] { 2, 3, 1 }, alarms.Select(a => a.AlarmID));
                // The > operator holds for the newer alarm even though Sort placed it earlier.
                Assert.True(alarms[1] > alarms[2]);

                AlarmQueueMessage ack = wire.Send<AlarmQueueMessage>(new AlarmQueueMessage(Guid.Empty, 3, true, false, "guard", "desk", "checked"));
                Assert.Equal(new object[] { 3u, true, false, "guard", "desk", "checked" }, new object[] { ack.AlarmID, ack.Ack, ack.Clear, ack.AckedBy, ack.Computer, ack.Comments });

                AlarmData shown = new AlarmData { MessageType = 1019 };
                shown.Update(alarms[0]);
                // Update takes the id and priority from the source but leaves the MessageType set
                // beforehand.
                Assert.Equal(new object[] { 2u, (ushort)1, (short)1019 }, new object[] { shown.AlarmID, shown.Priority, shown.MessageType });
            }
        }

        [Fact]
        public void CardTextIsParsedAndFormatted()
        {
            AlarmData alarm = Alarm(1, 1, 0);
            alarm.ParseCard(out string readInfo, out long card, out long site, out short format);
            Assert.Equal(new object[] { "Front door", 1234L, 0L, (short)26 }, new object[] { readInfo, card, site, format });
            // Here the formatted card keeps only the description and the card number.
            Assert.Equal("Front door (1234)", alarm.FormattedCard);

            alarm.Card = "Lobby (C:77 S:12 F:37)";
            // With this card's site and format, the formatted text is the raw card text.
            Assert.Equal(alarm.Card, alarm.FormattedCard);
            // The overload without readInfo gives the same three numbers.
            alarm.ParseCard(out card, out site, out format);
            Assert.Equal(new object[] { 77L, 12L, (short)37 }, new object[] { card, site, format });
        }
    }
}
