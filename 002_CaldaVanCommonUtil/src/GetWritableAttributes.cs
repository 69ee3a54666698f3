/*
 * Lists the properties and fields of an object whose current values differ from those of a freshly
 * created instance of the same type, wrapping each as an Entry. Accessors and the default instance
 * are built once per type and kept in static dictionaries under locks; GetAccessors also keys the
 * accessor set on the serializer's checksum mode, so changing those flags leads to a separate
 * build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CaldaVan.CommonUtil
{
    public class GetWritableAttributes
    {
        /// <summary>
        /// Per type, three slots indexed by serializer mode; each built slot holds property
        /// accessors at index 0 and field accessors at index 1.
        /// </summary>
        private static readonly Dictionary<RuntimeTypeHandle, GetSet[][][]> PropertyAccess=new Dictionary<RuntimeTypeHandle, GetSet[][][]>();
        private static readonly Dictionary<RuntimeTypeHandle, object> Vanilla = new Dictionary<RuntimeTypeHandle, object>();

        public static Entry[] GetProperties(object obj)
        {
            RuntimeTypeHandle rth = obj.GetType().TypeHandle;
            GetSet[][] accessors = GetAccessors(rth);
            // A value is kept only when it is non-null, is not an empty ICollection, and is not
            // Equal to the default instance's value: an int property set to 5 whose default is 0
            // is kept, one left at 0 is dropped. Reference types without their own Equals compare
            // by reference.
            return accessors[0].Select(a => new {a, value = a.Get(obj)})
                .Where(a =>
                           {
                               //Check if value has changed
                               if (a.value == null) return false;
                               if (a.value is ICollection && ((ICollection) a.value).Count == 0) return false;
                               return !a.value.Equals(a.a.Vanilla);
                           }).Select(a => new Entry
                                              {
                                                  PropertyInfo = a.a.Info, 
                                                  MustHaveName = true,
                                                  Value = a.value
                                              }).ToArray();
        }


        public static Entry[] GetFields(object obj)
        {
            RuntimeTypeHandle rth = obj.GetType().TypeHandle;
            GetSet[][] accessors = GetAccessors(rth);
            // Same filter as GetProperties, applied to the field accessors.
            return accessors[1].Select(a => new {a, value = a.Get(obj)})
                .Where(a =>
                           {
                               //Check if value has changed
                               if (a.value == null) return false;
                               if (a.value is ICollection && ((ICollection)a.value).Count == 0) return false;
                               return !a.value.Equals(a.a.Vanilla);
                           }).Select(a => new Entry
                                              {
                                                  FieldInfo = a.a.FieldInfo, 
                                                  MustHaveName = true,
                                                  Value = a.value
                                              }).ToArray();
        }

        private static object GetVanilla(RuntimeTypeHandle type)
        {
            object value;

            // The default instance is created once per type through
            // SilverlightSerializer.CreateObject and reused by every later call.
            lock (Vanilla)
                if (!Vanilla.TryGetValue(type, out value))
                {
                    value = SilverlightSerializer.CreateObject(Type.GetTypeFromHandle(type));
                    Vanilla[type] = value;
                }

            return value;
            
        }

        private static GetSet[][] GetAccessors(RuntimeTypeHandle type)
        {
            lock (PropertyAccess)
            {
            	// Mode 0 without checksum, 1 with checksum, 2 with checksum and IgnoreIds;
            	// IgnoreIds alone still gives 0.
            	int typeNr = (SilverlightSerializer.IsChecksum ? 1 : 0) +
                         (SilverlightSerializer.IsChecksum && SilverlightSerializer.IgnoreIds? 1 : 0);

                GetSet[][][] getSets;
                if (!PropertyAccess.TryGetValue(type, out getSets))
                {
                    getSets=new GetSet[3][][];
                    PropertyAccess[type]=getSets;
                }

                GetSet[][] properties=getSets[typeNr];
                if(properties==null)
                {
                    // This takes the Vanilla lock while PropertyAccess is still held.
                    object vanilla = GetVanilla(type);
                    var accessList = new List<GetSet>();
                    var propertyInfo = SilverlightSerializer.GetPropertyInfo(type);
                    foreach (var info in propertyInfo)
                    {
                        Type open = typeof(GetSetGeneric<,>);
                        // Closing GetSetGeneric over the object's type and the member's type makes
                        // the accessor delegates match the exact signatures; Activator picks the
                        // PropertyInfo or FieldInfo constructor from the argument's type.
                        Type closed = open.MakeGenericType(Type.GetTypeFromHandle(type), info.PropertyType);

                        var accessor = (GetSet)Activator.CreateInstance(closed, info);
                        // Each accessor's default value is read once here and reused by every
                        // later comparison.
                        accessor.Vanilla = accessor.Get(vanilla);
                        accessList.Add(accessor);
                    }

                    properties = new GetSet[2][];
                    properties[0] = accessList.ToArray();

                    accessList.Clear();
                    var fieldInfo = SilverlightSerializer.GetFieldInfo(type);
                    foreach (var info in fieldInfo)
                    {
                        Type open = typeof (GetSetGeneric<,>);
                        Type closed = open.MakeGenericType(Type.GetTypeFromHandle(type), info.FieldType);

                        var accessor = (GetSet) Activator.CreateInstance(closed, info);
                        accessor.Vanilla = accessor.Get(vanilla);
                        accessList.Add(accessor);
                    }

                    properties[1] = accessList.ToArray();
                    getSets[typeNr]=properties;
                }

                return properties;
            }
        }
	}
}
