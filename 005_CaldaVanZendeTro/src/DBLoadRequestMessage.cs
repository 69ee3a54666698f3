/*
 * Describes a read request against one table: which columns to return, optional column/value
 * filters combined by a DbOperation, and a result window given by offset and limit. The overloads
 * turn lists and sequences into arrays, fill a null schema or query id and, where no operation is
 * passed, choose DbOperation.AllEqual. The final constructor then stores the properties and writes
 * the binary Data. The reading constructor decodes that payload in the same order and takes a
 * filter count of -1 to mean no filter columns or values were sent. ToString renders the request,
 * including filter names and values, as one log line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Text;

using CaldaVan.CommonUtil;
using CaldaVan.CommonUtil.Extensions;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Database load request message.
    /// </summary>
    /// <remarks>
    /// <para>Warning - this message will not be sent to remote server!</para>
    /// </remarks>
    [CaldaVan.CommonUtil.Message(MessageType)]
    [AllowSendEngine]
    public class DBLoadRequestMessage : DatabaseMessageBase
    {
        public const short MessageType = 5001;

        /// <summary>
        /// Database schema.
        /// </summary>
        public string Schema { get; private set; }

        /// <summary>
        /// Database table.
        /// </summary>
        public string Table { get; private set; }

        /// <summary>
        /// Requested Return columns.
        /// </summary>
        public string[] ReturnColumns { get; private set; }

        /// <summary>
        /// Columns comparison filters.
        /// </summary>
        public ColumnInfo[] Columns { get; private set; }

        /// <summary>
        /// Column values.
        /// </summary>
        public object[] Values { get; private set; }

        /// <summary>
        /// Filter operation.
        /// </summary>
        public DbOperation Operation { get; private set; }

        /// <summary>
        /// Result window offset.
        /// </summary>
        public uint WindowOffset { get; private set; }

        /// <summary>
        /// Result window limit.
        /// </summary>
        public uint WindowLimit { get; private set; }


        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String table,
            IEnumerable<String> returnColumns, IEnumerable<ColumnInfo> columns = null, IEnumerable<object> values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, null, null, table, returnColumns.ToArray(), columns.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String schema, String table,
            IEnumerable<String> returnColumns, IEnumerable<ColumnInfo> columns = null, IEnumerable<object> values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, null, schema, table, returnColumns.ToArray(), columns.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            IEnumerable<String> returnColumns, IEnumerable<ColumnInfo> columns = null, IEnumerable<object> values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, queryID, schema, table, returnColumns.ToArray(), columns.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String table,
            List<String> returnColumns, List<ColumnInfo> columns = null, List<object> values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, null, null, table, returnColumns.ToArray(), columns.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String schema, String table,
            List<String> returnColumns, List<ColumnInfo> columns = null, List<object> values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, null, schema, table, returnColumns.ToArray(), columns.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            List<String> returnColumns, List<ColumnInfo> columns = null, List<object> values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, queryID, schema, table, returnColumns.ToArray(), columns.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String table,
            String[] returnColumns, ColumnInfo[] columns = null, object[] values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, null, null, table, returnColumns, columns, values, windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String schema, String table,
            String[] returnColumns, ColumnInfo[] columns = null, object[] values = null,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, null, schema, table, returnColumns, columns, values, windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            String[] returnColumns, ColumnInfo[] columns = null, object[] values = null, uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, queryID, schema, table, returnColumns, columns, values, DbOperation.AllEqual, windowOffset, windowLimit)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBLoadRequestMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            String[] returnColumns, ColumnInfo[] columns = null, object[] values = null,
            DbOperation operation = DbOperation.AllEqual,
            uint windowOffset = 0, uint windowLimit = uint.MaxValue)
        {
            // Callers get windowOffset 0 and windowLimit uint.MaxValue by default, the largest
            // limit the 4-byte field can carry. returnColumns has no default and must be non-null,
            // because returnColumns.Length is read below and the overloads call ToArray on it.
            Type = MessageType;

            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            this.Schema = schema;
            this.Table = table;
            this.ReturnColumns = returnColumns;
            this.Columns = columns;
            this.Values = values;

            // Operation is serialized later as an Int32, after the optional filter block.
            this.Operation = operation;

            this.WindowOffset = windowOffset;
            this.WindowLimit = windowLimit;

            bool hasQueryID = (queryID != null);
            bool hasSchema = (schema != null);
            // Whether filters are present is decided by columns alone.
            bool hasFilters = columns != null;

            // serialize data to a memory stream - this is the message data
            using (MemoryStream s = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(s))
            {
                w.Write(sessionID.ToByteArray());
                w.Write(databaseID);

                // Query ID
                w.Write(hasQueryID);
                // Query id and schema use flag-then-string: absent means null, and an empty string
                // still counts as present.
                if (hasQueryID) w.Write(queryID);

                // Schema
                w.Write(hasSchema);
                if (hasSchema) w.Write(schema);

                w.Write(table);

                // Return column names follow as an Int32 count and one length-prefixed string
                // each, so an empty array writes just 0.
                w.Write(returnColumns.Length);

                foreach (String returnColumn in returnColumns)
                    w.Write(returnColumn);

                // -1 means no filters and is distinct from 0, an empty filter set. Example: null
                // columns write only -1 before the operation. Two columns write 2, two name/type
                // pairs, then the row from WriteRow.
                w.Write(hasFilters ? columns.Length : -1);

                if (hasFilters)
                {
                    foreach (ColumnInfo column in columns)
                    {
                        w.Write(column.Name);
                        w.Write((byte)column.FieldType);
                    }

                    // The filter row is written only when filters exist, so the reader must check
                    // the count before calling ReadRow.
                    WriteRow(w, columns, values);
                }

                // The operation's byte position shifts with the size of the filter block, so the
                // reader can find it only by reading everything before it.
                w.Write((int)Operation);

                // Window bounds go last as two 4-byte unsigned values; the defaults write 0 and
                // 4294967295.
                w.Write(windowOffset);
                w.Write(windowLimit);

                Data = s.ToArray();
            }
        }

        /// <summary>
        /// Reading constructor. It parses the Data supplied through base(message) field by field in
        /// writing order, so any layout mismatch misplaces every later field.
        /// </summary>
        public DBLoadRequestMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream s = new MemoryStream(Data))
            using (BinaryReader r = new BinaryReader(s))
            {
                SessionID = new Guid(r.ReadBytes(16));
                DatabaseID = r.ReadUInt32();

                // Query ID ?
                bool hasQueryID = r.ReadBoolean();
                QueryID = (hasQueryID) ? r.ReadString() : null;

                // Schema ?
                bool hasSchema = r.ReadBoolean();
                Schema = (hasSchema) ? r.ReadString() : null;

                Table = r.ReadString();

                // The return column count has no sentinel and sizes the array directly.
                int nrc = r.ReadInt32();
                this.ReturnColumns = new string[nrc];

                for (int i = 0; i < nrc; i++)
                    this.ReturnColumns[i] = r.ReadString();

                int nc = r.ReadInt32();

                // Any count below 0 means no filters, and Columns and Values come back null. A
                // count of 0 still takes the filter branch, with an empty Columns array and a
                // ReadRow call.
                if (nc > -1)
                {
                    this.Columns = new ColumnInfo[nc];

                    // Only name and FieldType are transmitted; the other ColumnInfo arguments are
                    // constants.
                    for (int i = 0; i < nc; i++)
                        this.Columns[i] = new ColumnInfo(r.ReadString(), (FieldType)r.ReadByte(), 0, true, false, 0);

                    this.Values = ReadRow(r, this.Columns);
                }
                else
                {
                    this.Columns = null;
                    this.Values = null;
                }

                Operation = (DbOperation)r.ReadInt32();

                // Window bounds are read last, mirroring the writer.
                WindowOffset = r.ReadUInt32();
                WindowLimit = r.ReadUInt32();
            }
        }

        /// <summary>
        /// Builds a log line that lists filter column names and values. The query id appears only
        /// when non-empty and is cut at 16 characters, e.g. a 20-character id prints its first 16
        /// plus "...".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(128);

            sb.Append("DBLoadRequestMessage:");
            sb.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));

            if (!String.IsNullOrEmpty(QueryID))
            {
                sb.Append(" QueryID: ");
                if (QueryID.Length > 16) sb.Append(QueryID.Substring(0, 16)).Append("...");
                else sb.Append(QueryID);
            }

            sb.Append(" DB: ").Append(DatabaseID);
            if (Schema != null) sb.Append(" Schema: ").Append(Schema);
            sb.Append(" Table: ").Append(Table);
            // ReturnColumns is shown only as a count, or "(null)".
            sb.Append(" ReturnColumns: ");
            if (ReturnColumns == null) sb.Append("(null)");
            else sb.Append(ReturnColumns.Length);

            // The first name opens the parenthesis and later ones get a comma. Example: columns Id
            // and Name give " Columns:  (Id, Name)".
            if (Columns != null)
            {
                sb.Append(" Columns: ");
                for (int i = 0; i < Columns.Length; i++)
                {
                    if (i == 0) sb.Append(" (");
                    else sb.Append(", ");

                    sb.Append(Columns[i].Name);
                }
                sb.Append(")");
            }

            if (Values != null)
            {
                sb.Append(" Values: ");
                for (int i = 0; i < Values.Length; i++)
                {
                    if (i == 0) sb.Append(" (");
                    else sb.Append(", ");

                    // Null entries print "null", a Guid is cut to its first 8 characters, and
                    // other values use their own ToString. Example: values 42 and null give "
                    // Values:  (42, null)".
                    if (Values[i] != null)
                    {
                        if (Values[i] is Guid)
                            sb.Append(((Guid)Values[i]).ToString().Substring(0, 8));
                        else
                            sb.Append(Values[i].ToString());
                    }
                    else
                        sb.Append("null");
                }
                sb.Append(")");
            }

            sb.Append("}");
            return sb.ToString();

        }
    }
}
