/*
 * Base class for database messages, holding the session, database and query IDs and the response
 * flags, plus static helpers for subclasses. One group of helpers replaces null or DBNull with a
 * default chosen by column type. The other writes and reads rows in a tagged binary form:
 * WriteValue puts an Int32 ValueFlags tag before each value and adds a payload only for non-null
 * values. ReadValue reads the tag first to decide whether and how to read a payload. Writer and
 * reader must be given the same column types in the same order, because the stream does not record
 * them.
 */
namespace CaldaVan.ZendeTro
{
	using System;
	using System.IO;
	using System.Collections.Generic;
    using System.Linq;
    using CommonUtil.Extensions;

    public abstract class DatabaseMessageBase : ISMessageBase
    {
        protected DatabaseMessageBase()
        {
            SessionID = Guid.Empty;
            DatabaseID = UInt32.MaxValue;
            QueryID = String.Empty;
        }

        /// <summary>
        /// Starts from the same values as the parameterless constructor. Derived constructor bodies
        /// run after this one, so IDs they decode from Data replace these.
        /// </summary>
        protected DatabaseMessageBase(CommonUtil.MessageBase message)
            : base(message)
        {
            SessionID = Guid.Empty;
            DatabaseID = UInt32.MaxValue;
            QueryID = String.Empty;
        }

        /// <summary>
        /// Virtual with protected setters, so subclasses can override these properties or assign
        /// them while decoding.
        /// </summary>
        public virtual Guid SessionID { get; protected set; }
        public virtual uint DatabaseID { get; protected set; }
        public virtual string QueryID { get; protected set; }

        public DBMessageResponseFlags ResponseFlags { get; set; }

        #region Static Methods

        public static object GetDefaultValue(ColumnInfo column)
		{
            return GetDefaultValue(column.FieldType);
		}

        /// <summary>
        /// Byte, None, Unknown and any other type without a case give null. Date and DateTime
        /// defaults are read from the clock at each call, so two calls can differ. Binary returns a
        /// new empty array each time.
        /// </summary>
        public static object GetDefaultValue(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Guid: return Guid.Empty;
                case FieldType.String: return String.Empty;
                case FieldType.Boolean: return false;
                case FieldType.Int16: return (short)0;
                case FieldType.Int32: return (int)0;
                case FieldType.Int64: return (long)0;
                case FieldType.Decimal: return (decimal)0;
                case FieldType.Single: return (float)0;
                case FieldType.Double: return (double)0;
                case FieldType.Date: return DateTime.Today;
                case FieldType.DateTime: return DateTime.Now;
                case FieldType.TimeSpan: return TimeSpan.MinValue;
                case FieldType.Binary: return new byte[0];
            }

            return null;
        }

        /// <summary>
        /// Builds each column's default once, then lazily yields each row with null and DBNull
        /// replaced by the default at the same position. The defaults are computed when enumeration
        /// starts and are shared by all rows, including one empty byte array per Binary column. A
        /// row longer than columns throws IndexOutOfRangeException when its extra value is reached.
        /// </summary>
        public static IEnumerable<IEnumerable<object>> GetRowValuesOrDefaults(ColumnInfo[] columns, object[][] rows)
        {
            var defaults = columns.Select(col => GetDefaultValue(col)).ToArray();

            for (int i = 0, length = rows.Length; i < length; i++)
                yield return GetValuesOrDefaults(rows[i], defaults);
        }

        /// <summary>
        /// Unlike the row version, each null value gets a fresh default from its column, so Date
        /// and DateTime defaults are read from the clock value by value. values must not be longer
        /// than columns.
        /// </summary>
        public static IEnumerable<object> GetValuesOrDefaults(ColumnInfo[] columns, object[] values)
        {
            for (int i = 0, length = values.Length; i < length; i++)
                yield return GetValueOrDefault(columns[i], values[i]);
        }

        public static IEnumerable<object> GetValuesOrDefaults(object[] values, object[] defaults)
        {
            for (int i = 0, length = values.Length; i < length; i++)
                yield return GetValueOrDefault(values[i], defaults[i]);
        }

        /// <summary>
        /// Tests by unboxing, so the boxed type must match exactly: a boxed long 5 with an int
        /// default gives the default, not 5. Null and DBNull also give the default.
        /// </summary>
        public static TResult GetValueOrDefault<TResult>(object value, TResult defaultValue)
            where TResult : struct
        {
            if (value is TResult)
                return (TResult)value;

            return defaultValue;
        }

        /// <summary>
        /// Returns any non-null value unchanged, whatever its type; only null and DBNull.Value are
        /// replaced.
        /// </summary>
        public static object GetValueOrDefault(object value, object defaultValue)
        {
            if (value == null || ReferenceEquals(value, DBNull.Value))
                return defaultValue;

