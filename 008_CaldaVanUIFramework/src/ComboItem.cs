using System;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// One entry of a combo box: the text shown and the value it stands for. Lists of them sort by name.
    /// </summary>
    public class ComboItem : IComparable<ComboItem>
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public ComboItem(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public int CompareTo(ComboItem other)
        {
            return string.Compare(Name, other == null ? null : other.Name, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
