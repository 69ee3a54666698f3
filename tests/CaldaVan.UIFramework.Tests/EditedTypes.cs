/*
 * Reflection fixtures for the UI framework tests. There is a [Layout] page whose attributes give
 * labels, sort order, limits and change callbacks, and a type without layout whose label must stay
 * out of the string table. A third type supplies its own combo items.
 */
using System.Collections.Generic;
using System.Reflection;

namespace CaldaVan.UIFramework.Tests
{
    /// <summary>
    /// Declaration order gives the enum combo names Off, On and Auto at indexes 0 to 2.
    /// </summary>
    public enum Mode { Off, On, Auto }

    public class Inner
    {
        /// <summary>
        /// A byte, so an int written through the Inner.Level path must be converted.
        /// </summary>
        public byte Level { get; set; }
    }

    /// <summary>A page object as ISTree writes them; its page is embedded under "Property Pages".</summary>
    [Layout(LayoutType.PropertyPage)]
    public class ResourcePage
    {
        /// <summary>
        /// The two callbacks append to this, so a test can read the order they ran in.
        /// </summary>
        public string Log = "";

        [ControlType(UIControlType.EditText, Label = "Name", LabelID = "NAME")]
        [RuleType(UIRuleType.Sort, IntValue = 1)]
        public string Name { get; set; }

        /// <summary>
        /// Sort 0 puts Mode before Name even though it is declared after it. The OnChange and
        /// OnSelectionChange rules name methods of this class, which are found by name.
        /// </summary>
        [ControlType(UIControlType.ComboBox, Label = "Mode", LabelID = "MODE")]
        [RuleType(UIRuleType.Sort, IntValue = 0)]
        [RuleType(UIRuleType.MinValue, IntValue = 1)]
        [RuleType(UIRuleType.MaxValue, IntValue = 9)]
        [RuleType(UIRuleType.OnChange, StringValue = "ModeChanged")]
        [RuleType(UIRuleType.OnSelectionChange, StringValue = "ModeSelected")]
        public Mode Mode { get; set; }

        /// <summary>
        /// Has no ControlType. ServerBased on its ColumnWidth rule is enough to make the property
        /// server-based.
        /// </summary>
        [RuleType(UIRuleType.Sort, IntValue = 2)]
        [RuleType(UIRuleType.ColumnWidth, IntValue = 40, ServerBased = true)]
        public Inner Inner { get; set; }

        public void ModeChanged(object newValue) { Log += "changed " + newValue + ";"; }

        /// <summary>
        /// Takes the old and new values, where the OnChange callback takes only the new one.
        /// </summary>
        public void ModeSelected(object oldValue, object newValue) { Log += "selected " + oldValue + ">" + newValue + ";"; }

        public List<PropertyError> Validate()
        {
            List<PropertyError> errors = new List<PropertyError>();
            if (string.IsNullOrEmpty(Name))
                errors.Add(new PropertyError("Name is required", GetType().GetProperty("Name")));
            return errors;
        }
    }

    /// <summary>Not a [Layout] type, and has no page.</summary>
    public class Unlaid
    {
        [ControlType(UIControlType.EditText, Label = "Hidden", LabelID = "HIDDEN")]
        public string Text { get; set; }
    }

    /// <summary>Gives its own combo items, as ISObject does, with int values for an enum property.</summary>
    public class ListedModes
    {
        public Mode Mode { get; set; }

        public UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            // The items are in a different order from the enum and hold int values, so Mode.On is
            // found at index 1 by value.
            values = new List<ComboItem>() { new ComboItem("Automatic", (int)Mode.Auto), new ComboItem("Manual", (int)Mode.On) };
            return UIRuleType.List;
        }
    }
}