            return value;
        }

		/// <summary>
		/// Also accepts a boxed short and keeps its low 8 bits in the default unchecked context, so
		/// 300 becomes 44; a boxed int gives the default. The ushort, uint and ulong overloads
		/// below follow the same pattern with short, int and long, where -1 becomes 65535,
		/// 4294967295 and 18446744073709551615.
		/// </summary>
		public static byte GetValueOrDefault(object value, byte defaultValue)
		{
			if (value is byte)
				return (byte)value;

			if (value is short)
				return (byte)(short)value;

			return defaultValue;
		}

		public static ushort GetValueOrDefault(object value, ushort defaultValue)
		{
			if (value is ushort)
				return (ushort)value;

			if (value is short)
				return (ushort)(short)value;

			return defaultValue;
		}

		public static uint GetValueOrDefault(object value, uint defaultValue)
		{
			if (value is uint)
				return (uint)value;

			if (value is int)
				return (uint)(int)value;

			return defaultValue;
		}

		public static ulong GetValueOrDefault(object value, ulong defaultValue)
		{
			if (value is ulong)
				return (ulong)value;

			if (value is long)
				return (ulong)(long)value;

			return defaultValue;
		}

        public static object GetValueOrDefault(ColumnInfo column, object value)
        {
            if (value == null || ReferenceEquals(value, DBNull.Value))
                return GetDefaultValue(column.FieldType);

            return value;
        }

        public static object GetValueOrDefault(FieldType fieldType, object value)
        {
            if (value == null || ReferenceEquals(value, DBNull.Value))
                return GetDefaultValue(fieldType);

            return value;
        }

        /// <summary>
        /// Tag written as an Int32 ahead of every value. WriteValue emits only 1 for null, 2 for
        /// DBNull, 4 for a string in a non-string column, 12 for a string in a String column, and 8
        /// for any other value, which is followed by its typed payload.
        /// </summary>
        [Flags]
        private enum ValueFlags
        {
            None = 0x00,
            IsNull = 0x01,
            IsDbNull = 0x02,
            IsString = 0x04,
            IsFieldType = 0x08
        }

        /// <summary>
        /// Lazy: each value is read only when the enumerator reaches it, so the result must be
        /// enumerated fully, once and in order, before anything else is read from the same reader.
        /// </summary>
        internal static IEnumerable<object> ReadRow(BinaryReader reader, IEnumerable<ColumnInfo> columns)
        {
            foreach (var column in columns)
            {
                yield return ReadValue(reader, column.FieldType);
            }
        }

        internal static IEnumerable<object> ReadRow(BinaryReader reader, IEnumerable<FieldType> fieldTypes)
        {
            foreach (var fieldType in fieldTypes)
            {
                yield return ReadValue(reader, fieldType);
            }
        }

        /// <summary>
        /// Reads eagerly into an array, so the reader is left just past the row when this returns.
        /// </summary>
        internal static object[] ReadRow(BinaryReader reader, ColumnInfo[] columns)
        {
            var values = new object[columns.Length];

            for (int i = 0, length = columns.Length; i < length; i++)
            {
                values[i] = ReadValue(reader, columns[i].FieldType);
            }

            return values;
        }

        /// <summary>
        /// Trace: an Int32 column holding 7 is stored as tag 8 followed by 7; tag 8 matches none of
        /// the first switch's cases, so the Int32 branch reads 7. Null and DBNull both come back as
        /// null, so DBNull is not kept. A tagged string is returned as a string whatever the column
        /// type.
        /// </summary>
        private static object ReadValue(BinaryReader reader, FieldType fieldType)
        {
            var valueFlags = (ValueFlags)reader.ReadInt32();
            switch (valueFlags)
            {
                case ValueFlags.IsNull:
                case ValueFlags.IsDbNull:
                    return null;

                case ValueFlags.IsString:
                case ValueFlags.IsString | ValueFlags.IsFieldType:
                    return reader.ReadString();
            }

