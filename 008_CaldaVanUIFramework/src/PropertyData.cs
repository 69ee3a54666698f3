using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaldaVan.UIFramework
{
    public class PropertyData
    {
        public List<PropertyInfo> Properties { get; set; }
        public UIControl ControlConfig { get; set; }
        public object EditObject { get; set; }

        public PropertyData(UIControl controlConfig, object editObject)
        {
            ControlConfig = controlConfig;
            this.EditObject = editObject;
            Properties = new List<PropertyInfo>();
            // A dotted path such as "A.B" walks nested properties; a segment that is not found is
            // skipped rather than failing, so later segments are looked up on the last type that
            // was found.
            string[] _property_traversing = controlConfig.PropertyName.Split('.');
            Type editType = this.EditObject.GetType();
            // For each of the traversal steps,
            foreach (string step in _property_traversing)
            {
                // Get the property in the current class
                PropertyInfo property = editType.GetProperty(step);
                // If it exists,
                if (property != null)
                {
                    // Add it to the list of traversals
                    Properties.Add(property);
                    // And change the current class for the next step of the traversal
                    editType = property.PropertyType;
                }
            }
        }

        public PropertyInfo LastProperty
        {
            get
            {
                if (Properties.Count > 0)
                    return Properties[Properties.Count - 1];
                return null;
            }
        }

        /// <summary>
        /// The parameter shadows the EditObject property, so the value is always read from the
        /// object passed in, not the one given to the constructor.
        /// </summary>
        public object GetValue(object EditObject)
        {
            object editObject = EditObject;
            // For each of our traversal steps,
            foreach (PropertyInfo property in Properties)
            {
                // Get the value from the current object
                editObject = property.GetValue(editObject, null);
            }
            // Return our final value
            return editObject;
        }

        public void SetValue(object EditObject, object newValue)
        {
            // Get the target object by traversing to the object one level above the value we want to set
            object editObject = EditObject;
            // Stops one short of the end so that the last property is set on its owning object;
            // with a single segment the loop does not run.
            for (int i = 0; i < Properties.Count - 1; i++)
            {
                editObject = Properties[i].GetValue(editObject, null);
            }
            // Now that we have the target object, can set the final value
            try
            {
                // This is a hack, easier to make this a byte property
                if (LastProperty.PropertyType == typeof(byte))
                    LastProperty.SetValue(editObject, Convert.ToByte(newValue), null);
                else
                    LastProperty.SetValue(editObject, newValue, null);
            }
            catch (ArgumentException)
            {
                throw;
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}", ControlConfig.UIControlType, ControlConfig.PropertyName);
        }
    }
}
