/*
 * Checks card messages sent through Loopback's local socket pair: a card read, a card status, a
 * card load with its column layout and rows, and a card range each arrive with their fields
 * intact. A second test shows that a read's validity and status text follow its read type and a
 * boolean argument.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class CardTests
    {
        [Fact]
        public void CardReadsStatusLoadsAndRangesCrossTheWire()
        {
            // A fixed UTC time, so the received Time can be compared exactly with what was sent.
            DateTime time = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            Guid token = Guid.NewGuid();
            using (Loopback wire = new Loopback())
            {
                // ValidPin with the boolean argument false counts as a valid read; the second test
                // shows AccessGranted with true does not.
                CardReadMessage read = wire.Send<CardReadMessage>(new CardReadMessage(time, 3, CardReadType.ValidPin, 1234, 12, 26, "Ann Lee", false, token));
                Assert.True(read.IsValidRead);
                Assert.Equal("Valid PIN", read.StatusText);
                // Unsigned and byte values carry suffixes and casts because Assert.Equal on object
                // arrays compares boxed values, where 3 as int does not equal 3u.
                Assert.Equal(new object[] { time, 3u, 1234ul, 12ul, (byte)26, "Ann Lee", token }, new object[] { read.Time, read.ReaderID, read.CardNumber, read.SiteCode, read.Format, read.CardholderName, read.TokenID });

                CardStatusMessage status = wire.Send<CardStatusMessage>(new CardStatusMessage(time, 1234, 12, 26, 3, new byte[] { 9 }));
                Assert.Equal(new object[] { time, 1234ul, 3u }, new object[] { status.Time, status.CardNumber, status.ReaderID });
                Assert.Equal(new byte[] { 9 }, status.Extra);

                List<ColumnInfo> columns = new List<ColumnInfo> { new ColumnInfo("CardNumber", FieldType.Int64), new ColumnInfo("Name", FieldType.String) };
                // Each CardData holds one value per column, matching CardNumber as Int64 and Name
                // as String, beside its list of access entries.
                CardLoadMessage load = wire.Send<CardLoadMessage>(new CardLoadMessage(8, columns, new List<CardData> { new CardData(new object[] { 1234L, "Ann" }, new uint[] { 1, 5 }) }, true));
                Assert.Equal(8u, load.Target);
                Assert.Equal(new object[] { 1234L, "Ann" }, load.Cards[0].Values);
                Assert.Equal(new uint[] { 1, 5 }, load.Cards[0].AccessEntries);
                Assert.True(load.AllCards);

                // Starting number 5000 and quantity 25 come back as long and int, as the object
                // array below checks.
                AddCardRangeMessage range = wire.Send<AddCardRangeMessage>(new AddCardRangeMessage(Guid.Empty, 5000, 25, true, token, token));
                Assert.Equal(new object[] { 5000L, 25, true, token }, new object[] { range.StartingCardNumber, range.QuantityToAdd, range.UseTemplate, range.TokenTemplateID });
            }
        }

        [Fact]
        public void ReadValidityFollowsTypeAndDatabase()
        {
            DateTime time = DateTime.UtcNow;
            Assert.False(new CardReadMessage(time, 1, CardReadType.AccessGranted, 1, 1, 26, "", true).IsValidRead);
            Assert.False(new CardReadMessage(time, 1, CardReadType.CardExpired, 1, 1, 26, "").IsValidRead);
            // A read type cast from a raw number gets the status text "Unknown".
            Assert.Equal("Unknown", new CardReadMessage(time, 1, (CardReadType)0x40, 1, 1, 26, "").StatusText);
            // Copying a status made without extra bytes leaves Extra null rather than an empty
            // array.
            Assert.Null(new CardStatusMessage(new CardStatusMessage(time, 1, 1, 26, 1)).Extra);
        }
    }
}
