using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// The serializer settings and member lookups GetWritableAttributes works from.
    /// </summary>
    public static class SilverlightSerializer
    {
        /// <summary>
        /// True while an object is written only to compute its checksum.
        /// </summary>
        public static bool IsChecksum { get; set; }

        /// <summary>
        /// With IsChecksum, leaves identifiers out of the checksum.
        /// </summary>
        public static bool IgnoreIds { get; set; }

        /// <summary>
        /// Creates an object of the given type with its default constructor.
        /// </summary>
        public static object CreateObject(Type type)
        {
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// The public read/write instance properties of a type, without indexers and [DoNotSerialize] ones.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetPropertyInfo(RuntimeTypeHandle typeHandle)
        {
            return Type.GetTypeFromHandle(typeHandle).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                            && !p.IsDefined(typeof(DoNotSerializeAttribute), true))
                .ToArray();
        }

        /// <summary>
        /// The public writable instance fields of a type, without [DoNotSerialize] ones.
        /// </summary>
        public static IEnumerable<FieldInfo> GetFieldInfo(RuntimeTypeHandle typeHandle)
        {
            return Type.GetTypeFromHandle(typeHandle).GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(DoNotSerializeAttribute), true))
                .ToArray();
        }
    }
}
