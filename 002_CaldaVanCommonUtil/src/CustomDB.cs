/*
 * Maps the public properties of a caller-given type onto SQL Server columns through reflection. It
 * builds SELECT, UPDATE, INSERT and DELETE text from a table name, an optional two-table join,
 * accumulated where entries, and group and sort clauses. The connection string, logger, last error
 * text and the set of auto-increment key columns are static and shared by every instance; that set
 * is read from the schema on first construction and keeps identity columns out of INSERT and
 * UPDATE. ConnectionString must be set before any instance is made. Static helpers run
 * GO-separated scripts, test for a database and find a local server instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ServiceProcess;
using System.Timers;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.Sql;
using System.Net;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Holds one where condition; fieldValue is the search value only when the building call gets
    /// no data object, and sqlLogOperator is ignored for the first entry, which gets WHERE instead.
    /// </summary>
    public struct WhereClauseEntry
    {
        public string fieldName;
        public object fieldValue;
        public SQLComparisonOperator sqlOperator;
        public SQLLogicalOperator sqlLogOperator;
        public WhereClauseEntry(string fieldNameVal, object fieldValueVal, SQLComparisonOperator sqlOperatorVal, SQLLogicalOperator sqlLogOperatorVal)
        {
            fieldName = fieldNameVal;
            fieldValue = fieldValueVal;
            sqlOperator = sqlOperatorVal;
            sqlLogOperator = sqlLogOperatorVal;
        }
    }

    /// <summary>
    /// Each instance is bound to one table, or a comma-separated pair, and one object type, and the
    /// list-style Get calls put their results in Objects as new instances of that type. Connection
    /// state is replaced on every operation, while the field list, where entries and clauses
    /// persist across calls until changed or Close is called.
    /// </summary>
    public class CustomDB
    {
        /// <summary>
        /// Connection, adapter, data set and table are recreated by each operation; only the last
        /// call's objects stay referenced here, and each operation's finally block closes the
        /// connection.
        /// </summary>
        private SqlConnection connection;
        private SqlDataAdapter adapter;
        private DataSet dataSet;
        private DataTable table;
        private Type objectType;
        /// <summary>
        /// Column names used in every statement; filled from the type's properties in the
        /// constructor and then changed in place by the With/Without field calls, so a narrowing
        /// lasts for all later calls on the instance.
        /// </summary>
        private ArrayList fieldNames;
        private string tableName;
        /// <summary>
        /// WhereClauseEntry values joined with AND or OR into every statement this instance builds,
        /// until ClearWhereClauseEntries or Close empties the list.
        /// </summary>
        private ArrayList whereClauseEntries;
        /// <summary>
        /// When non-empty, names a column for which each generated where clause also requires a
        /// value other than -1.
        /// </summary>
        private string fieldToFilterOutDefaultRec;

        /// <summary>
        /// Keys take the form Table.Column for auto-increment key columns across all base tables;
        /// lookups are case-sensitive, so tableName must be spelled as the schema reports it for
        /// identity columns to be skipped.
        /// </summary>
        private static HashSet<string> autoIncrementFields = new HashSet<string>();

        public ArrayList Objects { get { return objects; } }
        internal ArrayList objects;

        internal static LoggerBase logger;
        internal static string dbConnectionString;

        public static LoggerBase Logger
        {
            get { return logger; }
            set { logger = value; }
        }

        public static string ConnectionString
        {
            get { return dbConnectionString; }
            set { dbConnectionString = value; }
        }

        /// <summary>
        /// These clause strings are spliced into the SQL as they are. A non-empty WhereClause
        /// replaces the generated where clause entirely, so it must carry its own WHERE keyword,
        /// and GroupByClause likewise needs its GROUP BY keyword.
        /// </summary>
        internal string whereClause;
        internal string fromClause;
        internal string sortClause;
        internal string groupByClause;

        public string WhereClause
        {
            get { return whereClause; }
            set { whereClause = value; }
        }

        public string FromClause
        {
            get { return fromClause; }
            set { fromClause = value; }
        }

        public string SortClause
        {
            get { return sortClause; }
            set { sortClause = value; }
        }

        public string GroupByClause
        {
            get { return groupByClause; }
            set { groupByClause = value; }
        }

        /// <summary>
        /// Static, so the LastErrorText property of any instance reports the most recent error from
        /// any instance or static helper.
        /// </summary>
        internal static string lastErrorText;

        public string LastErrorText
        {
            get { return lastErrorText; }
            set { lastErrorText = value; }
        }

        public static void OutputDebug(string output)
        {
            if (logger != null)
                logger.Write(output);
            else 
                System.Diagnostics.Debug.WriteLine(output);
        }

        /// <summary>
        /// The finalizer only drops references through Cleanup; it closes nothing itself.
        /// </summary>
        ~CustomDB()
        {
            Cleanup();
            fieldNames = null;
            whereClauseEntries = null;
            objects = null;
        }

        // constructor to use when you want to select data from multiple tables, which must be joined (e.g. from datasect "DeviceType,Device")
        public CustomDB(string tableName, Type objectType, string fieldToFilterOutDefaultRec = "")
        {
            // Fails at once because the schema load and every later query use the static
            // connection string.
            if (string.IsNullOrEmpty(dbConnectionString))
                throw new ArgumentException("Connection string not set.");

            // The test is for an empty set, so a database with no auto-increment key columns, or a
            // load that failed before adding anything, is read again on every construction.
            if (autoIncrementFields.Count == 0)
                LoadDatabaseSchema(dbConnectionString);

            // Cleanup blanks objectType, tableName and every clause, so it must run before those
            // fields are assigned below, and the later string appends then start from empty text.
            Cleanup();

            this.objectType = objectType;
            this.tableName = tableName;

            whereClauseEntries = new ArrayList();
            fieldNames = new ArrayList();
            objects = new ArrayList();

            // One name gives FROM T; two names give FROM A INNER JOIN B with no ON part yet, which
            // Join must add before a query. For example, DeviceType,Device yields FROM DeviceType
            // INNER JOIN Device.
            string[] tables = tableName.Split(',');
            if (tables.GetLength(0) == 1)
                fromClause = string.Format("FROM {0} ", tables[0]);
            else if (tables.GetLength(0) == 2)
                fromClause = string.Format("FROM {0} INNER JOIN {1} ", tables[0], tables[1]);
            else
                throw new ArgumentException("Invalid table name(s) specified.  If wanting to join more than 2 tables, modify the 'FromClause' and 'WhereClause' properties directly.");

            fieldNames = new ArrayList();
            // Every public instance property name becomes a selected column, so each must match a
            // column unless the list is narrowed later.
            PropertyInfo[] properties = objectType.GetProperties(BindingFlags.SetProperty | BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info in properties)
                fieldNames.Add(info.Name);

            this.fieldToFilterOutDefaultRec = fieldToFilterOutDefaultRec;
        }

        /// <summary>
        /// After Close the instance has no type, table or fields, so later operations on it fail; a
        /// new instance is needed.
        /// </summary>
        public void Close()
        {
            Cleanup();

            fieldNames.Clear();
            whereClauseEntries.Clear();
            objects.Clear();
        }

        private void Cleanup()
        {
            connection = null;
            adapter = null;
            dataSet = null;
            table = null;
            objectType = null;

            tableName = "";
            fromClause = "";
            sortClause = "";
            whereClause = "";
            groupByClause = "";
        }

        /// <summary>
        /// Pairs the first field with the first table and the second field with the second table:
        /// tables DeviceType,Device and fields ID,DeviceTypeID add ON DeviceType.ID =
        /// Device.DeviceTypeID. A second call appends a second ON.
        /// </summary>
        public void Join(string joinFields)
        {
            string[] tables = tableName.Split(',');
            string[] fields = joinFields.Split(',');

            if (tables.GetLength(0) != 2 || fields.GetLength(0) != 2)
                throw new ArgumentException("Invalid field names specified.  If wanting to join more than 2 tables, modify the 'FromClause' and 'WhereClause' properties directly.");

            fromClause += string.Format("ON {0}.{1} = {2}.{3} ", tables[0], fields[0], tables[1], fields[1]);
        }

        /// <summary>
        /// Each call appends one more sort key, so Sort("Name", true) then Sort("ID", false) gives
        /// ORDER BY Name ASC , ID DESC. Keys accumulate until Close or the SortClause setter resets
        /// them.
        /// </summary>
        public void Sort(string sortField, bool ascending)
        {
            if (sortClause.Length == 0)
                sortClause = "ORDER BY ";
            else
                sortClause += ", ";

            sortClause += string.Format("{0} {1} ", sortField, ascending ? "ASC" : "DESC");
        }

        // Gets all the rows from the table
        public bool Get()
        {
            // An empty field name adds no temporary condition, but entries from
            // AddWhereClauseEntry, WhereClause and the default-record filter still apply.
            return Get("", null, SQLComparisonOperator.Is);
        }

        // Gets all the rows from the table, but only the specfied fields
        public bool GetWithFields(params string[] fields)
        {
            SetFieldsToInclude(fields);
            return Get("", null, SQLComparisonOperator.Is);
        }

        // Gets all the rows from the table, but without any of the specfied fields
        public bool GetWithoutFields(params string[] fields)
        {
            SetFieldsToExclude(fields);
            return Get("", null, SQLComparisonOperator.Is);
        }

        // Gets the rows from the table based on a where clause
        public bool Get(string whereClauseField, object whereClauseFieldValue, SQLComparisonOperator sqlOperator)
        {
            // Returns false both when no row matches and when an ArgumentException or SqlException
            // is caught; only the second case sets LastErrorText. Other exception types propagate
            // after the finally block closes the connection.
            bool result = false;

            try
            {
                // Objects is emptied first, so after a failed or empty query it holds nothing from
                // an earlier call.
                objects.Clear();

                table = Open(null, whereClauseField, whereClauseFieldValue, sqlOperator);

                if (table.Rows.Count == 0)
                    return false;

                foreach (DataRow row in table.Rows)
                {
                    // Instances are created by full type name from the type's own assembly, which
                    // needs a public parameterless constructor.
                    object obj = objectType.Assembly.CreateInstance(objectType.FullName);

                    foreach (string field in fieldNames)
                    {
                        // NULL columns are skipped, leaving the property at whatever the new
                        // instance's constructor set; a value the setter cannot take raises an
                        // ArgumentException that the catch below logs.
                        if (row[field].Equals(DBNull.Value) == false)
                            obj.GetType().GetProperty(field).GetSetMethod().Invoke(obj, new object[] { row[field] });
                    }

                    objects.Add(obj);
                }

                result = true;
            }
            catch (System.ArgumentException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Get Error (" + tableName + ") " + lastErrorText);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Get Error (" + tableName + ") " + lastErrorText);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }

            return result;
        }

        public bool GetWithFields(string whereClauseField, object whereClauseFieldValue, SQLComparisonOperator sqlOperator, params string[] fields)
        {
            SetFieldsToInclude(fields);
            return Get(whereClauseField, whereClauseFieldValue, sqlOperator);
        }

        public bool GetWithoutFields(string whereClauseField, object whereClauseFieldValue, SQLComparisonOperator sqlOperator, params string[] fields)
        {
            SetFieldsToExclude(fields);
            return Get(whereClauseField, whereClauseFieldValue, sqlOperator);
        }

        /// <summary>
        /// Single-record lookup: every entry's value, including the temporary one, is read from
        /// dataObject's properties. A new instance comes back only when exactly one row matches;
        /// zero or several rows, a type mismatch or a caught error all give null, and Objects is
        /// cleared but never filled.
        /// </summary>
        public object Get(string whereClauseField, SQLComparisonOperator sqlOperator, object dataObject)
        {
            // The exact runtime type must equal the instance's type, so an object of a derived
            // type is rejected.
            if (dataObject.GetType() != objectType)
            {
                lastErrorText = "Data type of object supplied does not match the type used for this instance of customDB";
                OutputDebug("CustomDB Get Error (" + tableName + ") " + lastErrorText);
                return null;
            }

            object result = null;

            try
            {
                objects.Clear();

                table = Open(dataObject, whereClauseField, null, sqlOperator);

                if (table.Rows.Count == 1)
                {
                    result = objectType.Assembly.CreateInstance(objectType.FullName);

                    DataRow row = table.Rows[0];

                    foreach (string field in fieldNames)
                    {
                        if (row[field].Equals(DBNull.Value) == false)
                            objectType.GetProperty(field).GetSetMethod().Invoke(result, new object[] { row[field] });
                    }
                }
            }
            catch (System.ArgumentException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Get Error (" + tableName + ") " + lastErrorText);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Get Error (" + tableName + ") " + lastErrorText);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }

            return result;
        }

        public object GetWithFields(string whereClauseField, SQLComparisonOperator sqlOperator, object dataObject, params string[] fields)
        {
            SetFieldsToInclude(fields);
            return Get(whereClauseField, sqlOperator, dataObject);
        }

        public object GetWithoutFields(string whereClauseField, SQLComparisonOperator sqlOperator, object dataObject, params string[] fields)
        {
            SetFieldsToExclude(fields);
            return Get(whereClauseField, sqlOperator, dataObject);
        }

        /// <summary>
        /// Builds and runs the SELECT for the Get overloads and returns the filled table; it opens
        /// the connection that the caller's finally block closes.
        /// </summary>
        private DataTable Open(object dataObject, string whereClauseField, object whereClauseFieldValue, SQLComparisonOperator sqlOperator)
        {
            table = null;

            connection = new SqlConnection(dbConnectionString);
            adapter = new SqlDataAdapter();

            // The adapter's default result name Table is mapped to this alias, so Fill names the
            // result table with it and it can be looked up below; joins use the fixed alias
            // JoinedTable.
            string tableNameAlias = tableName;
            string[] tables = tableName.Split(',');
            if (tables.GetLength(0) > 1)
                tableNameAlias = "JoinedTable";

            adapter.TableMappings.Add("Table", tableNameAlias);

            connection.Open();

            // Columns are listed as bare names, giving SELECT ID, Name, for fields ID and Name;
            // the command is created here but its text is replaced once the full statement is
            // built.
            string sql = "SELECT ";
            foreach (string field in fieldNames)
                sql = sql + field + ", ";

            SqlCommand command = new SqlCommand(sql, connection);

            // Removes the last comma before the FROM clause is added. With an empty field list
            // there is no comma, so Remove throws, and Get catches that as an ArgumentException.
            sql = sql.Remove(sql.LastIndexOf(','), 1);
            sql += fromClause;

            // The filter field joins whereClauseEntries for this query only, so repeated Get calls
            // on one instance keep just the entries added with AddWhereClauseEntry.
            if (whereClauseField.Length != 0)
                AddWhereClauseEntry(whereClauseField, whereClauseFieldValue, sqlOperator, SQLLogicalOperator.And);

            // BuildWhereClause registers its parameters on this same command, so it must run
            // before Fill executes it.
            sql += BuildWhereClause(command, dataObject);
            // The temporary entry is always the last one, because AddWhereClauseEntry appended it
            // just above.
            if (whereClauseField.Length != 0)
                whereClauseEntries.RemoveAt(whereClauseEntries.Count - 1);

            sql += groupByClause;

            sql += sortClause;

            command.CommandType = CommandType.Text;
            command.CommandText = sql;

            adapter.SelectCommand = command;

            dataSet = new DataSet(tableNameAlias);
            adapter.Fill(dataSet);
            table = dataSet.Tables[tableNameAlias];

            return table;
        }

        public bool Set(object dataObject, string whereClauseField, SQLComparisonOperator sqlOperator)
        {
            bool result = false;

            try
            {
                connection = new SqlConnection(dbConnectionString);
                connection.Open();

                string sql = string.Format("UPDATE {0} SET ", tableName);
                SqlCommand command = new SqlCommand(sql, connection);

                // Unlike Open, this temporary entry is not removed afterwards, so it stays in
                // whereClauseEntries and joins the where clause of later calls until
                // ClearWhereClauseEntries or Close.
                if (whereClauseField.Length != 0)
                    AddWhereClauseEntry(whereClauseField, null, sqlOperator, SQLLogicalOperator.And);

                // Where parameters carry a numeric suffix, as in @ID1, so they do not collide with
                // the @Column SET parameters added below on the same command. With no entries,
                // WhereClause or filter field, the UPDATE has no WHERE and affects every row.
                string whereClauseSql = BuildWhereClause(command, dataObject);

                string fieldValues = "";

                foreach (string field in fieldNames)
                {
                    object fieldValue = dataObject.GetType().GetProperty(field).GetGetMethod().Invoke(dataObject, null);
                    // Null properties are left out of SET, so this method cannot set a column to
                    // NULL; value-type properties are never null and are always written.
                    if (fieldValue != null)
                    {
                        if (!autoIncrementFields.Contains(tableName + "." + field))
                        {
                            fieldValues += string.Format("{0} = @{0},", field);
                            command.Parameters.AddWithValue("@" + field, fieldValue);
                        }
                    }
                }

                // With no column to set the string is empty, so Remove throws
                // ArgumentOutOfRangeException, and the ArgumentException catch returns false.
                fieldValues = fieldValues.Remove(fieldValues.Length - 1, 1);
                fieldValues += " ";

                sql += fieldValues;
                sql += whereClauseSql;
                command.CommandText = sql;

                command.ExecuteNonQuery();

                result = true;
            }
            catch (System.ArgumentException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Set Error (" + tableName + ") " + lastErrorText);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Set Error (" + tableName + ") " + lastErrorText);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }

            return result;
        }

        public bool SetWithFields(object dataObject, string whereClauseField, SQLComparisonOperator sqlOperator, params string[] fields)
        {
            SetFieldsToInclude(fields);
            return Set(dataObject, whereClauseField, sqlOperator);
        }

        public bool SetWithoutFields(object dataObject, string whereClauseField, SQLComparisonOperator sqlOperator, params string[] fields)
        {
            SetFieldsToExclude(fields);
            return Set(dataObject, whereClauseField, sqlOperator);
        }

        /// <summary>
        /// The new identity still reaches the caller's object through this overload, because only a
        /// property of the object is changed, not the reference.
        /// </summary>
        public bool Add(object dataObject)
        {
            return Add(ref dataObject);
        }

        public bool AddWithFields(object dataObject, params string[] fields)
        {
            SetFieldsToInclude(fields);
            return Add(ref dataObject);
        }

        public bool AddWithoutFields(object dataObject, params string[] fields)
        {
            SetFieldsToExclude(fields);
            return Add(ref dataObject);
        }

        public bool Add(ref object dataObject)
        {
            bool result = false;

            try
            {
                connection = new SqlConnection(dbConnectionString);
                connection.Open();

                string idFieldName = "";
                string sql = string.Format("INSERT INTO {0}", tableName);
                string fieldNamesSql = "(";
                string parameterNamesSql = "VALUES(";

                SqlCommand command = new SqlCommand(sql, connection);
                foreach (string field in fieldNames)
                {
                    object fieldValue = dataObject.GetType().GetProperty(field).GetGetMethod().Invoke(dataObject, null);
                    if (fieldValue != null)
                    {
                        if (!autoIncrementFields.Contains(tableName + "." + field))
                        {
                            fieldNamesSql = fieldNamesSql + field + ",";
                            parameterNamesSql += string.Format("@{0},", field);
                            command.Parameters.AddWithValue("@" + field, fieldValue);
                        }
                        else
                            idFieldName = field;
                    }
                }

                // Trims the trailing commas. If no column qualified, this removes the opening
                // parentheses instead, leaving INSERT INTO T) VALUES), which the server rejects
                // and the SqlException catch turns into false.
                fieldNamesSql = fieldNamesSql.Remove(fieldNamesSql.Length - 1, 1);
                fieldNamesSql += ") ";

                parameterNamesSql = parameterNamesSql.Remove(parameterNamesSql.Length - 1, 1);
                parameterNamesSql += ")";

                sql += fieldNamesSql;
                sql += parameterNamesSql;

                command.CommandText = sql;
                command.ExecuteNonQuery();

                if (idFieldName.Length != 0)
                {
                    Type idType = objectType.GetProperty(idFieldName).PropertyType;

                    // try getting the id for the row inserted
                    command.CommandText = "SELECT @@IDENTITY";
                    // @@IDENTITY returns the last identity value generated on this connection in
                    // any scope, so it runs on the same open connection right after the insert.
                    object id = command.ExecuteScalar();
                    // The scalar is converted to the property's type by type name, so 42 becomes
                    // an Int32 42 for an int property; any other type is passed on unconverted and
                    // must already fit the setter.
                    if (idType.Name == "Int32")
                        id = Convert.ToInt32(id);
                    else if (idType.Name == "Int64")
                        id = Convert.ToInt64(id);
                    else if (idType.Name == "Int16")
                        id = Convert.ToInt16(id);
                    else if (idType.Name == "Decimal")
                        id = Convert.ToDecimal(id);

                    objectType.GetProperty(idFieldName).GetSetMethod().Invoke(dataObject, new object[] { id });
                }

                result = true;
            }
            catch (System.ArgumentException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Add Error (" + tableName + ") " + lastErrorText);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Add Error (" + tableName + ") " + lastErrorText);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
            return result;
        }

        public bool AddWithFields(ref object dataObject, params string[] fields)
        {
            SetFieldsToInclude(fields);
            return Add(ref dataObject);
        }

        public bool AddWithoutFields(ref object dataObject, params string[] fields)
        {
            SetFieldsToExclude(fields);
            return Add(ref dataObject);
        }

        /// <summary>
        /// Runs DELETE FROM table with the where clause built from the entries and dataObject's
        /// properties. As in Set, the temporary entry stays in the list afterwards, and with no
        /// conditions at all every row is deleted.
        /// </summary>
        public bool Delete(object dataObject, string whereClauseField, SQLComparisonOperator sqlOperator)
        {
            bool result = false;

            try
            {
                connection = new SqlConnection(dbConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand("", connection);

                if (whereClauseField.Length != 0)
                    AddWhereClauseEntry(whereClauseField, null, sqlOperator, SQLLogicalOperator.And);

                string sql = string.Format("DELETE FROM {0} {1}", tableName, BuildWhereClause(command, dataObject));

                command.CommandText = sql;
                command.ExecuteNonQuery();

                result = true;
            }
            catch (System.ArgumentException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Delete Error (" + tableName + ") " + lastErrorText);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB Delete Error (" + tableName + ") " + lastErrorText);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
            return result;
        }

        public void ClearWhereClauseEntries()
        {
            whereClauseEntries.Clear();
        }

        /// <summary>
        /// Adds an entry with no value of its own, so its value must come from a data object when
        /// the clause is built.
        /// </summary>
        private void AddWhereClauseEntry(string fieldName, SQLComparisonOperator sqlOperator, SQLLogicalOperator sqlLogOperatorVal)
        {
            whereClauseEntries.Add(new WhereClauseEntry(fieldName, null, sqlOperator, sqlLogOperatorVal));
        }

        /// <summary>
        /// Entries persist on the instance; fieldValue is used when the executing call passes no
        /// data object and is ignored otherwise.
        /// </summary>
        public void AddWhereClauseEntry(string fieldName, object dataObject, SQLComparisonOperator sqlOperator, SQLLogicalOperator sqlLogOperatorVal)
        {
            whereClauseEntries.Add(new WhereClauseEntry(fieldName, dataObject, sqlOperator, sqlLogOperatorVal));
        }

        /// <summary>
        /// Produces the WHERE text and adds one parameter per entry to sqlCommand. A non-empty
        /// WhereClause is returned as it is, with no parameters and no default-record filter.
        /// </summary>
        private string BuildWhereClause(SqlCommand sqlCommand, object dataObject)
        {
            if (whereClause.Length != 0)
                return whereClause;

            string whereClauseSql = "";
            int namedNbr = 1;

            foreach (WhereClauseEntry wce in whereClauseEntries)
            {
                if (whereClauseSql.Length == 0)
                    whereClauseSql = "WHERE ";
                else
                    whereClauseSql += wce.sqlLogOperator == SQLLogicalOperator.And ? "AND " : "OR ";

                // if a data object is supplied, get the value to search for from the data object property
                // otherwise, directly use the supplied fieldValue as the search value 
                object fieldValue = wce.fieldValue;
                if (dataObject != null)
                    fieldValue = dataObject.GetType().GetProperty(wce.fieldName).GetGetMethod().Invoke(dataObject, null);

                // Parameters are numbered in entry order, so the same field can appear twice.
                // Entries Status Is And and Type GreaterThan Or give WHERE Status = @Status1 OR
                // Type > @Type2.
                string namedParameter = "@" + wce.fieldName + namedNbr.ToString();
                sqlCommand.Parameters.AddWithValue(namedParameter, fieldValue);

                whereClauseSql += string.Format(" {0} {1} {2} ",
                    wce.fieldName, SQLOperatorToString(wce.sqlOperator), namedParameter);

                namedNbr++;
            }

            // Appends the -1 exclusion as one more AND condition, or as the only one, giving WHERE
            // ID <> -1 for field ID. Because AND binds tighter than OR in SQL, after an OR entry
            // it attaches only to the conditions following that OR.
            if (fieldToFilterOutDefaultRec.Length != 0)
            {
                if (whereClauseSql.Length == 0)
                    whereClauseSql = "WHERE " + fieldToFilterOutDefaultRec + " <> -1 ";
                else
                    whereClauseSql = whereClauseSql + " AND " + fieldToFilterOutDefaultRec + " <> -1 ";
            }

            return whereClauseSql;
        }

        /// <summary>
        /// Maps the comparison enum to its SQL operator; a value with no case returns an empty
        /// string, leaving the condition without an operator.
        /// </summary>
        private string SQLOperatorToString(SQLComparisonOperator sqlOperator)
        {
            string operatorString = "";

            switch (sqlOperator)
            {
                case SQLComparisonOperator.Is: operatorString = "=";
                    break;
                case SQLComparisonOperator.GreaterThan: operatorString = ">";
                    break;
                case SQLComparisonOperator.GreaterEqual: operatorString = ">=";
                    break;
                case SQLComparisonOperator.LessThan: operatorString = "<";
                    break;
                case SQLComparisonOperator.LessEqual: operatorString = "<=";
                    break;
                case SQLComparisonOperator.Not: operatorString = "<>";
                    break;
            }

            return operatorString;
        }

        /// <summary>
        /// Fills autoIncrementFields from every base table and also stores the connection string it
        /// was given. Errors are logged and leave whatever was added so far; only an empty set
        /// triggers another load.
        /// </summary>
        private static void LoadDatabaseSchema(string connectionString)
        {
            autoIncrementFields.Clear();
            dbConnectionString = connectionString;

            try
            {
                using (SqlConnection conn = new SqlConnection(dbConnectionString))
                {
                    conn.Open();

                    // get tables in database (table_type is only returned for BASE TABLEs (and views) - not physical tables used internally by database
                    DataTable dt = conn.GetSchema("Tables", new string[] { null, null, null, "BASE TABLE" });
                    foreach (DataRow row in dt.Rows)
                    {
                        // note: could use schema tables, but does NOT include information about auto-generated fields; or field lengths for all fields
                        string sql = string.Format("SELECT * FROM {0} where 1=0", row["table_name"].ToString());
                        using (SqlConnection conn2 = new SqlConnection(dbConnectionString))
                        {
                            using (SqlCommand command = conn2.CreateCommand())
                            {
                                command.CommandText = sql;
                                command.CommandType = CommandType.Text;
                                conn2.Open();

                                // The 1=0 condition returns no rows, so only column metadata comes
                                // back; KeyInfo asks the provider to include key information in
                                // the schema table.
                                using (SqlDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo))
                                {
                                    DataTable schemaTable = reader.GetSchemaTable();

                                    foreach (DataRow schemaTableRow in schemaTable.Rows)
                                    {
                                        // Only columns that are both auto-increment and part of a
                                        // key are recorded, keyed as Table.Column.
                                        if ((bool)schemaTableRow["IsAutoIncrement"] && (bool)schemaTableRow["IsKey"])
                                            autoIncrementFields.Add(row["table_name"].ToString() + "." + schemaTableRow["ColumnName"]);
                                    }
                                }

                                conn2.Close();
                            }
                        }
                    }
                    conn.Close();
                }
            }
            catch (System.ArgumentException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB LoadDatabaseSchema Error: " + lastErrorText);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                lastErrorText = ex.ToString();
                OutputDebug("CustomDB LoadDatabaseSchema Error: " + lastErrorText);
            }
        }

        /// <summary>
        /// Reads the whole file and hands it to ExecuteSQL; read errors and any exception thrown
        /// from ExecuteSQL are logged with the message only and give false.
        /// </summary>
        public static bool ExecuteSQLScriptFile(string connectionString, string scriptFileName)
        {
            string script = null;
            try
            {
                FileInfo fileInfo = new FileInfo(scriptFileName);
                script = fileInfo.OpenText().ReadToEnd();
            }
            catch (Exception ex)
            {
                lastErrorText = ex.Message;
                CustomDB.OutputDebug("CustomDB ExecuteSQLScriptFile SQL File Error: " + ex.Message);
                return false;
            }

            try
            { 
                return ExecuteSQL(connectionString, script);
            }
            catch (Exception ex)
            {
                lastErrorText = ex.Message;
                CustomDB.OutputDebug("CustomDB ExecuteSQLScriptFile ExecuteSQL Error: " + ex.Message);
            }
 
            return false;
        }

        public static bool ExecuteSQL(string connectionString, string sql)
        {
            bool result = false;
            
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();

                    // Splits the script at every line starting with GO in any case, removing those
                    // two letters, and the rest of that line begins the next batch. A script
                    // CREATE TABLE T(...), then a GO line, then INSERT ... yields the CREATE text
                    // and the INSERT text; a line starting with a word such as GOTO also splits.
                    Regex regex = new Regex("^GO", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    string[] commands = regex.Split(sql);

                    SqlCommand command = conn.CreateCommand();
                    command.Connection = conn;

                    foreach (string line in commands)
                    {
                        // Only fully empty pieces are skipped; a piece made only of line breaks is
                        // still sent.
                        if (line.Length > 0)
                        {
                            command.CommandText = line;
                            command.CommandType = CommandType.Text;

                            // Batches run one after another on one connection without a
                            // transaction, so batches before a failing one stay applied.
                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                lastErrorText = ex.ToString();
                                CustomDB.OutputDebug("CustomDB ExecuteSQL Error, line: " + line + ": " + lastErrorText);
                                // The first failing batch stops the script and the method
                                // returns false.
                                return false;
                            }
                        }
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                lastErrorText = ex.ToString();
                CustomDB.OutputDebug("CustomDB ExecuteScriptFile Error: " + lastErrorText);
            }

            return result;
        }

        /// <summary>
        /// Compares the first column of the Databases schema collection, the database name, with
        /// the given name, ignoring case. Connection or schema errors are not caught and reach the
        /// caller.
        /// </summary>
        public static bool DatabaseExists(string connectionString, string databaseName)
        {
            bool result = false;

            databaseName = databaseName.ToUpper();

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();

                // get database (aka catalog) in SQL database
                DataTable dt = conn.GetSchema("Databases");
                foreach (DataRow row in dt.Rows)
                {
                    if (row[0].ToString().ToUpper() == databaseName)
                    {
                        result = true;
                        break;
                    }
                }

                conn.Close();
            }

            return result;
        }

        /// <summary>
        /// Returns the first SQL Server instance found by the enumerator whose server name contains
        /// this host's name, with its instance appended, or an empty string if none matched. For
        /// host LAB1, a row LAB1 with instance MAIN gives LAB1\MAIN, with instance SQLEXPRESS gives
        /// .\SQLEXPRESS, and with no instance just LAB1. The test is Contains, so host LAB1 also
        /// matches server LAB10.
        /// </summary>
        public static string GetLocalServerInstanceName()
        {
            string name = "";

            // uses the host name, which is more likely to match the name of the computer in SQL server
            string machineName = Dns.GetHostName().ToUpper();

            DataTable dt = SqlDataSourceEnumerator.Instance.GetDataSources();

            // find the first database that contains the local machine name
            foreach (DataRow row in dt.Rows)
            {
                string rowMachineName = row["ServerName"].ToString().ToUpper();
                if (rowMachineName.Contains(machineName))
                {
                    name = rowMachineName;
                    if (!row["InstanceName"].Equals(DBNull.Value))
                    {
                        string instance = row["InstanceName"].ToString().ToUpper();
                        if (instance.Length != 0)
                        {
                            if (instance.Contains("SQLEXPRESS"))
                                name = ".\\" + instance;
                            else
                                name += string.Format("\\{0}", instance);
                        }
                    }
                    break;
                }
            }

            return name;
        }

        /// <summary>
        /// Replaces the field list with the given names exactly as written, without checking them
        /// against the type's properties; the replacement lasts for every later call on this
        /// instance, and only a new instance has the full list again.
        /// </summary>
        private void SetFieldsToInclude(string[] fields)
        {
            fieldNames.Clear();
            foreach (string field in fields)
                fieldNames.Add(field);
        }

        /// <summary>
        /// Removes the first case-insensitive match of each name from the current list; names not
        /// in it are ignored, and removals accumulate across calls.
        /// </summary>
        private void SetFieldsToExclude(string[] fields)
        {
            // SQL is case insensitive so
            string field = "";

            foreach (string fieldToExclude in fields)
            {
                field = fieldToExclude.ToUpper();

                for (int index = 0; index < fieldNames.Count; index++)
                {
                    if (field == fieldNames[index].ToString().ToUpper())
                    {
                        fieldNames.RemoveAt(index);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeating timer that starts on construction and raises Elapsed every 3000 ms; it carries the
    /// RequestHandler so the handler can reach it through the timer passed as sender.
    /// </summary>
    public class ReconnectTimer : System.Timers.Timer
    {
        public RequestHandler RequestHandler { get; private set; }

        public ReconnectTimer(RequestHandler requestHandler, ElapsedEventHandler handler)
        {
            RequestHandler = requestHandler;
            Elapsed += new ElapsedEventHandler(handler);

            AutoReset = true;
            Interval = 3000;
            Enabled = true;
        }
    }

    /// <summary>
    /// Same pattern as ReconnectTimer, with a 30000 ms period.
    /// </summary>
    public class HeartbeatTimer : System.Timers.Timer
    {
        public RequestHandler RequestHandler { get; private set; }

        public HeartbeatTimer(RequestHandler requestHandler, ElapsedEventHandler handler)
        {
            RequestHandler = requestHandler;
            Elapsed += new ElapsedEventHandler(handler);

            AutoReset = true;
            Interval = 30000;
            Enabled = true;
        }
    }

    /// <summary>
    /// Pairs a MessageSocket with two integer IDs; all three are set once in the constructor and
    /// are read-only afterwards.
    /// </summary>
    public class ConnectionInfo
    {
        public MessageSocket Socket { get; private set; }
        public int PrimaryID { get; private set; }
        public int SecondaryID { get; private set; }

        public ConnectionInfo(MessageSocket socket, int primaryID, int secondaryID)
        {
            Socket = socket;
            PrimaryID = primaryID;
            SecondaryID = secondaryID;
        }
    }
}
