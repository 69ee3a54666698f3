/*
 * Describes one column of an alarm queue display as an editable grid row. The attributes tell the
 * UI framework which control edits each property and where it sits in the grid (positions 0 to 3).
 * Label, Justification and Width stay hidden while Type is None, and the two constructors give
 * either a blank column or one with every property set.
 */
using System;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    [UIFramework.LayoutAttribute(UIFramework.LayoutType.Default, false)]
    public class AlarmQueueColumn
    {
        [UIFramework.ControlTypeAttribute(UIFramework.UIControlType.Combo, Label="Data Field", LabelID="DATAFIELD"),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.GridOrder, IntValue=0)]
        public AlarmQueueColumnEnum Type { get; set; }

        [UIFramework.ControlTypeAttribute(UIFramework.UIControlType.EditBox, Label = "Label", LabelID = "COLLABEL"),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.HiddenIf, StringValue="Type", IntValue = (int)AlarmQueueColumnEnum.None),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.GridOrder, IntValue=1)]
        public string Label { get; set; }

        [UIFramework.ControlTypeAttribute(UIFramework.UIControlType.Combo, Label = "Justification", LabelID = "JUSTIFICATION"),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.HiddenIf, StringValue="Type", IntValue = (int)AlarmQueueColumnEnum.None),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.GridOrder, IntValue=2)]
        public HorizJust Justification { get; set; }

        [UIFramework.ControlTypeAttribute(UIFramework.UIControlType.Numeric, Label = "Width", LabelID = "COLWIDTH"),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.HiddenIf, StringValue="Type", IntValue = (int)AlarmQueueColumnEnum.None),
        UIFramework.RuleTypeAttribute(UIFramework.UIRuleType.GridOrder, IntValue=3)]
        public short Width { get; set; }

        /// <summary>
        /// Starts as a blank column: no data field, empty label, left-justified, width 50. Because
        /// Type is None, the other three properties stay hidden in the editor until a data field is
        /// picked.
        /// </summary>
        public AlarmQueueColumn()
        {
            Type = AlarmQueueColumnEnum.None;
            Label = "";
            Justification = HorizJust.Left;
            Width = 50;
        }

        /// <summary>
        /// Stores the four arguments exactly as given, with no checks, so a null label or a zero or
        /// negative width is kept unchanged.
        /// </summary>
        public AlarmQueueColumn( AlarmQueueColumnEnum typeIn, String labelIn, HorizJust justIn, short widthIn )
        {
            Type = typeIn;
            Label = labelIn;
            Justification = justIn;
            Width = widthIn;
        }
    }
}
