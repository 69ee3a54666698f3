using System;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.CommonUtil.Extensions;

namespace CaldaVan.ZendeTro
{
    #region Class DBLoadResponseMessage

    /// <summary>Database message object containing the column metadata and data computed from a load request.</summary>
    /// <remarks>
    /// <para>This DBLoadResponseMessage does not support large (split) message transmission.
    /// All components must support large message splitting and reassembly at a higher level.</para>
    /// </remarks>
    [Message, AllowSendEngine]
    public class DBLoadResponseMessage : DatabaseMessageBase
    {
        /// <summary>The MessageBase.Type value for messages of this class.</summary>
        public const short MessageType = 5002;

        /// <summary>Gets/sets the name of the schema for the table the data is from.</summary>
        public string Schema { get; private set; }

        /// <summary>Gets/sets the name of the table the data is from.</summary>
        public string Table { get; private set; }

        /// <summary>Gets/sets the columns of the table that the data is from.</summary>
        public ColumnInfo[] Columns { get; private set; }

        /// <summary>Gets/sets the data for the rows.</summary>
        public object[][] Rows { get; private set; }

        /// <summary>Initializes a new empty load response message defining the query response, with no rows returned.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <remarks>Columns and rows are both null.</remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string schema, string table)
            : this(sessionID, databaseID, null, schema, table, null, null)
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner IEnumerable(&lt;object&gt;)
        /// be an instance of some list for efficiency (e.g., an array, a List(&lt;object&gt;)).</para>
        /// <para>All other arrays are converted internally.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<object>> rows)
            : this(sessionID, databaseID, null, null, table, columns.ToArrayOrNull(), rows.ToArrayOfArraysOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner IEnumerable(&lt;object&gt;)
        /// be an instance of some list for efficiency (e.g., an array, a List(&lt;object&gt;)).</para>
        /// <para>All other arrays are converted internally.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string schema, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<object>> rows)
            : this(sessionID, databaseID, null, schema, table, columns.ToArrayOrNull(), rows.ToArrayOfArraysOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner IEnumerable(&lt;object&gt;)
        /// be an instance of some list for efficiency (e.g., an array, a List(&lt;object&gt;)).</para>
        /// <para>All other arrays are converted internally.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string queryID, string schema, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<object>> rows)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArrayOrNull(), rows.ToArrayOfArraysOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner object[] be an array if
        /// at all possible for efficiency.</para>
        /// <para>All other arrays are converted internally.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<object[]> rows)
            : this(sessionID, databaseID, null, null, table, columns.ToArrayOrNull(), rows.ToArrayOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner object[] be an array if
        /// at all possible for efficiency.</para>
        /// <para>All other arrays are converted internally.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string schema, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<object[]> rows)
            : this(sessionID, databaseID, null, schema, table, columns.ToArrayOrNull(), rows.ToArrayOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner object[] be an array if
        /// at all possible for efficiency.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string table, System.Collections.Generic.List<ColumnInfo> columns, System.Collections.Generic.List<object[]> rows)
            : this(sessionID, databaseID, null, null, table, columns.ToArrayOrNull(), rows.ToArrayOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class withot a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>For the row message, it is highly recommended that each inner object[] be an array if
        /// at all possible for efficiency.</para>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string schema, string table, System.Collections.Generic.List<ColumnInfo> columns, System.Collections.Generic.List<object[]> rows)
            : this(sessionID, databaseID, null, schema, table, columns.ToArrayOrNull(), rows.ToArrayOrNull())
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string table, ColumnInfo[] columns, object[][] rows)
            : this(sessionID, databaseID, null, null, table, columns, rows)
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class without a query ID.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string schema, string table, ColumnInfo[] columns, object[][] rows)
            : this(sessionID, databaseID, null, schema, table, columns, rows)
        {
        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server was used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="schema">Schema name of what data is being sent.</param>
        /// <param name="table">Name of what kind of data is being sent back (e.g., name of a database table).</param>
        /// <param name="columns">Metadata information about the data in the message.</param>
        /// <param name="rows">Data from the database.</param>
        /// <remarks>
        /// <para>Data can be interpreted using the Columns() and Rows() methods.</para>
        /// </remarks>
        public DBLoadResponseMessage(System.Guid sessionID, uint databaseID, string queryID, string schema, string table, ColumnInfo[] columns, object[][] rows)
        {
            // The shortest overloads pass null columns and rows; both are kept as null rather than
            // empty so a reader can tell "no result set" apart from "zero rows".
            Type = MessageType;
            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            Schema = schema;
            Table = table;
            Columns = columns;
            Rows = rows;

            // These flags decide both what is written and what the reader expects next; the read
            // constructor consumes the same flags in the same order, so any change here must be
            // mirrored there.
            bool hasQueryID = queryID != null;
            bool hasSchema = schema != null;
            bool hasTable = table != null;
            bool hasColumns = (columns != null);
            bool hasRows = (rows != null);

            //MEMORY: Potential 2nd memory copy: .ToArray()
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream())
            {
                // BinaryWriter writes little-endian fixed-size integers and length-prefixed UTF-8
                // strings, which is exactly what BinaryReader reads back in the message-based
                // constructor.
                using (System.IO.BinaryWriter dataWriter = new System.IO.BinaryWriter(dataStream))
                {
                    //Header information:
                    dataWriter.Write(sessionID.ToByteArray());
                    // DatabaseID is a uint, so it always occupies 4 bytes and is read back with
                    // ReadUInt32.
                    dataWriter.Write(databaseID);

                    //Extended/optional Query ID:
                    dataWriter.Write(hasQueryID);
                    // A string is written only when its flag is true, because
                    // BinaryWriter.Write(string) throws on null.
                    if (hasQueryID)
                        dataWriter.Write(queryID);

                    //Extended/optional Schema:
                    dataWriter.Write(hasSchema);
                    if (hasSchema)
                        dataWriter.Write(schema);

                    //Optional Table:
                    dataWriter.Write(hasTable);
                    if (hasTable)
                        dataWriter.Write(table);

                    //Columns: Either "no columns" or "0+ columns".
                    //  (-1) for no columns, 0-n for column count.
                    dataWriter.Write(hasColumns ? columns.Length : -1);
                    // Both counts are written before any column data so the reader can size its
                    // arrays up front. For example, 3 columns and 0 rows gives 3 then 0, while
                    // null rows gives 3 then -1.
                    dataWriter.Write(hasRows ? rows.Length : -1);

                    // Rows are only serialized when columns exist, since WriteRow needs the column
                    // types. A message with rows but null columns therefore writes a row count
                    // that has no row data after it.
                    if (hasColumns)
                    {
                        //Column Header already has Length & Capacity:
                        for (int colIndex = 0, colsLength = columns.Length; colIndex < colsLength; colIndex++)
                        {
                            // Each column header is a length-prefixed name followed by its
                            // FieldType as a 4-byte int; the reader must use ReadInt32 here, not
                            // ReadByte.
                            ColumnInfo column = columns[colIndex];
                            dataWriter.Write(column.Name);
                            dataWriter.Write(((int)column.FieldType));
                        }

                        if (hasRows)
                        {
                            //Rows:
                            for (int rowIndex = 0, rowsLength = rows.Length; rowIndex < rowsLength; rowIndex++)
                            {
                                object[] row = rows[rowIndex];
                                // WriteRow encodes each value according to the matching column's
                                // FieldType, so every row must line up with the columns array by
                                // position.
                                WriteRow(dataWriter, columns, row);
                            }
                        }
                    }
                }
                // ToArray copies only the bytes written, so Data holds exactly the payload with no
                // spare buffer capacity.
                Data = dataStream.ToArray();
            }

        }

        /// <summary>Initializes a new instance of the DBLoadResponseMessage class from a generic MessageBase object.</summary>
        /// <param name="message">Base the new instance on this message.</param>
        /// <remarks>
        /// <para>
        /// The standard MessageBase class may need only a string message (sometimes, FileInfo, Object, or string).
        /// </para>
        /// </remarks>
        public DBLoadResponseMessage(CaldaVan.CommonUtil.MessageBase message)
            : base(message)
        {
            // Every optional field is reset to null first, so a flag that is false or a count of
            // -1 leaves the matching property null.
            QueryID = null;
            Schema = null;
            Table = null;
            Columns = null;
            Rows = null;

            // Data comes from the base MessageBase, and the fields below must be read in exactly
            // the order the building constructor wrote them.
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(Data))
            {
                using (System.IO.BinaryReader dataReader = new System.IO.BinaryReader(dataStream))
                {
                    // A Guid is always 16 bytes, matching the fixed-size ToByteArray write.
                    SessionID = new Guid(dataReader.ReadBytes(16));
                    DatabaseID = dataReader.ReadUInt32();
                    bool hasQueryID = dataReader.ReadBoolean();
                    if (hasQueryID)
                        QueryID = dataReader.ReadString();
                    bool hasSchema = dataReader.ReadBoolean();
                    if (hasSchema)
                        Schema = dataReader.ReadString();
                    bool hasTable = dataReader.ReadBoolean();
                    if (hasTable)
                        Table = dataReader.ReadString();
                    // A count of -1 means the field was absent (null), and 0 means present but
                    // empty.
                    int colsCount = dataReader.ReadInt32();
                    int rowsCount = dataReader.ReadInt32();

                    // Every column and every row takes at least one byte, so a count larger than
                    // the bytes left cannot be valid. Rejecting it here avoids allocating a huge
                    // array from a corrupt count. The row count is only checked when there are
                    // columns, because rows are never written without them.
                    long remaining = dataStream.Length - dataStream.Position;
                    if ((colsCount > remaining) || ((colsCount > 0) && (rowsCount > remaining)))
                        throw new System.IO.InvalidDataException("Column or row count exceeds the message data length.");

                    // A negative column count leaves both Columns and Rows null, mirroring the
                    // writer, which skips rows when columns are null.
                    if (colsCount >= 0)
                    {
                        //Any columns at all? (0+)
                        ColumnInfo[] columns = new ColumnInfo[colsCount];

                        for (int colIndex = 0; colIndex < colsCount; colIndex++)
                        {
                            string name = dataReader.ReadString();
                            // The cast is unchecked, so an unknown integer becomes an undefined
                            // FieldType value rather than an error.
                            FieldType type = (FieldType)dataReader.ReadInt32();
                            ColumnInfo info = new ColumnInfo(name, type);
                            columns[colIndex] = info;
                        }

                        Columns = columns;

                        // Rows are read only after all column headers, because ReadRow decodes
                        // each value using the column types.
                        if (rowsCount >= 0)
                        {
                            //Rows: 0+ to read.
                            object[][] rows = new object[rowsCount][];

                            for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
                            {
                                object[] rowValues = ReadRow(dataReader, columns);
                                rows[rowIndex] = rowValues;
                            }

                            Rows = rows;
                        }
                    }
                }
            }

        }

        /// <summary>Gets the row values, but empty/null/DBNull values will not be inserted; they will contain their defaults as specified by GetDefaultValue().</summary>
        /// <remarks>
        /// For example: if a string value is empty or null, it is replaced with string.Empty;
        /// if an int value is null, it is replaced with 0; if a DateTime value is undefined, it is
        /// replaced with a reasonable "null" value such as System.Data.SqlTypes.SqlDateTime.MinValue.
        /// </remarks>
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<object>> RowsWithDefaults
        {
            // Each call rebuilds the sequence from the current Columns and Rows.
            get { return GetRowValuesOrDefaults(Columns, Rows); }
        }

        /// <summary>Gets the column value matching the specified name and field type at the given row index (from the specific respones in this message).</summary>
        /// <param name="columnName">Column name to match.</param>
        /// <param name="fieldType">Field type to match.</param>
        /// <param name="rowIndex">0-based index of the message rows to inspect.</param>
        /// <remarks>For rows without a value at a given queue ID, the default behavior is to figure out what the return value would have typically been and return the right type that doesn't have any actual data in it.</remarks>
        public object GetValue(string columnName, FieldType fieldType, int rowIndex = 0)
        {
            object val = null;

            // Passing a row index past the end falls through to the default value for fieldType
            // instead of throwing. The method reads Rows.Length and Columns.Length directly, so it
            // assumes both are non-null.
            if (rowIndex < Rows.Length)
            {
                // Only the column name is compared; fieldType is used only to choose the default
                // value. The first column with that name wins.
                for (int i = 0; i < Columns.Length; i++)
                    if (Columns[i].Name == columnName)
                    {
                        val = Rows[rowIndex][i];
                        break;
                    }
            }

            // Both null and DBNull are treated as missing, so callers always get a typed default
            // rather than DBNull.
            if ((val == null) || (val is System.DBNull))
                val = GetDefaultValue(fieldType);

            return val;
        }

        /// <summary>Returns a string representation of the object as defined by debug-oriented serialization (callstack, message name, and state).</summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder(128);
            str.Append("DBLoadResponseMessage:");
            // Only the first 8 characters of the Guid are shown, which keeps log lines short. In
            // the standard "D" format that is the first hex group.
            str.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));
            str.Append(" Data.Length: ").Append((Data != null) ? Data.Length : -1);
            if (!string.IsNullOrEmpty(QueryID))
            {
                str.Append(" QueryID: ");
                // Long query IDs are cut to 16 characters with "..." appended.
                if (QueryID.Length > 16)
                    str.Append(QueryID.Substring(0, 16)).Append("...");
                else
                    str.Append(QueryID);
            }
            str.Append(" DB: ").Append(DatabaseID);
            if (Schema != null)
                str.Append(" Schema: ").Append(Schema);
            str.Append(" Table: ").Append(Table);
            str.Append(" Columns: ");
            if (Columns == null)
                str.Append("(null)");
            else
                str.Append(Columns.Length);
            str.Append(" Rows: ");
            if (Rows == null)
                str.Append("(null)");
            else
                str.Append(Rows.Length);
            str.Append("}");
            return str.ToString();
        }
    }

    #endregion

    #region Class DBOperationException

    /// <summary>Database operation exception object representing an exception that occurred while doing database work.</summary>
    public class DBOperationException : System.Exception
    {
        #region Properties

        /// <summary>Gets the error criticality if the error arose from a database server message.</summary>
        public bool? Critical { get; protected set; }

        /// <summary>Gets the Database ID that the raising message took place on if the error arose from a database server thread.</summary>
        public uint? DatabaseID { get; protected set; }

        /// <summary>
        /// Gets the original stack trace at the time of the message creation
        /// (in case the StackTrace changes when the message is deserialized).
        /// </summary>
        public string OriginalStackTrace { get; protected set; }

        /// <summary>Gets the error level if the error arose from a database server message.</summary>
        public DBErrorLevel? Level { get; protected set; }

        /// <summary>Gets the Query ID that this response is associated with if the error arose from a database server message.</summary>
        public string QueryID { get; protected set; }

        /// <summary>Gets the timestamp if the error arose from a database server message.</summary>
        public DateTime? TimeStamp { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>Initializes a new DBOperationException.</summary>
        /// <param name="message">Gets/sets the message explaining the reason for the exception.</param>
        /// 
        /// <remarks>Sets TimeStamp to DateTime.Now.</remarks>
        public DBOperationException(string message)
            : this(message, null, null, null, null, null, null, null, DateTime.Now)
        {
        }

        /// <summary>Initializes a new DBOperationException.</summary>
        /// <param name="message">Gets/sets the message explaining the reason for the exception.</param>
        /// <param name="innerException">Gets/sets the inner exception that led to this exception.</param>
        /// 
        /// <remarks>Sets TimeStamp to DateTime.Now.</remarks>
        public DBOperationException(string message, System.Exception innerException)
            : this(message, innerException, null, null, null, null, null, null, DateTime.Now)
        {
        }

        /// <summary>Initializes a new DBOperationException.</summary>
        /// <param name="message">Gets/sets the message explaining the reason for the exception.</param>
        /// <param name="innerException">Gets/sets the inner exception that led to this exception.</param>
        /// <param name="databaseId">Gets/sets the Database ID that the raising message took place on.</param>
        /// <param name="queryId">Gets/sets the Query ID that this response is associated with.</param>
        /// <param name="critical">Gets/sets the error criticality.</param>
        /// <param name="level">Gets/sets the error level.</param>
        /// <param name="source">Gets/sets the error message's source (usually the other thread/application that caused the error).</param>
        /// <param name="originalStackTrace">Gets/sets the original stack trace at the time of the message creation
        /// (in case the StackTrace changes when the message is deserialized).</param>
        /// 
        /// <remarks>Sets TimeStamp to DateTime.Now.</remarks>
        public DBOperationException(string message, System.Exception innerException = null, uint? databaseId = null, string queryId = null, bool? critical = null, DBErrorLevel? level = null, string source = null, string originalStackTrace = null)
            : this(message, innerException, databaseId, queryId, critical, level, source, originalStackTrace, DateTime.Now)
        {
        }

        /// <summary>Initializes a new DBOperationException.</summary>
        /// <param name="message">Gets/sets the message explaining the reason for the exception.</param>
        /// <param name="innerException">Gets/sets the inner exception that led to this exception.</param>
        /// <param name="databaseId">Gets/sets the Database ID that the raising message took place on.</param>
        /// <param name="queryId">Gets/sets the Query ID that this response is associated with.</param>
        /// <param name="critical">Gets/sets the error criticality.</param>
        /// <param name="level">Gets/sets the error level.</param>
        /// <param name="source">Gets/sets the error message's source (usually the other thread/application that caused the error).</param>
        /// <param name="originalStackTrace">Gets/sets the original stack trace at the time of the message creation
        /// (in case the StackTrace changes when the message is deserialized).</param>
        /// <param name="timestamp">Gets/sets the timestamp if the error arose from a database server message.</param>
        public DBOperationException(string message, System.Exception innerException = null, uint? databaseId = null, string queryId = null, bool? critical = null, DBErrorLevel? level = null, string source = null, string originalStackTrace = null, DateTime? timestamp = null)
            : base(message, innerException)
        {
            // Every property may be null; null means the detail is unknown because the error did
            // not come from a database server message.
            Critical = critical;
            DatabaseID = databaseId;
            OriginalStackTrace = originalStackTrace;
            Level = level;
            QueryID = queryId;
            // This sets the inherited Exception.Source, so the source reported to handlers is the
            // remote origin rather than the assembly that threw.
            Source = source;
            TimeStamp = timestamp;
        }

        /// <summary>Initializes a new DBOperationException from a DBErrorMessage.</summary>
        /// <param name="message">The base data for the exception.</param>
        /// 
        /// <remarks>Sets TimeStamp to message.TimeStamp.</remarks>
        public DBOperationException(DBErrorMessage message, bool? critical = null)
            : this(message.Message, message.Exception, message.DatabaseID, message.QueryID, critical, message.Level, message.Source, message.StackTrace, message.TimeStamp)
        {
        }

        #endregion
    }

    #endregion

    #region Class DBSQLQueryMessage

    /// <summary>Database message object used to send SQL queries to the database for execution.</summary>
    [Message, AllowSendEngine]
    public class DBSQLQueryMessage : DatabaseMessageBase
    {
        /// <summary>The MessageBase.Type value for messages of this class.</summary>
        public const short MessageType = 5008;

        /// <summary>Gets/sets the query text that will be sent to the database.</summary>
        /// <remarks>The text should be a raw SQL query safe enough to run directly on the database server.</remarks>
        /// <example>SELECT * FROM Table WHERE Field = @val;</example>
        public string QueryText { get; private set; }

        /// <summary>Gets/sets the (optional) parameters to pass to the query.</summary>
        /// <remarks>The query text must describe the correct number of parameters in their correct order (e.g., if 3 parameters are specified, the query's text must contain all 3 in the correct order with proper SQL syntax).</remarks>
        public ColumnInfo[] Parameters { get; private set; }

        /// <summary>Gets/sets the values to use for the corresponding Parameters.</summary>
        public object[] Values { get; private set; }

        /// <summary>Gets/sets the number of rows to skip before returning the data in the query.</summary>
        public uint WindowOffset { get; private set; }

        /// <summary>Gets/sets the maximum number of rows to return in the query.</summary>
        public uint WindowLimit { get; private set; }

        #region Methods

        /// <summary>Initializes a new DBSQLQueryMessage.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="queryText">Gets/sets the query text that will be sent to the database.</param>
        /// <param name="parameters">Gets/sets the (optional) parameters to pass to the query.  The values of which should correspond to the parameter values.  May be supplied as an enumerable.</param>
        /// <param name="values">Gets/sets the values to use for the corresponding Parameters.  May be supplied as an enumerable.</param>
        /// <param name="windowOffset">Gets/sets the number of rows to skip before returning the data in the query.</param>
        /// <param name="windowLimit">Gets/sets the maximum number of rows to return in the query.</param>
        /// 
        /// <remarks>The query text must describe the correct number of parameters in their correct order (e.g., if 3 parameters are specified, the query's text must contain all 3 in the correct order with proper SQL syntax).  For example: SELECT * FROM Table WHERE Field = @val;</remarks>
        /// <remarks>For the parameter and value enumerables, it is highly recommended that each be a list or array for efficiency.  Null values can be inserted in the Values collection.</remarks>
        public DBSQLQueryMessage(System.Guid sessionID, uint databaseID, string queryID, string queryText, System.Collections.Generic.IEnumerable<ColumnInfo> parameters = null, System.Collections.Generic.IEnumerable<object> values = null, uint windowOffset = 0, uint windowLimit = uint.MaxValue)
            : this(sessionID, databaseID, queryID, queryText, parameters.ToArrayOrNull(), values.ToArrayOrNull(), windowOffset, windowLimit)
        {
        }

        /// <summary>Initializes a new DBSQLQueryMessage.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="queryText">Gets/sets the query text that will be sent to the database.</param>
        /// <param name="parameters">Gets/sets the (optional) parameters to pass to the query.</param>
        /// <param name="values">Gets/sets the values to use for the corresponding Parameters.</param>
        /// <param name="windowOffset">Gets/sets the number of rows to skip before returning the data in the query.</param>
        /// <param name="windowLimit">Gets/sets the maximum number of rows to return in the query.</param>
        /// 
        /// <remarks>The query text must describe the correct number of parameters in their correct order (e.g., if 3 parameters are specified, the query's text must contain all 3 in the correct order with proper SQL syntax).</remarks>
        public DBSQLQueryMessage(System.Guid sessionID, uint databaseID, string queryID, string queryText, ColumnInfo[] parameters = null, object[] values = null, uint windowOffset = 0, uint windowLimit = uint.MaxValue)
        {
            // This is the only constructor that builds Data; the overload that takes enumerables
            // converts them to arrays and forwards here.
            Type = MessageType;

            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            QueryText = queryText;
            Parameters = parameters;
            Values = values;
            WindowOffset = windowOffset;
            WindowLimit = windowLimit;

            // The Values array is written only when parameters exist. Values are decoded against
            // the parameter types, so they must match Parameters in count and order.
            bool hasParams = parameters != null;

            //MEMORY: Potential 2nd memory copy: .ToArray()
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter dataWriter = new System.IO.BinaryWriter(dataStream))
                {
                    dataWriter.Write(sessionID.ToByteArray());
                    dataWriter.Write(databaseID);

                    // queryID and queryText are written without presence flags, unlike the other
                    // messages. BinaryWriter.Write(string) throws on null, so both must be
                    // non-null here.
                    dataWriter.Write(queryID);
                    dataWriter.Write(queryText);
                    // A parameter count of -1 stands for null parameters, and 0 stands for an
                    // empty list.
                    dataWriter.Write(hasParams ? parameters.Length : -1);

                    if (hasParams)
                    {
                        foreach (ColumnInfo parameter in parameters)
                        {
                            dataWriter.Write(parameter.Name);
                            // Parameter types are written as a single byte, unlike the 4-byte
                            // column types in DBLoadResponseMessage. The reader must therefore use
                            // ReadByte, and FieldType values must fit in 0–255.
                            dataWriter.Write(((byte)parameter.FieldType));
                        }

                        WriteRow(dataWriter, parameters, values);
                    }
                    // The window is written after the optional parameter block, so the reader can
                    // only reach it once it has consumed all parameters and values.
                    dataWriter.Write(windowOffset);
                    dataWriter.Write(windowLimit);

                    // Data is taken inside the writer's using block. This works because
                    // MemoryStream.ToArray returns the written bytes and BinaryWriter does not
                    // buffer them.
                    Data = dataStream.ToArray();
                }
            }
        }

        /// <summary>Initializes a new instance of the DBSQLQueryMessage class from a generic MessageBase object.</summary>
        /// <param name="message">Base the new instance on this message.</param>
        /// <remarks>
        /// <para>
        /// The standard MessageBase class may need only a string message (sometimes, FileInfo, Object, or string).</para>
        /// </remarks>
        public DBSQLQueryMessage(CaldaVan.CommonUtil.MessageBase message)
            : base(message)
        {
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(Data))
            {
                using (System.IO.BinaryReader dataReader = new System.IO.BinaryReader(dataStream))
                {
                    SessionID = new Guid(dataReader.ReadBytes(16));
                    DatabaseID = dataReader.ReadUInt32();
                    QueryID = dataReader.ReadString();
                    QueryText = dataReader.ReadString();

                    int colsCount = dataReader.ReadInt32();

                    // Each parameter needs at least one byte, so a count larger than the remaining
                    // bytes marks a corrupt payload before the array is allocated.
                    if (colsCount > dataStream.Length - dataStream.Position)
                        throw new System.IO.InvalidDataException("Parameter count exceeds the message data length.");

                    // Exactly one value row follows the parameter headers, even when there are
                    // zero parameters, because the writer always calls WriteRow once inside this
                    // branch.
                    if (colsCount > -1)
                    {
                        //Any columns at all? (0+)
                        Parameters = new ColumnInfo[colsCount];

                        for (int colIndex = 0; colIndex < colsCount; colIndex++)
                            Parameters[colIndex] = new ColumnInfo(dataReader.ReadString(), (FieldType)dataReader.ReadByte());

                        //Rows: At least one to read.
                        Values = ReadRow(dataReader, Parameters);
                    }
                    else
                    {
                        Parameters = null;
                        Values = null;
                    }
                    // The defaults are 0 and uint.MaxValue, meaning no rows are skipped and there
                    // is no limit unless set.
                    WindowOffset = dataReader.ReadUInt32();
                    WindowLimit = dataReader.ReadUInt32();
                }
            }
        }

        #endregion

        /// <summary>Returns a string representation of the object as defined by debug-oriented serialization (callstack, message name, and state).</summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder(128);

            str.Append("DBSQLQueryMessage:");
            str.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));
            str.Append(" QueryID: ");
            // An empty query ID appends nothing, and a null one appends nothing as well.
            if (string.IsNullOrEmpty(QueryID))
                str.Append(QueryID);
            else if (QueryID.Length > 8)
                str.Append(QueryID.Substring(0, 8)).Append("...");
            else
                str.Append(QueryID);
            str.Append(" [").Append(DatabaseID).Append("]");
            str.Append(" Parameters: ");
            if (Parameters == null)
                str.Append("(null)");
            else
                str.Append(Parameters.Length);

            str.Append(" Values: ");
            if (Values == null)
                str.Append("(null)");
            else
                str.Append(Values.Length);

            str.Append("}");
            return str.ToString();
        }
    }

    #endregion

    #region Class DBTransactionMessage

    /// <summary>
    /// Database message object containing multiple database messages about new state (e.g., deletions, additions, or updates).
    /// Note that the DatabaseID from a transaction is taken from the DatabaseID Parameters of the first message in the transaction.
    /// </summary>
    [Message, AllowSendEngine]
    public class DBTransactionMessage : DatabaseMessageBase
    {
        /// <summary>The MessageBase.Type value for messages of this class.</summary>
        public const short MessageType = 5006;

        /// <summary>For logging and debugging purposes, this is the class name of the object.</summary>
        private const string CLASS_PREFIX = "(DBTransactionMessage) ";

        /// <summary>Shared empty message array.</summary>
        public static readonly DatabaseMessageBase[] EmptyMessages;

        /// <summary>Gets the array of messages to see a transaction for.</summary>
        public DatabaseMessageBase[] Messages { get; private set; }

        /// <summary>Initializes a new empty instance of the DBTransactionMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="messages">Gets/sets the messages to store in the transaction.</param>
        public DBTransactionMessage(System.Guid sessionID, System.Collections.Generic.IEnumerable<DatabaseMessageBase> messages)
            : this(sessionID, messages.ToArray())
        {
        }

        /// <summary>Initializes a new empty instance of the DBTransactionMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="messages">Gets/sets the messages to store in the transaction.</param>
        public DBTransactionMessage(System.Guid sessionID, string queryID, System.Collections.Generic.IEnumerable<DatabaseMessageBase> messages)
            : this(sessionID, queryID, messages.ToArray())
        {
        }

        /// <summary>Initializes a new empty instance of the DBTransactionMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="messages">Gets/sets the messages to store in the transaction.</param>
        public DBTransactionMessage(System.Guid sessionID, System.Collections.Generic.List<DatabaseMessageBase> messages)
            : this(sessionID, messages.ToArray())
        {
        }

        /// <summary>Initializes a new empty instance of the DBTransactionMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="messages">Gets/sets the messages to store in the transaction.</param>
        public DBTransactionMessage(System.Guid sessionID, string queryID, System.Collections.Generic.List<DatabaseMessageBase> messages)
            : this(sessionID, queryID, messages.ToArray())
        {
        }

        /// <summary>Initializes a new empty instance of the DBTransactionMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="messages">Gets/sets the messages to store in the transaction.</param>
        public DBTransactionMessage(System.Guid sessionID, DatabaseMessageBase[] messages)
            : this(sessionID, null, messages)
        {
        }

        /// <summary>Initializes a new empty instance of the DBTransactionMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="messages">Gets/sets the messages to store in the transaction.</param>
        public DBTransactionMessage(System.Guid sessionID, string queryID, DatabaseMessageBase[] messages)
        {
            // A transaction has no DatabaseID of its own; it takes the DatabaseID of the first
            // inner message. If there are no messages, it keeps the base default.
            Type = MessageType;

            SessionID = sessionID;
            QueryID = queryID;
            Messages = messages;

            // DatabaseID is not written to Data; on read it is taken from the first inner
            // message again.
            if ((messages != null) && (Messages.Length > 0))
                DatabaseID = Messages[0].DatabaseID;

            //MEMORY: Potential 2nd memory copy: .ToArray()
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter dataWriter = new System.IO.BinaryWriter(dataStream))
                {
                    // Unlike the other database messages, no DatabaseID follows the session Guid
                    // here.
                    dataWriter.Write(sessionID.ToByteArray());

                    bool hasQueryID = queryID != null;
                    dataWriter.Write(hasQueryID);
                    if (hasQueryID)
                        dataWriter.Write(queryID);
                    // A message count of -1 stands for a null Messages array, and 0 stands for an
                    // empty transaction.
                    int messagesLength = messages != null ? messages.Length : -1;
                    dataWriter.Write(messagesLength);

                    if (messagesLength > 0)
                    {
                        for (int messageIndex = 0; messageIndex < messagesLength; messageIndex++)
                        {
                            // Each inner message has already serialized its own Data, so this only
                            // wraps it as type, length and bytes. A null entry, or one with null
                            // Data, throws here.
                            DatabaseMessageBase databaseMessage = messages[messageIndex];
                            //For every message in the array: serialize it to memory too.

                            short type = databaseMessage.Type;
                            // Each message is framed with a 2-byte type and a 4-byte length. For
                            // example, a 40-byte inner message takes 2 + 4 + 40 = 46 bytes.
                            byte[] data = databaseMessage.Data;
                            int dataLength = data.Length;

                            dataWriter.Write(type);
                            dataWriter.Write(dataLength);
                            dataWriter.Write(data);
                        }
                    }

                    Data = dataStream.ToArray();
                }
            }
        }

        /// <summary>Initializes a new instance of the DBTransactionMessage class from a generic MessageBase object.</summary>
        /// <param name="message">Base the new instance on this message.</param>
        /// <remarks>
        /// <para>
        /// The standard MessageBase class may need only a string message (sometimes, FileInfo, Object, or string).
        /// </para>
        /// </remarks>
        public DBTransactionMessage(CaldaVan.CommonUtil.MessageBase message)
            : base(message)
        {
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(Data))
            {
                using (System.IO.BinaryReader dataReader = new System.IO.BinaryReader(dataStream))
                {
                    SessionID = new Guid(dataReader.ReadBytes(16));
                    bool hasQueryID = dataReader.ReadBoolean();
                    if (hasQueryID)
                        QueryID = dataReader.ReadString();
                    else
                        QueryID = null;
                    int messagesLength = dataReader.ReadInt32();

                    // Each inner message takes at least 6 bytes, so a count above the remaining
                    // bytes cannot be valid. This check rejects it before allocation.
                    if (messagesLength > dataStream.Length - dataStream.Position)
                        throw new System.IO.InvalidDataException("Message count exceeds the message data length.");

                    if (messagesLength < 0)
                        Messages = null;
                    else
                    {
                        DatabaseMessageBase[] messages = new DatabaseMessageBase[messagesLength];

                        for (int messageIndex = 0; messageIndex < messagesLength; messageIndex++)
                        {
                            short type = dataReader.ReadInt16();
                            int dataLength = dataReader.ReadInt32();
                            // ReadBytes would quietly return fewer bytes at the end of the stream,
                            // so an overlong length is rejected instead of producing a short inner
                            // message.
                            if (dataLength > dataStream.Length - dataStream.Position)
                                throw new System.IO.InvalidDataException("Inner message length exceeds the message data length.");
                            byte[] data = dataReader.ReadBytes(dataLength);

                            CaldaVan.CommonUtil.MessageBase messageBase = new CaldaVan.CommonUtil.MessageBase(type, data);
                            // Only the types listed here can be nested; any other type aborts the
                            // whole transaction read with InvalidOperationException. A new
                            // database message type has to be added to this list.
                            switch (messageBase.Type)
                            {
                                case DBAddRowMessage.MessageType: messages[messageIndex] = new DBAddRowMessage(messageBase); break;
                                case DBDeleteRowMessage.MessageType: messages[messageIndex] = new DBDeleteRowMessage(messageBase); break;
                                case DBErrorMessage.MessageType: messages[messageIndex] = new DBErrorMessage(messageBase); break;
                                case DBLoadRequestMessage.MessageType: messages[messageIndex] = new DBLoadRequestMessage(messageBase); break;
                                case DBLoadResponseMessage.MessageType: messages[messageIndex] = new DBLoadResponseMessage(messageBase); break;
                                case DBUpdateRowMessage.MessageType: messages[messageIndex] = new DBUpdateRowMessage(messageBase); break;
                                case DBSQLQueryMessage.MessageType: messages[messageIndex] = new DBSQLQueryMessage(messageBase); break;
                                default: string errorMessage = string.Format("Unrecognized message type for DBTransactionMessage: {0}", messageBase.Type); throw new System.InvalidOperationException(errorMessage);
                            }
                        }

                        Messages = messages;
                        if (messages.Length > 0)
                            DatabaseID = messages[0].DatabaseID;
                    }
                }
            }
        }

        /// <summary>Returns a string representation of the object as defined by debug-oriented serialization (callstack, message name, and state).</summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder(128);
            str.Append("DBTransactionMessage:");
            str.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));
            str.Append(" QueryID: ");
            if (string.IsNullOrEmpty(QueryID))
                str.Append(QueryID);
            else if (QueryID.Length > 8)
                str.Append(QueryID.Substring(0, 8)).Append("...");
            else
                str.Append(QueryID);
            str.Append(" Messages: ");
            if (Messages == null)
                str.Append("(null)");
            else
                str.Append(Messages.Length);
            str.Append("}");
            return str.ToString();
        }
    }

    #endregion

    #region Class DBUpdateRowMessage

    /// <summary>Dupdate row message object containing a new dataset for an existing row in the database (e.g., update an existing user's attributes).</summary>
    [Message, AllowSendEngine]
    public class DBUpdateRowMessage : DatabaseMessageBase
    {
        /// <summary>The MessageBase.Type value for messages of this class.</summary>
        public const short MessageType = 5004;

        /// <summary>Gets/sets the name of the schema for the table the data is from, if any.</summary>
        public string Schema { get; private set; }

        /// <summary>Gets/sets the name of the table the data is from.</summary>
        public string Table { get; private set; }

        /// <summary>Gets/sets the columns for the table/message.</summary>
        public ColumnInfo[] Columns { get; private set; }

        /// <summary>Gets/sets the data for the columns.</summary>
        public object[] Values { get; private set; }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class without a query ID or scheme.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="table">Gets the name of the table within the database that this message will update.</param>
        /// <param name="columns">Gets the columns of the table that will be changed.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<object> values)
            : this(sessionID, databaseID, null, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class without a query ID.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="schema">Gets the optional name of the schema of the table that this message is about.</param>
        /// <param name="table">Gets the name of the table that this message is about.</param>
        /// <param name="columns">Gets the columns from the table to update.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string schema, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<object> values)
            : this(sessionID, databaseID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="schema">Gets the optional name of the schema of the table that this message is about.</param>
        /// <param name="table">Gets the name of the table that this message is about.</param>
        /// <param name="columns">Gets the columns from the table to update.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string queryID, string schema, string table, System.Collections.Generic.IEnumerable<ColumnInfo> columns, System.Collections.Generic.IEnumerable<object> values)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class without a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="table">Gets the name of the table within the database that this message will update.</param>
        /// <param name="columns">Gets the columns of the table that will be changed.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string table, System.Collections.Generic.List<ColumnInfo> columns, System.Collections.Generic.List<object> values)
            : this(sessionID, databaseID, null, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class without a query ID.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="schema">Gets the optional name of the schema of the table that this message is about.</param>
        /// <param name="table">Gets the name of the table that this message is about.</param>
        /// <param name="columns">Gets the columns from the table to update.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string schema, string table, System.Collections.Generic.List<ColumnInfo> columns, System.Collections.Generic.List<object> values)
            : this(sessionID, databaseID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="schema">Gets the optional name of the schema of the table that this message is about.</param>
        /// <param name="table">Gets the name of the table that this message is about.</param>
        /// <param name="columns">Gets the columns from the table to update.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string queryID, string schema, string table, System.Collections.Generic.List<ColumnInfo> columns, System.Collections.Generic.List<object> values)
            : this(sessionID, databaseID, queryID, schema, table, columns.ToArray(), values.ToArray())
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class without a query ID or schema.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="table">Gets the name of the table within the database that this message will update.</param>
        /// <param name="columns">Gets the columns of the table that will be changed.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string table, ColumnInfo[] columns, object[] values)
            : this(sessionID, databaseID, null, table, columns, values)
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class without a query ID.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="schema">Gets the optional name of the schema of the table that this message is about.</param>
        /// <param name="table">Gets the name of the table that this message is about.</param>
        /// <param name="columns">Gets the columns from the table to update.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string schema, string table, ColumnInfo[] columns, object[] values)
            : this(sessionID, databaseID, null, schema, table, columns, values)
        {
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class.</summary>
        /// <param name="sessionID">Gets/sets the ID of the source that the database request came from (in order to route the response back there).</param>
        /// <param name="databaseID">Gets/sets the database ID of which database server should be used to make this request.</param>
        /// <param name="queryID">Gets/sets the query ID of the database request that this response is associated with.</param>
        /// <param name="schema">Gets the optional name of the schema of the table that this message is about.</param>
        /// <param name="table">Gets the name of the table that this message is about.</param>
        /// <param name="columns">Gets the columns from the table to update.</param>
        /// <param name="values">Gets the new values for the columns of the table.  It is recommended that the data type of each value match the column type (e.g., if the column is an int, pass an int value).</param>
        public DBUpdateRowMessage(System.Guid sessionID, uint databaseID, string queryID, string schema, string table, ColumnInfo[] columns, object[] values)
        {
            // Unlike DBLoadResponseMessage, the table, columns and values here are required. The
            // table is written without a presence flag, and columns.Length is read
            // unconditionally.
            Type = MessageType;
            SessionID = sessionID;
            DatabaseID = databaseID;
            QueryID = queryID;
            Schema = schema;
            Table = table;
            Columns = columns;
            Values = values;

            // Query ID and schema are optional and flagged; the reader checks the same two flags
            // in this order.
            bool hasQueryID = queryID != null;
            bool hasSchema = schema != null;

            //MEMORY: Potential 2nd memory copy: .ToArray()
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter dataWriter = new System.IO.BinaryWriter(dataStream))
                {
                    dataWriter.Write(sessionID.ToByteArray());
                    dataWriter.Write(databaseID);

                    dataWriter.Write(hasQueryID);
                    if (hasQueryID)
                        dataWriter.Write(queryID);

                    dataWriter.Write(hasSchema);
                    if (hasSchema)
                        dataWriter.Write(schema);

                    dataWriter.Write(table);
                    // The column count has no -1 form here, because null columns are not
                    // supported.
                    dataWriter.Write(columns.Length);

                    foreach (ColumnInfo column in columns)
                    {
                        dataWriter.Write(column.Name);
                        // Column types are written as one byte to match the ReadByte in the read
                        // constructor.
                        dataWriter.Write(((byte)column.FieldType));
                    }

                    // WriteRow is called with the values array as given, so it must line up with
                    // the columns by position.
                    WriteRow(dataWriter, columns, values);
                    Data = dataStream.ToArray();
                }
            }
        }

        /// <summary>Initializes a new instance of the DBUpdateRowMessage class from a generic MessageBase object.</summary>
        /// <param name="message">Base the new instance on this message.</param>
        /// <remarks>
        /// <para>
        /// The standard MessageBase class may need only a string message (sometimes, FileInfo, Object, or string).
        /// </para>
        /// </remarks>
        public DBUpdateRowMessage(CaldaVan.CommonUtil.MessageBase message)
            : base(message)
        {
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(Data))
            {
                using (System.IO.BinaryReader dataReader = new System.IO.BinaryReader(dataStream))
                {
                    SessionID = new Guid(dataReader.ReadBytes(16));
                    DatabaseID = dataReader.ReadUInt32();

                    bool hasQueryID = dataReader.ReadBoolean();
                    QueryID = hasQueryID ? dataReader.ReadString() : null;

                    bool hasSchema = dataReader.ReadBoolean();
                    Schema = hasSchema ? dataReader.ReadString() : null;

                    Table = dataReader.ReadString();
                    int colsCount = dataReader.ReadInt32();

                    // Each column header needs at least one byte, so a larger count marks a
                    // corrupt payload before the array is allocated.
                    if (colsCount > dataStream.Length - dataStream.Position)
                        throw new System.IO.InvalidDataException("Column count exceeds the message data length.");

                    Columns = new ColumnInfo[colsCount];

                    for (int colIndex = 0; colIndex < colsCount; colIndex++)
                        Columns[colIndex] = new ColumnInfo(dataReader.ReadString(), (FieldType)dataReader.ReadByte());

                    // Exactly one row of values follows the column headers.
                    Values = ReadRow(dataReader, Columns);
                }
            }
        }

        /// <summary>Gets the values, but empty/null/DBNull values will not be inserted; they will contain their defaults as specified by GetDefaultValue().</summary>
        /// <remarks>
        /// For example: if a string value is empty or null, it is replaced with string.Empty;
        /// if an int value is null, it is replaced with 0; if a DateTime value is undefined, it is
        /// replaced with a reasonable "null" value such as System.Data.SqlTypes.SqlDateTime.MinValue.
        /// </remarks>
        public System.Collections.Generic.IEnumerable<object> ValuesWithDefaults
        {
            // The sequence is rebuilt from the current Columns and Values on every access.
            get { return GetValuesOrDefaults(Columns, Values); }
        }
        
        /// <summary>Returns a string representation of the object as defined by debug-oriented serialization (callstack, message name, and state).</summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder(128);
            str.Append("DBUpdateRowMessage:");
            str.Append("{Session: ").Append(SessionID.ToString().Substring(0, 8));
            str.Append(" QueryID: ");
            if (string.IsNullOrEmpty(QueryID))
                str.Append(QueryID);
            else if (QueryID.Length > 8)
                str.Append(QueryID.Substring(0, 8)).Append("...");
            else
                str.Append(QueryID);
            str.Append(" [").Append(DatabaseID).Append("]");
            if (Schema != null)
                str.Append(" Schema: ").Append(Schema);
            str.Append(" Table: ").Append(Table);
            str.Append(" Columns: ");
            if (Columns == null)
                str.Append("(null)");
            else
                str.Append(Columns.Length);
            str.Append(" Values: ");
            if (Values == null)
                str.Append("(null)");
            else
                str.Append(Values.Length);
            str.Append("}");
            return str.ToString();
        }
    }

    #endregion
}
