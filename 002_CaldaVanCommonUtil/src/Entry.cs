using System.Reflection;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// One property or field of an object with its value, as the serializer writes it.
    /// </summary>
    public class Entry
    {
        public PropertyInfo PropertyInfo;
        public FieldInfo FieldInfo;
        public bool MustHaveName;
        public object Value;
    }
}
