using System;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// This class inherits from attribute to add acustom attribute that is added to class commands. This is part of the <see cref="UIAttributes"/> family 
    /// which apply to commands.
    /// </summary>
    /// <exclude/>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class StringTableAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple lets one class declare many ID/value entries, each added by a separate
        /// attribute.
        /// </summary>
        public string EntryID { get; set; }
        public string EntryValue { get; set; }

        public StringTableAttribute(string entryID, string entryValue)
        {
            this.EntryID = entryID;
            this.EntryValue = entryValue;
        }
    }
}
