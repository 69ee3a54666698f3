/*
 * Packages a table row, with its optional schema and query id, the table, the columns and one
 * value per column, into a binary Data payload, and decodes it again from a received MessageBase.
 * Each convenience constructor converts its lists or sequences to arrays and fills null for a
 * missing schema or query id. They then reach the last constructor, which alone sets the
 * properties and serializes. The reading constructor walks the same field order and ends with the
 * inherited ReadRow, so both constructors must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Text;

using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>
    /// Database delete row message.
    /// </summary>
    /// <remarks>
    /// <para>Warning - this message will not be sent to remote server!</para>
    /// </remarks>
    [CaldaVan.CommonUtil.Message(MessageType)]
    [AllowSendEngine]
    public class DBDeleteRowMessage : DatabaseMessageBase
    {
        /// <summary>
        /// Type id used both in the Message attribute and as the Type set during writing.
        /// </summary>
        public const short MessageType = 5005;

        /// <summary>
        /// Database schema.
        /// </summary>
        public string Schema { get; private set; }

        /// <summary>
        /// Database table.
        /// </summary>
        public string Table { get; private set; }

        /// <summary>
        /// Database columns.
        /// </summary>
        public ColumnInfo[] Columns { get; private set; }

        /// <summary>
        /// Database deleting filters.
        /// </summary>
        public object[] Values { get; private set; }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String table,
            IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
            : this(sessionID, databaseID, null, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String schema, String table,
            IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
            : this(sessionID, databaseID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String table,
            List<ColumnInfo> columns, List<object> values)
            : this(sessionID, databaseID, null, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String schema, String table,
            List<ColumnInfo> columns, List<object> values)
            : this(sessionID, databaseID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            List<ColumnInfo> columns, List<object> values)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String table,
            ColumnInfo[] columns, object[] values)
            : this(sessionID, databaseID, null, table, columns, values)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String schema, String table,
            ColumnInfo[] columns, object[] values)
            : this(sessionID, databaseID, null, schema, table, columns, values)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBDeleteRowMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            ColumnInfo[] columns, object[] values)
        {
            // Only this writing constructor sets Type. The reading constructor leaves Type as
            // base(message) set it.
            Type = MessageType;

            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            this.Schema = schema;
            this.Table = table;
            this.Columns = columns;
            this.Values = values;


            // Presence is decided by null alone, so an empty schema or query id is written and
            // read back as an empty string.
            bool hasQueryID = (queryID != null);
            bool hasSchema = (schema != null);


            // serialize data to a memory stream - this is the message data
            using (MemoryStream s = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(s))
            {
                // Fixed header: 16 Guid bytes, then the 4-byte database id. These are read back
                // with ReadBytes(16) and ReadUInt32.
                w.Write(sessionID.ToByteArray());
                w.Write(databaseID);


                // Query ID
                w.Write(hasQueryID);
                // The string follows only a true flag, and the reader calls ReadString only after
                // reading true, so flag and value must stay paired.
                if (hasQueryID) w.Write(queryID);

                // Schema
                w.Write(hasSchema);
                if (hasSchema) w.Write(schema);

                // Table is written without a flag, and a null table makes BinaryWriter throw
                // ArgumentNullException.
                w.Write(table);

                // The column count goes out as a 4-byte Int32, so columns must be non-null at this
                // point.
                w.Write(columns.Length);

                foreach (ColumnInfo column in columns)
                {
                    // Example: a column named "Id" costs 3 bytes for the name (one length byte and
                    // two characters) plus 1 byte for its type.
                    w.Write(column.Name);
                    w.Write((byte)column.FieldType);
                }

                // The row comes after every column header because the reader needs the full column
                // list before it can call ReadRow.
                WriteRow(w, columns, values);

                // The bytes are copied out of the stream before disposal and become this message's
                // Data.
                Data = s.ToArray();
            }
        }

        /// <summary>
        /// Decodes Data in writing order: header, optional query id, optional schema, table, column
        /// headers, then the row.
        /// </summary>
        public DBDeleteRowMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream s = new MemoryStream(Data))
            using (BinaryReader r = new BinaryReader(s))
            {
                SessionID = new Guid(r.ReadBytes(16));
                DatabaseID = r.ReadUInt32();

                // Query ID ?
                bool hasQueryID = r.ReadBoolean();
                // A false flag restores null, exactly what the writer treated as absent.
                QueryID = (hasQueryID) ? r.ReadString() : null;

                // Schema ?
                bool hasSchema = r.ReadBoolean();
                Schema = (hasSchema) ? r.ReadString() : null;

                Table = r.ReadString();

                // The count is used as read, and the loop then consumes one string and one byte
                // per column.
                int nc = r.ReadInt32();
                this.Columns = new ColumnInfo[nc];

                // Only name and type come from the payload; the other ColumnInfo arguments are
                // constants.
                for (int i = 0; i < nc; i++)
                    this.Columns[i] = new ColumnInfo(r.ReadString(), (FieldType)r.ReadByte(), 0, true, false, 0);

                // ReadRow gets the rebuilt columns and must consume exactly the bytes WriteRow
                // produced for them.
                this.Values = ReadRow(r, Columns);
            }
        }

        /// <summary>
        /// Null values will be replaced by default initializers
        /// </summary>
        public IEnumerable<object> ValuesWithDefaults { get { return GetValuesOrDefaults(this.Columns, this.Values); } }

        /// <summary>
        /// Log summary with shortened ids and only the counts of columns and values. The session
        /// shows the first hyphen-separated group of the Guid text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(128);

            sb.Append("DBDeleteRowMessage:");
            sb.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));

            sb.Append(" QueryID: ");
            // A query id over 8 characters keeps its first 8 plus "...", and a null or empty one
            // leaves the label bare.
            if (String.IsNullOrEmpty(QueryID)) sb.Append(QueryID);
            else if (QueryID.Length > 8) sb.Append(QueryID.Substring(0, 8)).Append("...");
            else sb.Append(QueryID);

            sb.Append(" [").Append(DatabaseID).Append("]");
            if (Schema != null) sb.Append(" Schema: ").Append(Schema);
            sb.Append(" Table: ").Append(Table);

            sb.Append(" Columns: ");
            // Null arrays print "(null)" so logging never dereferences them.
            if (Columns == null) sb.Append("(null)");
            else sb.Append(Columns.Length);

            sb.Append(" Values: ");
            if (Values == null) sb.Append("(null)");
            else sb.Append(Values.Length);

            sb.Append("}");
            return sb.ToString();
        }
    }
}
