/*
 * Wraps one property or field behind untyped Get and Set calls: GetSetGeneric binds property
 * accessors to typed delegates and routes fields through FieldInfo reflection. Callers fill
 * Vanilla with the member's value on a default instance for later comparison.
 */
using System;
using System.Collections;
using System.Reflection;

namespace CaldaVan.CommonUtil
{
    public abstract class GetSet
    {
        public PropertyInfo Info;
        public string Name;
        public FieldInfo FieldInfo;
        
        public object Vanilla;
        public bool CollectionType;

        public abstract object Get(object item);
        public abstract void Set(object item,object value);
    }

    public class GetSetGeneric<T, TR> : GetSet
    {
		public delegate TR GetValue(T obj);
		public delegate void SetValue(T obj, TR value);

		private readonly GetValue _get;
		private readonly SetValue _set;

        public GetSetGeneric(PropertyInfo info)
        {           
            MethodInfo getterInfo;
            MethodInfo setterInfo=null;

            Name=info.Name;
            Info=info;
        
            // True for any member type implementing IEnumerable, which includes string and arrays.
            CollectionType = Info.PropertyType.GetInterface("IEnumerable", true) != null;

            getterInfo = info.GetGetMethod();
            setterInfo = info.GetSetMethod();

            // The getter becomes an open-instance delegate, so the target object of type T is
            // passed as its first argument on each call.
            _get = (GetValue)Delegate.CreateDelegate(typeof(GetValue), getterInfo);

            // For a property without a public setter, _set stays null and Set cannot be used.
            if (setterInfo != null) 
				_set = (SetValue)Delegate.CreateDelegate(typeof(SetValue), setterInfo);
        }

        public GetSetGeneric(FieldInfo info)
        {
            Name = info.Name;
            FieldInfo = info;
            _get = GetFieldValue;
			_set = SetFieldValue;
            CollectionType = FieldInfo.FieldType.GetInterface("IEnumerable", true) != null;
        }

        //from name
        public GetSetGeneric(string name)
        {
            Name=name;
            MethodInfo getterInfo, setterInfo;
            var type = typeof(T);
            PropertyInfo info = type.GetProperty(name);

            // Without a public property of this name, the name must match a public field, whose
            // value is then read and written by reflection.
            if (info == null)
            {
                FieldInfo = typeof(T).GetField(Name);
                _get = GetFieldValue;
                _set = SetFieldValue;
                CollectionType = FieldInfo.FieldType.GetInterface("IEnumerable", true) != null;
                return;
            }

            Info = info;
            CollectionType = Info.PropertyType.GetInterface("IEnumerable", true) != null;
          
            getterInfo = info.GetGetMethod();
            setterInfo = info.GetSetMethod();

            _get = (GetValue)Delegate.CreateDelegate(typeof(GetValue), getterInfo);
            if (setterInfo != null) 
				_set = (SetValue)Delegate.CreateDelegate(typeof(SetValue), setterInfo);
        }

        private TR GetFieldValue(T obj)
        {
			return (TR) FieldInfo.GetValue(obj);
        }

        private void SetFieldValue(T obj, TR value)
        {
			FieldInfo.SetValue(obj,value);
        }

        public override object Get(object item)
        {
            return _get((T)item);
        }

        public override void Set(object item, object value)
        {
            // The value must convert to TR by cast; for a value-type TR a null value throws.
            _set((T)item, (TR) value);
        }
	}
}