            switch (fieldType)
            {
                case FieldType.Guid:
                    return new Guid(reader.ReadBytes(16));

                case FieldType.String:
                    return reader.ReadString();

                case FieldType.Boolean:
                    return reader.ReadBoolean();

                case FieldType.Byte:
                    return reader.ReadByte();

                case FieldType.Int16:
                    return reader.ReadInt16();

                case FieldType.Int32:
                    return reader.ReadInt32();

                case FieldType.Int64:
                    return reader.ReadInt64();

                case FieldType.Decimal:
                    return reader.ReadDecimal();

                case FieldType.Single:
                    return reader.ReadSingle();

                case FieldType.Double:
                    return reader.ReadDouble();

                case FieldType.DateTime:
                case FieldType.Date:
                    // ToBinary and FromBinary keep the DateTime Kind; Date values share this
                    // encoding, so their time part travels as well.
                    return DateTime.FromBinary(reader.ReadInt64());

                case FieldType.TimeSpan:
                    return new TimeSpan(reader.ReadInt64());

                case FieldType.Binary:
                    var blobLength = reader.ReadInt32();
                    if (blobLength < 0)
                        throw new InvalidDataException($"Invalid binary length: {blobLength}");
                    // Limits the allocation to the bytes that are left, so a bad length cannot
                    // create a huge array. On a stream that cannot seek, ReadBytes keeps reading
                    // until it has all the bytes or the stream ends.
                    if (reader.BaseStream.CanSeek && blobLength > reader.BaseStream.Length - reader.BaseStream.Position)
                        throw new EndOfStreamException($"Binary length {blobLength} exceeds the remaining message data");
                    var blob = reader.ReadBytes(blobLength);
                    if (blob.Length != blobLength)
                        throw new EndOfStreamException($"Binary length {blobLength} exceeds the remaining message data");
                    return blob;

                default:
                    // None and Unknown have no payload, so a column of those types cannot be
                    // carried unless its value is null or a string.
                    throw new NotImplementedException($"{nameof(ReadValue)} not implemented for {nameof(FieldType)}: {fieldType.GetName()} ({(int)fieldType})");
            }
        }

        /// <summary>
        /// row must hold at least as many values as there are columns; extra values are ignored.
        /// </summary>
        internal static void WriteRow(BinaryWriter writer, ColumnInfo[] columns, object[] row)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                WriteValue(writer, columns[i].FieldType, row[i]);
            }
        }

        /// <summary>
        /// Pairs each column with a value through EnumerateWith, taking Key as the column and Value
        /// as the value to write.
        /// </summary>
        internal static void WriteRow(BinaryWriter writer, IEnumerable<ColumnInfo> columns, IEnumerable<object> values)
        {
            foreach (var pair in columns.EnumerateWith(values))
            {
                WriteValue(writer, pair.Key.FieldType, pair.Value);
            }
        }

        internal static void WriteRow(BinaryWriter writer, IEnumerable<FieldType> fieldTypes, IEnumerable<object> values)
        {
            foreach (var pair in fieldTypes.EnumerateWith(values))
            {
                WriteValue(writer, pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Null, DBNull and strings are settled before the type switch, in that order, so a string
        /// can be carried in a column of any type. Other values are unboxed by cast, so the boxed
        /// type must match the column exactly; a boxed int in an Int64 column throws
        /// InvalidCastException. For None, Unknown and other types without a case, only the tag is
        /// written.
        /// </summary>
        internal static void WriteValue(BinaryWriter writer, FieldType fieldType, object value)
        {
            if (value == null)
            {
                writer.Write((int)ValueFlags.IsNull);
                return;
            }

            if (ReferenceEquals(value, DBNull.Value))
            {
                writer.Write((int)ValueFlags.IsDbNull);
                return;
            }

            if (value is string)
            {
                if (fieldType == FieldType.String)
                    writer.Write((int)(ValueFlags.IsString | ValueFlags.IsFieldType));
                else
                    writer.Write((int)ValueFlags.IsString);

                writer.Write((string)value);
                return;
            }

            writer.Write((int)ValueFlags.IsFieldType);

            switch (fieldType)
            {
                case FieldType.Guid:
                    writer.Write(((Guid)value).ToByteArray());
                    break;

                case FieldType.String:
                    writer.Write((string)value);
                    break;

                case FieldType.Boolean:
                    writer.Write((bool)value);
                    break;
                case FieldType.Byte:
                    writer.Write((byte)value);
                    break;

                case FieldType.Int16:
                    writer.Write((short)value);
                    break;

                case FieldType.Int32:
                    writer.Write((int)value);
                    break;

                case FieldType.Int64:
                    writer.Write((long)value);
                    break;

                case FieldType.Decimal:
                    writer.Write((decimal)value);
                    break;

                case FieldType.Single:
                    writer.Write((float)value);
                    break;

                case FieldType.Double:
                    writer.Write((double)value);
                    break;

                case FieldType.DateTime:
                case FieldType.Date:
                    writer.Write(((DateTime)value).ToBinary());
                    break;

                case FieldType.TimeSpan:
                    writer.Write(((TimeSpan)value).Ticks);
                    break;

                case FieldType.Binary:
                    byte[] blob = (byte[])value;
                    // The Int32 length comes first so that ReadValue can check it against the
                    // bytes left before allocating.
                    writer.Write(blob.Length);
                    writer.Write(blob);
                    break;
            }
        }

        #endregion
    }
}
