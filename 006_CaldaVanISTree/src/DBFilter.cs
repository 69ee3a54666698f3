/*
 * Holds one row of a database filter: a field, a comparison operator and a value kept as text,
 * shown in that grid order. Only Operator gets a default (Equals), so Field and Value start out
 * null.
 */
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [LayoutAttribute(LayoutType.Default, false)]
    public class DBFilter
    {
        /// <summary>
        /// The editor limits this field to ISDBField objects. ISEventFormatter.Validate reports an
        /// error for any filter in its list whose Field is still null.
        /// </summary>
        [ControlTypeAttribute(UIControlType.CompoundItem, Label = "Field", LabelID = "FIELD"),
        RuleTypeAttribute(UIRuleType.ObjectType, DataType = typeof(ISDBField)),
        RuleTypeAttribute(UIRuleType.GridOrder, IntValue=0)]
        public ISDBField Field { get; set; }

        [ControlTypeAttribute(UIControlType.Combo, Label = "Operation", LabelID = "OPERATION"),
        RuleTypeAttribute(UIRuleType.GridOrder, IntValue=1)]
        public DBFilterOp Operator { get; set; }

        [ControlTypeAttribute(UIControlType.EditBox, Label = "Value", LabelID = "Value"),
        RuleTypeAttribute(UIRuleType.GridOrder, IntValue=2)]
        public string Value { get; set; }

        public DBFilter()
        {
            Operator = DBFilterOp.Equals;
        }
    }
}
