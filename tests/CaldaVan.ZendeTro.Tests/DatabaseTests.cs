/*
 * Checks the database messages as they cross Loopback: load requests and responses, raw SQL
 * queries with typed parameters, a transaction nesting add, update and delete messages, error
 * reports turned into exceptions, and table and column schema changes. It also pins how missing
 * values turn into per-type defaults, and that a value whose type differs from its column is sent
 * as it is.
 */
using System;
using System.Linq;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void DatabaseRequestsAndAnswersCrossTheWire()
        {
            Guid session = Guid.NewGuid();
            ColumnInfo code = new ColumnInfo("Code", FieldType.Int32);
            using (Loopback wire = new Loopback())
            {
                // Arguments in order: session, database ID 4, query ID, schema, table, columns to
                // return, the columns the values belong to, the values, the match operation, then
                // window offset 10 and limit 20.
                DBLoadRequestMessage load = wire.Send<DBLoadRequestMessage>(new DBLoadRequestMessage(session, 4, "q1", "dbo", "Cards",
                    new[] { "Name", "Code" }, new[] { code }, new object[] { 42 }, DbOperation.AnyLike, 10, 20));
                Assert.Equal(new[] { "Name", "Code" }, load.ReturnColumns);
                Assert.Equal(new object[] { 42 }, load.Values);
                Assert.Equal(DbOperation.AnyLike, load.Operation);
                Assert.Equal(new uint[] { 10, 20 }, new[] { load.WindowOffset, load.WindowLimit });

                ColumnInfo[] columns = { new ColumnInfo("Name", FieldType.String), new ColumnInfo("Credit", FieldType.Decimal), new ColumnInfo("Grace", FieldType.TimeSpan), new ColumnInfo("Photo", FieldType.Binary) };
                // The second row covers empty cells in the decimal, TimeSpan and binary columns,
                // both as null and as DBNull.
                object[][] rows = { new object[] { "Ann", 12.5m, TimeSpan.FromMinutes(90), new byte[] { 1, 2 } }, new object[] { "Bob", null, DBNull.Value, null } };
                DBLoadResponseMessage response = wire.Send<DBLoadResponseMessage>(new DBLoadResponseMessage(session, 4, "q1", "dbo", "Cards", columns, rows));
                // The decimal, TimeSpan and byte array of the first row must arrive equal to what
                // was sent.
                Assert.Equal(rows[0], response.Rows[0]);
                // Row 1's Credit was null, so GetValue returns the Decimal default, 0m.
                Assert.Equal(0m, response.GetValue("Credit", FieldType.Decimal, 1));

                DBSQLQueryMessage query = wire.Send<DBSQLQueryMessage>(new DBSQLQueryMessage(session, 4, "q2", "SELECT * FROM Cards WHERE Code = @code", new[] { code }, new object[] { 7 }));
                Assert.Equal("SELECT * FROM Cards WHERE Code = @code", query.QueryText);
                Assert.Equal(FieldType.Int32, query.Parameters[0].FieldType);
                Assert.Equal(new object[] { 7 }, query.Values);

                DatabaseMessageBase[] changes = {
                    new DBAddRowMessage(session, 9, "Cards", new[] { code }, new object[] { 1 }),
                    new DBUpdateRowMessage(session, 9, "Cards", new[] { code }, new object[] { 2 }),
                    new DBDeleteRowMessage(session, 9, "Cards", new[] { code }, new object[] { 3 }) };
                // The transaction is given no database ID of its own, yet it comes back as 9, the
                // ID of the nested messages; the nested messages keep their classes and their
                // order.
                DBTransactionMessage transaction = wire.Send<DBTransactionMessage>(new DBTransactionMessage(session, "t1", changes));
                Assert.Equal(9u, transaction.DatabaseID);
                Assert.Equal(new[] { typeof(DBAddRowMessage), typeof(DBUpdateRowMessage), typeof(DBDeleteRowMessage) }, transaction.Messages.Select(m => m.GetType()));
                Assert.Equal(new object[] { 2 }, ((DBUpdateRowMessage)transaction.Messages[1]).Values);

                DBErrorMessage error = wire.Send<DBErrorMessage>(new DBErrorMessage(session, 4, "q2", new InvalidOperationException("no such table")));
                // The exception takes its message, database ID and query ID from the received
                // error, and an error built from an exception reports the Exception level.
                DBOperationException thrown = new DBOperationException(error, true);
                Assert.Equal("no such table", thrown.Message);
                Assert.Equal(new object[] { 4u, "q2", DBErrorLevel.Exception }, new object[] { thrown.DatabaseID, thrown.QueryID, thrown.Level });

                // A blank schema arrives as "extra".
                Assert.Equal("extra", wire.Send<DBAddTableMessage>(new DBAddTableMessage(session, 4, 1, " ", "Visitors", "visitors")).Schema);
                // The Binary column marked as a photo keeps both its field type and its special
                // field type.
                DBAddColumnMessage column = wire.Send<DBAddColumnMessage>(new DBAddColumnMessage(session, 4, 2, "extra", "Photo", "photo", FieldType.Binary, 0, 0, SpecialFieldType.Photo));
                Assert.Equal(new object[] { FieldType.Binary, SpecialFieldType.Photo }, new object[] { column.FieldType, column.SpecialFieldType });
                Assert.Equal("photo", wire.Send<DBDeleteColumnMessage>(new DBDeleteColumnMessage(session, 4, "visitors", "extra", "photo", 3)).FieldName);
            }
        }

        [Fact]
        public void MissingValuesGiveTheColumnDefault()
        {
            // A DBNull in a String column stands for a missing value.
            DBLoadResponseMessage response = new DBLoadResponseMessage(Guid.Empty, 1, "Cards", new[] { new ColumnInfo("Name", FieldType.String) }, new[] { new object[] { DBNull.Value } });
            Assert.Equal(string.Empty, response.GetValue("Name", FieldType.String));
            // Row 5 does not exist in this one-row response, and the call gives the Int32 default,
            // 0, instead of throwing.
            Assert.Equal(0, response.GetValue("Name", FieldType.Int32, 5));
            // RowsWithDefaults replaces the DBNull with the String default, an empty string.
            Assert.Equal(new object[] { string.Empty }, response.RowsWithDefaults.Single());
            // Defaults differ by type: TimeSpan gives TimeSpan.MinValue, while Byte gives null.
            Assert.Equal(TimeSpan.MinValue, DatabaseMessageBase.GetDefaultValue(FieldType.TimeSpan));
            Assert.Null(DatabaseMessageBase.GetDefaultValue(FieldType.Byte));
            // -1 as a short is 0xFFFF; asked for as a byte it comes back as 255, its low eight
            // bits, and not as the default 0.
            Assert.Equal((byte)255, DatabaseMessageBase.GetValueOrDefault((object)(short)-1, (byte)0));
            // An int 3 asked for as a long gives the default 5 rather than 3.
            Assert.Equal(5L, DatabaseMessageBase.GetValueOrDefault<long>(3, 5L));
        }

        [Fact]
        public void StringInAnotherColumnTypeStaysAString()
        {
            using (Loopback wire = new Loopback())
            {
                // A string in an Int32 column is neither rejected nor converted; it arrives as the
                // same string.
                DBAddRowMessage row = wire.Send<DBAddRowMessage>(new DBAddRowMessage(Guid.Empty, 1, "Cards", new[] { new ColumnInfo("Code", FieldType.Int32) }, new object[] { "n/a" }));
                Assert.Equal(new object[] { "n/a" }, row.Values);
            }
        }
    }
}
