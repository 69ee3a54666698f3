/*
 * Describes one row of a bulk card update list as a plain data object whose attributes tell the UI
 * framework which control to build for each property. The Index rules number the four properties 0
 * through 3, and the constructor gives every property a known starting value.
 */
using System;
using System.Windows;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.ListVertical, false)]
    public class BulkCardUpdate
    {
        [ControlType(UIControlType.IOPoint, Label = "Panel", LabelID="PANEL")]
        [RuleType(UIRuleType.DataType, DataType = typeof(ISRTU))]
        [RuleType(UIRuleType.Index, IntValue = 0)]
        public ISRTU Panel
        {
            get;
            set;
        }

        /// <summary>
        /// Each StringValue rule pairs a combo entry text with an integer, here "**", "Yes" and
        /// "No" with 0, 1 and 2; FirstTimeParking below uses the same three pairs.
        /// </summary>
        [ControlType(UIControlType.ComboList, Label = "First Time", LabelID = "FIRSTTIME")]
        [RuleType(UIRuleType.StringValue, StringValue = "**", IntValue = 0)]
        [RuleType(UIRuleType.StringValue, StringValue = "Yes", IntValue = 1)]
        [RuleType(UIRuleType.StringValue, StringValue = "No", IntValue = 2)]
        [RuleType(UIRuleType.Index, IntValue = 1)]
        public BulkUpdateValue FirstTime
        {
            get;
            set;
        }

        [ControlType(UIControlType.ComboList, Label = "First Time Parking", LabelID = "FIRSTTIMEPARKING")]
        [RuleType(UIRuleType.StringValue, StringValue = "**", IntValue = 0)]
        [RuleType(UIRuleType.StringValue, StringValue = "Yes", IntValue = 1)]
        [RuleType(UIRuleType.StringValue, StringValue = "No", IntValue = 2)]
        [RuleType(UIRuleType.Index, IntValue = 2)]
        public BulkUpdateValue FirstTimeParking
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as ushort, so a credit count is held within 0 to 65535.
        /// </summary>
        [ControlType(UIControlType.TextBoxRequired, Label = "Credit Count", LabelID = "CREDITCOUNT")]
        [RuleType(UIRuleType.Index, IntValue = 3)]
        public ushort CreditCount
        {
            get;
            set;
        }

        public BulkCardUpdate()
        {
            Panel = null;
            FirstTime = BulkUpdateValue.None;
            FirstTimeParking = BulkUpdateValue.None;
            CreditCount = 0;
        }
    }
}
