using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Writes a tree node, and on request its subtree, to a stream and reads it back; the project's
    /// messages (LoadProject, NodeAdded, AddNode, NodeChanged, SaveChanges) carry this stream.
    /// Every value is a tag byte and its payload. A type is written once as its assembly-qualified
    /// name and after that by its index. An object is its type and its public read/write properties
    /// without [DoNotSerialize], each as name and value. Any ISObject that is not the node itself
    /// or one of the children written with it travels as its ID and is found again by ID.
    /// </summary>
    public class ISSerialization
    {
        private enum Tag : byte { Null, Reference, Object, List, Enum, Primitive, Text }

        /// <summary>
        /// A node referenced by ID, resolved once the whole stream is read.
        /// </summary>
        private class Reference
        {
            public uint ID;
        }

        private static readonly ConcurrentDictionary<Type, GetSet[]> AccessorsByType = new ConcurrentDictionary<Type, GetSet[]>();

        private readonly Dictionary<Type, int> writtenTypes = new Dictionary<Type, int>();
        private readonly List<Type> readTypes = new List<Type>();
        private readonly Dictionary<uint, ISObject> readNodes = new Dictionary<uint, ISObject>();
        private readonly List<Action> fixups = new List<Action>();
        private BinaryWriter writer;
        private BinaryReader reader;
        private bool includeChildren;
        private ISProject project;

        /// <summary>
        /// Writes obj, with its whole subtree when includeChildren is set. The stream is returned
        /// at position 0.
        /// </summary>
        public static MemoryStream Serialize(ISObject obj, ISProject project, bool includeChildren)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
                new ISSerialization { writer = writer, includeChildren = includeChildren }.WriteObject(obj);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Reads one value from the stream's position. Nodes come back with Project set to project,
        /// children with their Parent, and references to the nodes of the same stream or, failing
        /// that, to project.FindNodeByID. DeserializationComplete is then called on the result.
        /// </summary>
        public static object Deserialize(Stream stream, ISProject project)
        {
            ISSerialization serialization = new ISSerialization { project = project };
            object result;
            using (serialization.reader = new BinaryReader(stream, Encoding.UTF8, true))
                result = serialization.ReadValue();
            foreach (Action fixup in serialization.fixups)
                fixup();
            if (result is ISObject)
                ((ISObject)result).DeserializationComplete();
            return result;
        }

        /// <summary>
        /// Finds a type written by this or another version: the name as given, then without
        /// version, culture and key, then the type's full name in every loaded assembly. Null when
        /// none matches.
        /// </summary>
        public static Type GetTypeFromAssemblyQualifiedName(string name)
        {
            Type type = Lookup(() => Type.GetType(name, false));
            if (type == null)
                type = Lookup(() => Type.GetType(Regex.Replace(name, @",\s*(Version|Culture|PublicKeyToken)=[^,\]]*", ""), false));
            if (type == null)
            {
                // The full name ends at the first comma outside the generic argument brackets.
                int depth = 0, end = 0;
                for (; end < name.Length && (name[end] != ',' || depth > 0); end++)
                    depth += name[end] == '[' ? 1 : name[end] == ']' ? -1 : 0;
                string fullName = name.Substring(0, end).Trim();
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => Lookup(() => a.GetType(fullName, false))).FirstOrDefault(t => t != null);
            }
            return type;
        }

        private static Type Lookup(Func<Type> lookup)
        {
            try { return lookup(); }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Compiled accessors of the properties that are written. Unlike PropertyInfo.SetValue they
        /// do not load the property's type, so a null ISScreen reference is set under Mono too.
        /// </summary>
        private static GetSet[] GetAccessors(Type type)
        {
            return AccessorsByType.GetOrAdd(type, t => SilverlightSerializer.GetPropertyInfo(t.TypeHandle)
                .Select(p => (GetSet)Activator.CreateInstance(typeof(GetSetGeneric<,>).MakeGenericType(t, p.PropertyType), p)).ToArray());
        }

        /// <summary>
        /// Types with a converter to and from text (Point, Rect, Size, Guid, TimeSpan, Color, the
        /// font values) are written as their invariant text.
        /// </summary>
        private static bool HasTextForm(Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string));
        }

        #region Writing

        private void WriteType(Type type)
        {
            int index;
            if (writtenTypes.TryGetValue(type, out index))
            {
                writer.Write(index);
                return;
            }
            index = writtenTypes.Count;
            writtenTypes[type] = index;
            writer.Write(index);
            writer.Write(type.AssemblyQualifiedName);
        }

        private void WriteObject(object obj)
        {
            // A node's Children are written, whole, only with includeChildren.
            bool isNode = obj is ISObject;
            GetSet[] properties = GetAccessors(obj.GetType()).Where(p => includeChildren || !isNode || p.Name != "Children").ToArray();
            writer.Write((byte)Tag.Object);
            WriteType(obj.GetType());
            writer.Write(properties.Length);
            foreach (GetSet property in properties)
            {
                writer.Write(property.Name);
                object value = property.Get(obj);
                if (isNode && property.Name == "Children" && value != null)
                    WriteList((IList)value, true);
                else
                    WriteValue(value);
            }
        }

        private void WriteList(IList list, bool wholeNodes)
        {
            writer.Write((byte)Tag.List);
            WriteType(list.GetType());
            writer.Write(list.Count);
            foreach (object item in list)
            {
                if (wholeNodes)
                    WriteObject(item);
                else
                    WriteValue(item);
            }
        }

        private void WriteValue(object value)
        {
            Type type = value != null ? value.GetType() : null;
            if (value == null)
                writer.Write((byte)Tag.Null);
            else if (value is ISObject)
            {
                writer.Write((byte)Tag.Reference);
                writer.Write(((ISObject)value).ID);
            }
            else if (type.IsEnum)
            {
                writer.Write((byte)Tag.Enum);
                WriteType(type);
                WriteValue(Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            }
            else if (Type.GetTypeCode(type) != TypeCode.Object)
            {
                writer.Write((byte)Tag.Primitive);
                WritePrimitive(value);
            }
            else if (value is IList)
                WriteList((IList)value, false);
            else if (HasTextForm(type))
            {
                writer.Write((byte)Tag.Text);
                WriteType(type);
                writer.Write(TypeDescriptor.GetConverter(type).ConvertToInvariantString(value));
            }
            else
                WriteObject(value);
        }

        private void WritePrimitive(object value)
        {
            TypeCode code = Type.GetTypeCode(value.GetType());
            writer.Write((byte)code);
            switch (code)
            {
                case TypeCode.Boolean: writer.Write((bool)value); break;
                case TypeCode.Char: writer.Write((ushort)(char)value); break;
                case TypeCode.SByte: writer.Write((sbyte)value); break;
                case TypeCode.Byte: writer.Write((byte)value); break;
                case TypeCode.Int16: writer.Write((short)value); break;
                case TypeCode.UInt16: writer.Write((ushort)value); break;
                case TypeCode.Int32: writer.Write((int)value); break;
                case TypeCode.UInt32: writer.Write((uint)value); break;
                case TypeCode.Int64: writer.Write((long)value); break;
                case TypeCode.UInt64: writer.Write((ulong)value); break;
                case TypeCode.Single: writer.Write((float)value); break;
                case TypeCode.Double: writer.Write((double)value); break;
                case TypeCode.Decimal: writer.Write((decimal)value); break;
                case TypeCode.DateTime: writer.Write(((DateTime)value).ToBinary()); break;
                case TypeCode.String: writer.Write((string)value); break;
                default: throw new NotSupportedException("Cannot serialize a value of type " + value.GetType());
            }
        }

        #endregion

        #region Reading

        private Type ReadType()
        {
            int index = reader.ReadInt32();
            if (index == readTypes.Count)
            {
                string name = reader.ReadString();
                Type type = GetTypeFromAssemblyQualifiedName(name);
                if (type == null)
                    throw new TypeLoadException("Cannot find the serialized type " + name);
                readTypes.Add(type);
            }
            return readTypes[index];
        }

        private object ReadValue()
        {
            switch ((Tag)reader.ReadByte())
            {
                case Tag.Null:
                    return null;
                case Tag.Reference:
                    return new Reference { ID = reader.ReadUInt32() };
                case Tag.Object:
                    return ReadObject();
                case Tag.List:
                    return ReadList();
                case Tag.Enum:
                    Type enumType = ReadType();
                    return Enum.ToObject(enumType, ReadValue());
                case Tag.Primitive:
                    return ReadPrimitive();
                case Tag.Text:
                    Type textType = ReadType();
                    return TypeDescriptor.GetConverter(textType).ConvertFromInvariantString(reader.ReadString());
            }
            throw new InvalidDataException("Unknown value in the serialized tree node.");
        }

        /// <summary>
        /// A reference is set once the whole stream is read, as it may name a node written later
        /// in it; until then its place holds null.
        /// </summary>
        private object Resolved(object value, Action<object> set)
        {
            Reference reference = value as Reference;
            if (reference == null)
                return value;
            fixups.Add(() =>
            {
                ISObject node;
                set(readNodes.TryGetValue(reference.ID, out node) ? node : project != null ? project.FindNodeByID(reference.ID) : null);
            });
            return null;
        }

        private object ReadObject()
        {
            Type type = ReadType();
            object obj = SilverlightSerializer.CreateObject(type);
            ISObject node = obj as ISObject;
            if (node != null)
            {
                // Children come only from the stream, never from the constructor.
                node.Children.Clear();
                node.Project = project;
            }
            GetSet[] properties = GetAccessors(type);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = reader.ReadString();
                object value = ReadValue();
                // A property this version does not have is read past and dropped.
                GetSet property = Array.Find(properties, p => p.Name == name);
                if (property != null)
                    property.Set(obj, Resolved(value, v => property.Set(obj, v)));
            }
            if (node != null)
            {
                readNodes[node.ID] = node;
                foreach (ISObject child in node.Children)
                    child.Parent = node;
            }
            return obj;
        }

        private IList ReadList()
        {
            Type type = ReadType();
            int count = reader.ReadInt32();
            IList list = type.IsArray ? Array.CreateInstance(type.GetElementType(), count) : (IList)SilverlightSerializer.CreateObject(type);
            for (int i = 0; i < count; i++)
            {
                int index = i;
                object item = Resolved(ReadValue(), v => list[index] = v);
                if (type.IsArray)
                    list[index] = item;
                else
                    list.Add(item);
            }
            return list;
        }

        private object ReadPrimitive()
        {
            switch ((TypeCode)reader.ReadByte())
            {
                case TypeCode.Boolean: return reader.ReadBoolean();
                case TypeCode.Char: return (char)reader.ReadUInt16();
                case TypeCode.SByte: return reader.ReadSByte();
                case TypeCode.Byte: return reader.ReadByte();
                case TypeCode.Int16: return reader.ReadInt16();
                case TypeCode.UInt16: return reader.ReadUInt16();
                case TypeCode.Int32: return reader.ReadInt32();
                case TypeCode.UInt32: return reader.ReadUInt32();
                case TypeCode.Int64: return reader.ReadInt64();
                case TypeCode.UInt64: return reader.ReadUInt64();
                case TypeCode.Single: return reader.ReadSingle();
                case TypeCode.Double: return reader.ReadDouble();
                case TypeCode.Decimal: return reader.ReadDecimal();
                case TypeCode.DateTime: return DateTime.FromBinary(reader.ReadInt64());
                case TypeCode.String: return reader.ReadString();
            }
            throw new InvalidDataException("Unknown primitive in the serialized tree node.");
        }

        #endregion
    }
}
