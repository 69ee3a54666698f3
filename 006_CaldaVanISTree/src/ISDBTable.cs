using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    ///     Applied to database tables
    /// </summary>
    [Layout(LayoutType.Custom_Border)]
    public class ISDBTable : ISObject
    {
        [ControlType(UIControlType.TextEntryControl, Label = "Schema:", LabelID = "DBSCHEMA")]
        [RuleType(UIRuleType.Editable)]
        public string Schema { get; set; }

        /// <summary>
        ///     Name of the SQL database Table that this element represents
        /// </summary>
        [ControlType(UIControlType.TextEntryControl, Label = "Table:", LabelID = "DBTABLE")]
        [RuleType(UIRuleType.Editable)]
        public string Table { get; set; }

        /// <summary>
        ///     Whether or not this table is internal (can be changed between upgrades)
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "Internal:", LabelID = "ISINTERNAL")]
        [RuleType(UIRuleType.Editable)]
        public bool IsInternal { get; set; }

        /// <summary>
        ///     Indicates whether this selection is created from a view instead of a table.
        /// </summary>
        [ControlType(UIControlType.CheckBoxControl, Label = "View:", LabelID = "ISVIEW")]
        [RuleType(UIRuleType.Editable)]
        public bool IsView { get; set; }

        [ControlType(UIControlType.CheckBoxControl, Label = "Custom:", LabelID = "ISCUSTOM")]
        [RuleType(UIRuleType.Editable)]
        public bool IsCustom { get; set; }

        /// <summary>
        ///     Indicates whether this element can be added
        /// </summary>
        public override bool CanAdd
        {
            // The table named "Scheduled Event" cannot be added to; every other name can.
            get { return Name != "Scheduled Event"; }
        }

        /// <summary>
        ///     Indicates whether this element can be deleted
        /// </summary>
        public override bool CanDelete
        {
            // Only custom tables can be deleted.
            get { return IsCustom; }
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        public ISDBTable()
            : this("New Table")
        {
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="name"></param>
        public ISDBTable(string name)
            : this(name, null, null)
        {
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="table"></param>
        public ISDBTable(string name, string table, bool isView = false, bool isInternal = false)
            : this(name, null, table, isView, isInternal)
        {
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="table"></param>
        public ISDBTable(string name, string schema, string table, bool isView = false, bool isInternal = false, bool isCustom = false)
        {
            Name = name;
            Schema = schema;
            // When no table name is given, the display name is used as the SQL table name.
            Table = table ?? name;
            IsInternal = isInternal;
            IsView = isView;
            IsCustom = isCustom;
        }

        public ISDBField GetField(string fieldName)
        {
            // Matching is case-sensitive; returns the first match found breadth-first, so a
            // shallower field wins over a deeper one with the same name.
            return FindChild<ISDBField>(child => string.Equals(child.FieldName, fieldName, StringComparison.InvariantCulture), SearchMethod.BreadthFirst);
        }

        public IEnumerable<ISDBField> GetFields()
        {
            // Fields are returned breadth-first, so shallower fields come before nested ones.
            return FindChildren<ISDBField>(SearchMethod.BreadthFirst);
        }
    }
}
