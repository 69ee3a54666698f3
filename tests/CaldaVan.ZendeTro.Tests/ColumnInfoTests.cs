/*
 * Checks how ColumnInfo maps CLR types to field types, which field types count as numeric, default
 * field sizes, and that column comparers look only at names. The type mapping is also carried
 * through a DBLoadResponseMessage sent over Loopback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CaldaVan.ZendeTro.Tests
{
    public class ColumnInfoTests
    {
        [Fact]
        public void ColumnsMadeFromClrTypesArriveWithTheirFieldTypes()
        {
            Type[] types = { typeof(Guid), typeof(string), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(decimal), typeof(float), typeof(double), typeof(DateTime), typeof(TimeSpan), typeof(byte[]) };
            // Each column is named after its CLR type name, such as "Int32", which lets the
            // numeric check below list columns by name.
            ColumnInfo[] columns = types.Select(t => new ColumnInfo(t.Name, t)).ToArray();
            using (Loopback wire = new Loopback())
            {
                // No rows are sent; only the column list is under test.
                DBLoadResponseMessage response = wire.Send<DBLoadResponseMessage>(new DBLoadResponseMessage(Guid.Empty, 1, "T", columns, new object[0][]));
                Assert.Equal(new List<FieldType> { FieldType.Guid, FieldType.String, FieldType.Boolean, FieldType.Byte, FieldType.Int16, FieldType.Int32, FieldType.Int64,
                    FieldType.Decimal, FieldType.Single, FieldType.Double, FieldType.DateTime, FieldType.TimeSpan, FieldType.Binary }, response.Columns.Select(c => c.FieldType).ToList());
                // Guid, String, Boolean, DateTime, TimeSpan and Binary columns are not numeric.
                Assert.Equal(new[] { "Byte", "Int16", "Int32", "Int64", "Decimal", "Single", "Double" }, response.Columns.Where(c => c.IsNumeric).Select(c => c.Name));
            }
        }

        [Fact]
        public void UnlistedTypesAndSizes()
        {
            // A nullable type maps to Unknown rather than to its underlying type: int? gives
            // Unknown, not Int32.
            Assert.Equal(FieldType.Unknown, ColumnInfo.ConvertToFieldType(typeof(int?)));
            Assert.Equal(FieldType.None, ColumnInfo.GetFieldType(null));
            Assert.False(ColumnInfo.TryConvertToFieldType(typeof(char), out FieldType unused));
            // Worked sizes: Boolean 1, Int16 2, Date 8, Guid and Decimal 16; String has no fixed
            // size and gives 0.
            Assert.Equal(new[] { 1, 2, 8, 16, 16, 0 }, new[] { FieldType.Boolean, FieldType.Int16, FieldType.Date, FieldType.Guid, FieldType.Decimal, FieldType.String }.Select(ColumnInfo.GetDefaultFieldSize));
            Assert.Throws<ArgumentOutOfRangeException>(() => ColumnInfo.GetDefaultFieldSize(FieldType.Unknown));
        }

        [Fact]
        public void ColumnsCompareByNameOnly()
        {
            ColumnInfo code = new ColumnInfo("Code", FieldType.Int32);
            // Two columns named "Code" with different field types collapse to one entry.
            Assert.Single(ColumnInfo.CreateNameComparedSet(new[] { code, new ColumnInfo("Code", FieldType.String) }));
            // The default comparer is case-sensitive, so "Code" and "code" differ; a NameComparer
            // built with OrdinalIgnoreCase treats "Code" and "CODE" as one.
            Assert.False(ColumnInfo.DefaultNameComparer.Equals(code, new ColumnInfo("code", FieldType.Int32)));
            Assert.True(new ColumnInfo.NameComparer(StringComparison.OrdinalIgnoreCase).Equals(code, new ColumnInfo("CODE", FieldType.Int32)));
            Assert.Single(new HashSet<ColumnInfo>(new[] { code, new ColumnInfo("CODE", FieldType.Int32) }, new ColumnInfo.NameComparer(StringComparison.OrdinalIgnoreCase)));
            // Under the default comparer two null columns are not equal.
            Assert.False(ColumnInfo.DefaultNameComparer.Equals(null, null));
        }
    }
}
