/*
 * Carries one row to be added to a database table as a message. The writing constructor builds its
 * binary Data payload, and the MessageBase constructor parses that payload back. The list,
 * sequence and shorter array overloads only turn their inputs into arrays and supply null for a
 * missing schema or query id. All of them end in the seven-argument constructor, which sets the
 * properties and serializes them. Writer and reader share a fixed field order ending with the
 * inherited WriteRow and ReadRow, so any layout change must be made in both.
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
    /// Database add row message.
    /// </summary>
    /// <remarks>
    /// <para>Warning - this message will not be sent to remote server!</para>
    /// </remarks>
    [CaldaVan.CommonUtil.Message(MessageType)]
    [AllowSendEngine]
    public class DBAddRowMessage : DatabaseMessageBase
    {
        /// <summary>
        /// The same constant is given to the Message attribute and assigned to Type by the writing
        /// constructor, so the two always agree.
        /// </summary>
        public const short MessageType = 5003;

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
        /// Database row values.
        /// </summary>
        public object[] Values { get; private set; }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String table,
            IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
            : this(sessionID, databaseID, null, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String schema, string table,
            IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
            : this(sessionID, databaseID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String queryID, String schema, string table,
            IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String table,
            List<ColumnInfo> columns, List<object> values)
            : this(sessionID, databaseID, null, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String schema, String table,
            List<ColumnInfo> columns, List<object> values)
            : this(sessionID, databaseID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            List<ColumnInfo> columns, List<object> values)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String table,
            ColumnInfo[] columns, object[] values)
            : this(sessionID, databaseID, null, table, columns, values)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String schema, String table,
            ColumnInfo[] columns, object[] values)
            : this(sessionID, databaseID, null, schema, table, columns, values)
        {
        }

        /// <summary>
        /// Read constructor.
        /// </summary>
        public DBAddRowMessage(Guid sessionID, uint databaseID, String queryID, String schema, String table,
            ColumnInfo[] columns, object[] values)
        {
            Type = MessageType;

            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            this.Schema = schema;
            this.Table = table;
            this.Columns = columns;
            this.Values = values;

            // Only null counts as absent. An empty queryID or schema is still flagged present,
            // written as a zero-length string, and read back as empty rather than null.
            bool hasQueryID = (queryID != null);
            bool hasSchema = (schema != null);


            // serialize data to a memory stream - this is the message data
            using (MemoryStream s = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(s))
            {
                // Guid.ToByteArray yields exactly 16 bytes, matching ReadBytes(16) in the reading
                // constructor, and the uint database id follows as 4 bytes.
                w.Write(sessionID.ToByteArray());
                w.Write(databaseID);

                // Query ID
                w.Write(hasQueryID);
                // Optional strings are a bool flag followed, only when true, by a length-prefixed
                // string. Example: a null queryID writes one false byte, and schema "dbo" writes
                // one true byte plus 4 bytes (one length byte and three characters).
                if (hasQueryID) w.Write(queryID);

                // Schema
                w.Write(hasSchema);
                if (hasSchema) w.Write(schema);

                // Table has no presence flag, so it must be non-null; BinaryWriter.Write(string)
                // throws ArgumentNullException on null.
                w.Write(table);

                // Continuing the example with table "Users", the Int32 column count ends a 36-byte
                // prefix: 16 + 4 + 1 + 1 + 4 + 6 + 4.
                w.Write(columns.Length);

                foreach (ColumnInfo column in columns)
                {
                    // Each column sends only its length-prefixed name and its FieldType narrowed
                    // to one byte.
                    w.Write(column.Name);
                    w.Write((byte)column.FieldType);
                }

                // The reader hands ReadRow only the rebuilt columns (name and type), so the row
                // written here must be decodable from those alone.
                WriteRow(w, columns, values);

                Data = s.ToArray();
            }
        }

        /// <summary>
        /// Reading constructor. It parses the Data supplied through base(message) in exactly the
        /// writing order, and a truncated payload makes BinaryReader throw EndOfStreamException.
        /// </summary>
        public DBAddRowMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream s = new MemoryStream(Data))
            using (BinaryReader r = new BinaryReader(s))
            {
                SessionID = new Guid(r.ReadBytes(16));
                DatabaseID = r.ReadUInt32();

                // Query ID ?
                bool hasQueryID = r.ReadBoolean();
                // A false flag gives null, so a message written with a null queryID or schema
                // reads back as null.
                QueryID = (hasQueryID) ? r.ReadString() : null;

                // Schema ?
                bool hasSchema = r.ReadBoolean();
                Schema = (hasSchema) ? r.ReadString() : null;

                Table = r.ReadString();

                int nc = r.ReadInt32();
                this.Columns = new ColumnInfo[nc];

                // The remaining ColumnInfo arguments are fixed constants, not values sent by the
                // writer.
                for (int i = 0; i < nc; i++)
                    this.Columns[i] = new ColumnInfo(r.ReadString(), (FieldType)r.ReadByte(), 0, true, false, 0);

                this.Values = ReadRow(r, Columns);
            }
        }

        /// <summary>
        /// Null values will be replaced by default initializers
        /// </summary>
        public IEnumerable<object> ValuesWithDefaults { get { return GetValuesOrDefaults(this.Columns, this.Values); } }

        /// <summary>
        /// Produces a one-line log summary with counts instead of contents. Session shows the first
        /// 8 characters of the Guid text. A QueryID longer than 8 characters is cut, e.g.
        /// "q-1234567890" prints as "q-123456...".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(128);

            sb.Append("DBAddRowMessage:");
            sb.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));

            sb.Append(" QueryID: ");
            if (String.IsNullOrEmpty(QueryID)) sb.Append(QueryID);
            else if (QueryID.Length > 8) sb.Append(QueryID.Substring(0, 8)).Append("...");
            else sb.Append(QueryID);

            sb.Append(" [").Append(DatabaseID).Append("]");
            if (Schema != null) sb.Append(" Schema: ").Append(Schema);
            sb.Append(" Table: ").Append(Table);

            sb.Append(" Columns: ");
            // Null arrays print as "(null)" rather than being dereferenced.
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
