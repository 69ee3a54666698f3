/*
 * Describes one validation problem: its message text, the property it concerns, an optional index
 * array and the new value involved.
 */
using System;
using System.Reflection;

namespace CaldaVan.UIFramework
{
    public class PropertyError
    {
        public string Text { get; set; }

        public PropertyInfo Property { get; set; }

        public object[] Index { get; set; }

        public object NewValue { get; set; }

        /// <summary>
        /// Text starts as an empty string rather than null; the other three members start null.
        /// </summary>
        public PropertyError()
        {
            this.Text = string.Empty;
            this.Property = null;
            this.Index = null;
            this.NewValue = null;
        }

        public PropertyError(string text, PropertyInfo property, object[] index = null, object newValue = null)
        {
            this.Text = text;
            this.Property = property;
            this.Index = index;
            this.NewValue = newValue;
        }
    }
}
