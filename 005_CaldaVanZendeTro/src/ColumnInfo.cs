/*
 * Describes one column of a result set: its name, FieldType, size, precision, nullability and
 * read-only flag. A column can be built from a FieldType directly or from a .NET Type, which
 * ConvertToFieldType maps by full type name. NameComparer and the shared default comparer let
 * columns be matched or de-duplicated by name alone. The static helpers give the fixed byte width
 * of each FieldType and the FieldType of a boxed value.
 */
namespace CaldaVan.ZendeTro
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class ColumnInfo
    {
        /// <summary>
        /// Leaves Name null and FieldType at its default value; Precision stays 0.
        /// </summary>
        public ColumnInfo()
        {
            Size = 0;
            IsNullable = true;
            IsReadOnly = false;
        }

        public ColumnInfo(string name, FieldType fieldType, int size = 0, bool isNullable = true, bool isReadOnly = false, int precision = 0)
        {
            Name = name;
            FieldType = fieldType;
            Size = size;
            IsNullable = isNullable;
            IsReadOnly = isReadOnly;
            Precision = precision;
        }

        /// <summary>
        /// The Type is mapped first, so a type that ConvertToFieldType does not know becomes
        /// FieldType.Unknown instead of failing here.
        /// </summary>
        public ColumnInfo(string name, Type dataType, int size = 0, bool isNullable = true, bool isReadOnly = false, int precision = 0)
            : this(name, ConvertToFieldType(dataType), size, isNullable, isReadOnly, precision)
        {
        }

        public string Name { get; protected set; }

        public FieldType FieldType { get; protected set; }

        public int Size { get; protected set; }

        public int Precision { get; protected set; }

        public bool IsNullable { get; protected set; }

        public bool IsReadOnly { get; protected set; }

        public bool IsNumeric
        {
            get
            {
                switch (FieldType)
                {
                    case FieldType.Byte:
                    case FieldType.Int16:
                    case FieldType.Int32:
                    case FieldType.Int64:
                    case FieldType.Decimal:
                    case FieldType.Single:
                    case FieldType.Double:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A zero-length array has no elements to change, so one instance serves every caller that
        /// needs an empty column list.
        /// </summary>
        public static readonly ColumnInfo[] Empty = new ColumnInfo[0];

        /// <summary>
        /// Compares columns by Name only, ignoring type and size, under the chosen
        /// StringComparison; the parameterless form uses the invariant culture and is
        /// case-sensitive.
        /// </summary>
        public class NameComparer : EqualityComparer<ColumnInfo>
        {
            public NameComparer()
            {
                ComparisonType = StringComparison.InvariantCulture;
            }

            public NameComparer(StringComparison comparisonType)
            {
                ComparisonType = comparisonType;
            }

            public StringComparison ComparisonType { get; protected set; }

            public override bool Equals(ColumnInfo x, ColumnInfo y)
            {
                // Two null columns are also reported unequal, so a null never matches anything,
                // not even itself.
                if (x == null || y == null)
                    return false;

                return x.Name.Equals(y.Name, ComparisonType);
            }

            public override int GetHashCode(ColumnInfo obj)
            {
                // The hash follows ComparisonType, so names that compare equal land in the same
                // bucket and a HashSet keeps only one of them.
                return GetStringComparer(ComparisonType).GetHashCode(obj.Name);
            }

            /// <summary>
            /// Each StringComparison value has a StringComparer counterpart; Ordinal and any value
            /// outside the listed ones get StringComparer.Ordinal.
            /// </summary>
            private static StringComparer GetStringComparer(StringComparison comparisonType)
            {
                switch (comparisonType)
                {
                    case StringComparison.CurrentCulture:
                        return StringComparer.CurrentCulture;
                    case StringComparison.CurrentCultureIgnoreCase:
                        return StringComparer.CurrentCultureIgnoreCase;
                    case StringComparison.InvariantCulture:
                        return StringComparer.InvariantCulture;
                    case StringComparison.InvariantCultureIgnoreCase:
                        return StringComparer.InvariantCultureIgnoreCase;
                    case StringComparison.OrdinalIgnoreCase:
                        return StringComparer.OrdinalIgnoreCase;
                    default:
                        return StringComparer.Ordinal;
                }
            }
        }

        /// <summary>
        /// One instance backs both DefaultNameComparer and CreateNameComparedSet, so the two agree
        /// on which names match.
        /// </summary>
        private static NameComparer _nameInvariantCultureComparer = new NameComparer(StringComparison.InvariantCulture);
        public static NameComparer DefaultNameComparer
        {
            get { return _nameInvariantCultureComparer; }
        }

        /// <summary>
        /// Keeps the first column for each name and drops later columns with an equal name.
        /// Matching is case-sensitive, so "Id" and "id" are both kept.
        /// </summary>
        public static HashSet<ColumnInfo> CreateNameComparedSet(IEnumerable<ColumnInfo> columns)
        {
            return new HashSet<ColumnInfo>(columns, _nameInvariantCultureComparer);
        }

        /// <summary>
        /// Matching on FullName recognises only these exact types: Nullable&lt;int&gt; and enum
        /// types have other full names and give Unknown. FieldType.Date is never produced here,
        /// because DateTime maps to DateTime.
        /// </summary>
        public static FieldType ConvertToFieldType(Type type)
        {
            switch (type.FullName)
            {
                case "System.Guid":
                    return FieldType.Guid;

                case "System.String":
                    return FieldType.String;

                case "System.Boolean":
                    return FieldType.Boolean;

                case "System.Byte":
                    return FieldType.Byte;

                case "System.Int16":
                    return FieldType.Int16;

                case "System.Int32":
                    return FieldType.Int32;

                case "System.Int64":
                    return FieldType.Int64;

                case "System.Decimal":
                    return FieldType.Decimal;

                case "System.Single":
                    return FieldType.Single;

                case "System.Double":
                    return FieldType.Double;

                case "System.DateTime":
                    return FieldType.DateTime;

                case "System.TimeSpan":
                    return FieldType.TimeSpan;

                case "System.Byte[]":
                    return FieldType.Binary;

                default:
                    return FieldType.Unknown;
            }
        }

        /// <summary>
        /// Gives the fixed width in bytes for each type. String and Binary give 0 because their
        /// length varies. None, Unknown and any other value throw ArgumentOutOfRangeException.
        /// </summary>
        public static int GetDefaultFieldSize(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Boolean:
                case FieldType.Byte:
                    return 1;

                case FieldType.Int16:
                    return 2;

                case FieldType.Int32:
                case FieldType.Single:
                    return 4;

                case FieldType.Int64:
                case FieldType.Double:
                case FieldType.DateTime:
                case FieldType.TimeSpan:
                case FieldType.Date:
                    return 8;

                case FieldType.Guid:
                case FieldType.Decimal:
                    return 16;

                case FieldType.String:
                case FieldType.Binary:
                    return 0;

                default:
                    throw new ArgumentOutOfRangeException(nameof(fieldType));
            }
        }

        /// <summary>
        /// A null value gives None, which differs from Unknown, the result for a non-null value of
        /// an unrecognised type.
        /// </summary>
        public static FieldType GetFieldType(object value)
        {
            if (value == null)
                return FieldType.None;

            return ConvertToFieldType(value.GetType());
        }

        /// <summary>
        /// When this returns false, result still holds Unknown.
        /// </summary>
        public static bool TryConvertToFieldType(Type type, out FieldType result)
        {
            result = ConvertToFieldType(type);
            return (result != FieldType.Unknown);
        }

        /// <summary>
        /// Shows the size only when it is positive, e.g. {ColumnInfo: Name="Id"
        /// FieldType(Size)=Int32(4)} for size 4 and {ColumnInfo: Name="Id" FieldType=Int32} for
        /// size 0; precision and the flags are left out.
        /// </summary>
        public override string ToString()
        {
            var name = Name;
            var type = FieldType;
            int size = Size;

            var sb = new StringBuilder(128);

            sb.Append("{ColumnInfo: Name=\"");
            sb.Append(name);

            sb.Append("\" FieldType");
            if (size > 0)
                sb.Append("(Size)");

            sb.Append('=');
            sb.Append(Enum.GetName(typeof(FieldType), type));

            if (size > 0)
            {
                sb.Append('(');
                sb.Append(size);
                sb.Append(')');
            }

            sb.Append('}');

            return sb.ToString();
        }
    }
}
