/*
 * Marks a property or method with the UI control kind used to edit it, plus an optional label text
 * or label ID, and GetControlType reads that mark back from a property through reflection.
 */
using System;
using System.Reflection;

namespace CaldaVan.UIFramework
{
    [AttributeUsage(AttributeTargets.Method|AttributeTargets.Property, Inherited = true)]
    public class ControlTypeAttribute : Attribute
    {
        public UIControlType ControlType { get; set; }
        public string Label { get; set; }
        public string LabelID { get; set; }

        public ControlTypeAttribute(UIControlType controlType)
        {
            this.ControlType = controlType;
            this.Label = null;
            this.LabelID = null;
        }

        public static ControlTypeAttribute GetControlType(PropertyInfo property)
        {
            Object[] attributes = property.GetCustomAttributes(true);
            foreach (var attribute in attributes) 
            {
                // Returns the first ControlTypeAttribute found, counting inherited ones; null when
                // the property carries none.
                if (attribute is ControlTypeAttribute)
                    return (attribute as ControlTypeAttribute);
            }
            return null;
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}", ControlType, Label);
        }
    }
}
