using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// One grid column entry: the field to show, its width, visibility and an optional field to
    /// display in its place.
    /// </summary>
    [Layout(LayoutType.List)]
    public class DBField
    {
        /// <summary>
        /// The field this object points at
        /// </summary>
        [ControlType(UIControlType.InstanceControl, Label = "Field", LabelID = "DATABASEFIELD")]
        [RuleType(UIRuleType.RequiredChild, DataType = typeof(ISDBField))]
        [RuleType(UIRuleType.AllowDragDrop, IntValue = 0)]
        public ISDBField Field { get; set; }

        /// <summary>
        /// The width of the grid column
        /// </summary>
        [ControlType(UIControlType.NumberBoxControl, Label = "Width", LabelID = "COLWIDTH")]
        [RuleType(UIRuleType.AllowDragDrop, IntValue = 1)]
        public int Width { get; set; }

        /// <summary>
        /// Whether or not the column is visible
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Visible?", LabelID = "VISIBLE")]
        [RuleType(UIRuleType.AllowDragDrop, IntValue = 2)]
        public bool Visible { get; set; }

        /// <summary>
        /// An optional display field for this column
        /// </summary>
        [ControlType(UIControlType.InstanceControl, Label = "Display Field (optional)", LabelID = "DISPLAYFIELD")]
        [RuleType(UIRuleType.RequiredChild, DataType = typeof(ISDBField))]
        [RuleType(UIRuleType.AllowDragDrop, IntValue = 3)]
        public ISDBField DisplayField { get; set; }

        /// <summary>
        /// The parameterless constructor gives a visible 50-wide column with no field chosen yet.
        /// </summary>
        public DBField()
        {
            Field = null;
            Width = 50;
            Visible = true;
            DisplayField = null;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one defaults to a hidden, zero-width column
        /// unless width and visible are passed.
        /// </summary>
        public DBField(ISDBField field, int width = 0, bool visible = false, ISDBField displayField = null)
        {
            Field = field;
            Width = width;
            Visible = visible;
            DisplayField = displayField;
        }
    }
}
